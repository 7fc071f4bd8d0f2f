/*
 * Holds where a cookie may be sent or read: its domain, path, secure flag and script-access flag.
 * The constructors take these as explicit values or copy them from an existing Cookie.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace HTTP
{
    /// <summary>
    /// Cookie access info
    /// </summary>
    public class CookieAccessInfo
    {
        public string domain;
        public string path;
        public bool secure;
        /// <summary>
        /// Starts as true, so the two- and three-argument constructors leave the cookie
        /// script-accessible; only the four-argument constructor or the Cookie copy can set it to
        /// false.
        /// </summary>
        public bool scriptAccessible = true;
            
        public CookieAccessInfo(string domain, string path)
        {
            this.domain = domain;
            this.path = path;
        }

        public CookieAccessInfo(string domain, string path, bool secure)
        {
            this.domain = domain;
            this.path = path;
            this.secure = secure;
        }

        public CookieAccessInfo(string domain, string path, bool secure, bool scriptAccessible)
        {
            this.domain = domain;
            this.path = path;
            this.secure = secure;
            this.scriptAccessible = scriptAccessible;
        }

        public CookieAccessInfo(Cookie cookie)
        {
            this.domain = cookie.domain;
            this.path = cookie.path;
            this.secure = cookie.secure;
            this.scriptAccessible = cookie.scriptAccessible;
        }
    }
}
