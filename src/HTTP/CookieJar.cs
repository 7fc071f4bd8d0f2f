using System.Collections.Generic;

namespace HTTP
{
    /// <summary>
    /// The client's cookies, kept by domain and path (then name). Replies store their Set-Cookie here;
    /// each request sends the cookies that match its host and path, so a session cookie set at login
    /// goes with the following requests. Requests finish on worker threads, hence the lock.
    /// </summary>
    public class CookieJar
    {
        private static readonly CookieJar instance = new CookieJar();

        public static CookieJar Instance
        {
            get { return instance; }
        }

        private readonly Dictionary<string, Dictionary<string, Dictionary<string, Cookie>>> cookies =
            new Dictionary<string, Dictionary<string, Dictionary<string, Cookie>>>();
        private readonly object jarLock = new object();

        /// <summary>
        /// Stores a cookie, replacing the one of the same domain, path and name; an expired one removes it.
        /// </summary>
        public void SetCookie(Cookie cookie)
        {
            lock (jarLock)
            {
                Dictionary<string, Dictionary<string, Cookie>> byPath;
                if (!cookies.TryGetValue(cookie.domain, out byPath))
                {
                    byPath = new Dictionary<string, Dictionary<string, Cookie>>();
                    cookies[cookie.domain] = byPath;
                }
                Dictionary<string, Cookie> byName;
                if (!byPath.TryGetValue(cookie.path, out byName))
                {
                    byName = new Dictionary<string, Cookie>();
                    byPath[cookie.path] = byName;
                }
                if (cookie.Expired)
                {
                    byName.Remove(cookie.name);
                }
                else
                {
                    byName[cookie.name] = cookie;
                }
            }
        }

        /// <summary>
        /// The cookies that match the access, longest path first.
        /// </summary>
        public List<Cookie> GetCookies(CookieAccessInfo access)
        {
            List<Cookie> found = new List<Cookie>();
            lock (jarLock)
            {
                foreach (Dictionary<string, Dictionary<string, Cookie>> byPath in cookies.Values)
                {
                    foreach (Dictionary<string, Cookie> byName in byPath.Values)
                    {
                        foreach (Cookie cookie in byName.Values)
                        {
                            if (cookie.Matches(access))
                            {
                                found.Add(cookie);
                            }
                        }
                    }
                }
            }
            found.Sort((a, b) => b.path.Length.CompareTo(a.path.Length));
            return found;
        }
    }
}
