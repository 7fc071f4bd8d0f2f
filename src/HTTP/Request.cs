using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
    /// <summary>
    /// One HTTP(S) request, sent by HttpClient in the background: Send() starts it, and a coroutine
    /// waits until isDone, then reads response (status, Text, headers) or exception (no reply: network
    /// error or Timeout). A request built with a WWWForm posts the form, one without gets the url.
    /// Cookies come from and go to CookieJar.Instance.
    /// </summary>
    public class Request
    {
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false })
        {
            Timeout = System.Threading.Timeout.InfiniteTimeSpan
        };

        /// <summary>
        /// The method as the caller names it; the verb sent is POST with a form, GET without.
        /// </summary>
        public string method;
        public string uri;
        /// <summary>
        /// Kept as asked; replies are always read from the server, so none is ever stale.
        /// </summary>
        public bool useCache;
        /// <summary>
        /// Seconds to wait for the reply; null waits as long as it takes.
        /// </summary>
        public float? Timeout;
        public Exception exception;
        public Response response;

        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private readonly byte[] body;
        private volatile bool done;
        private int sendCount;

        public bool isDone
        {
            get { return done; }
        }

        public Request(string method, string uri)
        {
            this.method = method;
            this.uri = uri;
        }

        public Request(string method, string uri, bool useCache) : this(method, uri)
        {
            this.useCache = useCache;
        }

        /// <summary>
        /// Posts the form's body with the form's headers (its Content-Type, and what the caller added).
        /// </summary>
        public Request(string method, string uri, WWWForm form) : this(method, uri)
        {
            body = form.data;
            foreach (KeyValuePair<string, string> header in form.headers)
            {
                AddHeader(header.Key, header.Value);
            }
        }

        /// <summary>
        /// Adds a header; several Cookie headers are sent as one.
        /// </summary>
        public void AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Starts the request. Sending again starts over; the earlier attempt's outcome is dropped.
        /// </summary>
        public void Send()
        {
            int attempt = Interlocked.Increment(ref sendCount);
            done = false;
            exception = null;
            response = null;
            Task.Run(() => Run(attempt));
        }

        private async Task Run(int attempt)
        {
            Response reply = null;
            Exception error = null;
            try
            {
                reply = await Fetch();
            }
            catch (OperationCanceledException)
            {
                error = new TimeoutException("No reply from " + uri + " within " + Timeout + " s");
            }
            catch (Exception e)
            {
                error = e;
            }
            if (attempt != Volatile.Read(ref sendCount))
            {
                return;
            }
            exception = error;
            response = reply;
            done = true;
        }

        private async Task<Response> Fetch()
        {
            Uri target = new Uri(uri);
            HttpRequestMessage message = new HttpRequestMessage(body != null ? HttpMethod.Post : HttpMethod.Get, target);
            if (body != null)
            {
                message.Content = new ByteArrayContent(body);
            }

            string cookieHeader = null;
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (header.Value == null)
                {
                    continue;
                }
                if (string.Equals(header.Key, "Cookie", StringComparison.OrdinalIgnoreCase))
                {
                    cookieHeader = cookieHeader == null ? header.Value : cookieHeader + "; " + header.Value;
                }
                else if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            // The jar's cookies for this host and path go along, unless the caller already named them.
            HashSet<string> named = new HashSet<string>();
            if (cookieHeader != null)
            {
                foreach (string pair in cookieHeader.Split(';'))
                {
                    named.Add(pair.Split('=')[0].Trim());
                }
            }
            CookieAccessInfo access = new CookieAccessInfo(target.Host, target.AbsolutePath, target.Scheme == Uri.UriSchemeHttps, false);
            foreach (Cookie cookie in CookieJar.Instance.GetCookies(access))
            {
                if (named.Add(cookie.name))
                {
                    cookieHeader = cookieHeader == null ? cookie.ToValueString() : cookieHeader + "; " + cookie.ToValueString();
                }
            }
            if (cookieHeader != null)
            {
                message.Headers.TryAddWithoutValidation("Cookie", cookieHeader);
            }

            using (CancellationTokenSource cancel = Timeout != null && Timeout.Value > 0
                ? new CancellationTokenSource(TimeSpan.FromSeconds(Timeout.Value))
                : new CancellationTokenSource())
            using (HttpResponseMessage reply = await client.SendAsync(message, cancel.Token))
            {
                byte[] bytes = await reply.Content.ReadAsByteArrayAsync(cancel.Token);
                Response result = new Response((int)reply.StatusCode, bytes);
                foreach (KeyValuePair<string, IEnumerable<string>> header in reply.Headers)
                {
                    foreach (string value in header.Value)
                    {
                        result.AddHeader(header.Key, value);
                    }
                }
                foreach (KeyValuePair<string, IEnumerable<string>> header in reply.Content.Headers)
                {
                    foreach (string value in header.Value)
                    {
                        result.AddHeader(header.Key, value);
                    }
                }

                // Cookies are stored for the address that answered (after any redirect).
                Uri answered = reply.RequestMessage != null && reply.RequestMessage.RequestUri != null ? reply.RequestMessage.RequestUri : target;
                IEnumerable<string> setCookies;
                if (reply.Headers.TryGetValues("Set-Cookie", out setCookies))
                {
                    foreach (string setCookie in setCookies)
                    {
                        Cookie cookie = Cookie.Parse(setCookie, answered.Host, answered.AbsolutePath);
                        if (cookie != null)
                        {
                            CookieJar.Instance.SetCookie(cookie);
                        }
                    }
                }
                return result;
            }
        }
    }
}
