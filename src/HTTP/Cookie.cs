using System;

namespace HTTP
{
    /// <summary>
    /// One cookie as a Set-Cookie header gives it: name and value, the domain and path it is sent to,
    /// secure (https only), scriptAccessible (false for HttpOnly) and its expiry (null: lasts the session).
    /// A domain starting with "." also matches its sub-domains; one without (no Domain attribute) only its host.
    /// </summary>
    public class Cookie
    {
        public string name;
        public string value;
        public string domain;
        public string path;
        public bool secure;
        public bool scriptAccessible = true;
        public DateTime? expirationDate;

        /// <summary>
        /// Parses a Set-Cookie header received from host for requestPath. Returns null when it has no name.
        /// </summary>
        public static Cookie Parse(string setCookie, string host, string requestPath)
        {
            string[] parts = setCookie.Split(';');
            int eq = parts[0].IndexOf('=');
            if (eq <= 0)
            {
                return null;
            }
            Cookie cookie = new Cookie();
            cookie.name = parts[0].Substring(0, eq).Trim();
            cookie.value = parts[0].Substring(eq + 1).Trim();
            cookie.domain = host.ToLowerInvariant();
            cookie.path = DefaultPath(requestPath);
            DateTime? expires = null;
            DateTime? maxAge = null;
            for (int i = 1; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                int e = part.IndexOf('=');
                string key = (e < 0 ? part : part.Substring(0, e)).Trim().ToLowerInvariant();
                string val = e < 0 ? string.Empty : part.Substring(e + 1).Trim();
                switch (key)
                {
                    case "domain":
                        if (val.Length > 0)
                        {
                            cookie.domain = "." + val.TrimStart('.').ToLowerInvariant();
                        }
                        break;
                    case "path":
                        if (val.StartsWith("/"))
                        {
                            cookie.path = val;
                        }
                        break;
                    case "secure":
                        cookie.secure = true;
                        break;
                    case "httponly":
                        cookie.scriptAccessible = false;
                        break;
                    case "expires":
                        DateTime date;
                        if (DateTime.TryParse(val, System.Globalization.CultureInfo.InvariantCulture,
                            System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out date))
                        {
                            expires = date;
                        }
                        break;
                    case "max-age":
                        long seconds;
                        if (long.TryParse(val, out seconds))
                        {
                            maxAge = seconds <= 0 ? DateTime.MinValue : DateTime.UtcNow.AddSeconds(seconds);
                        }
                        break;
                }
            }
            // Max-Age wins over Expires.
            cookie.expirationDate = maxAge ?? expires;
            return cookie;
        }

        /// <summary>
        /// The directory of the request path: "/a/b/c.do" gives "/a/b".
        /// </summary>
        static string DefaultPath(string requestPath)
        {
            if (string.IsNullOrEmpty(requestPath) || requestPath[0] != '/')
            {
                return "/";
            }
            int slash = requestPath.LastIndexOf('/');
            return slash <= 0 ? "/" : requestPath.Substring(0, slash);
        }

        public bool Expired
        {
            get { return expirationDate != null && expirationDate.Value <= DateTime.UtcNow; }
        }

        /// <summary>
        /// Whether this cookie goes with an access of that domain and path: over https only if secure,
        /// and to scripts only if scriptAccessible.
        /// </summary>
        public bool Matches(CookieAccessInfo access)
        {
            if (Expired || (secure && !access.secure) || (!scriptAccessible && access.scriptAccessible))
            {
                return false;
            }
            string host = access.domain.ToLowerInvariant();
            bool domainOk = domain.StartsWith(".")
                ? host == domain.Substring(1) || host.EndsWith(domain)
                : host == domain;
            if (!domainOk)
            {
                return false;
            }
            string requestPath = string.IsNullOrEmpty(access.path) ? "/" : access.path;
            return requestPath == path
                || (requestPath.StartsWith(path) && (path.EndsWith("/") || requestPath[path.Length] == '/'));
        }

        /// <summary>
        /// "name=value", as sent in a Cookie header.
        /// </summary>
        public string ToValueString()
        {
            return name + "=" + value;
        }
    }
}
