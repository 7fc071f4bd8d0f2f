using System;
using System.Collections.Generic;
using System.Text;

namespace HTTP
{
    /// <summary>
    /// A server reply: status code, headers and body.
    /// </summary>
    public class Response
    {
        public int status;
        private readonly byte[] bytes;

        private readonly Dictionary<string, List<string>> headers =
            new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public Response(int status, byte[] bytes)
        {
            this.status = status;
            this.bytes = bytes ?? new byte[0];
        }

        public void AddHeader(string name, string value)
        {
            List<string> values;
            if (!headers.TryGetValue(name, out values))
            {
                values = new List<string>();
                headers[name] = values;
            }
            values.Add(value);
        }

        /// <summary>
        /// The body as UTF-8 text.
        /// </summary>
        public string Text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// The last value of a header, whatever the case of its name; "" when the reply has none.
        /// </summary>
        public string GetHeader(string name)
        {
            List<string> values;
            if (!headers.TryGetValue(name, out values) || values.Count == 0)
            {
                return string.Empty;
            }
            return values[values.Count - 1];
        }
    }
}
