// Stand-in for Unity's WWW: a real HTTP(S) request with HttpClient (file:// URLs read the local file). isDone turns true
// when the answer is in; a coroutine can yield it. The process's certificate trust applies (no check is switched off);
// cookies are not handled by the client: callers send their own "Cookie" header, as the app does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true });

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] data = new byte[0];
        string err;
        Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string url { get; private set; }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Run(url, postData, headers));
        }

        async Task Run(string address, byte[] postData, Dictionary<string, string> requestHeaders)
        {
            try
            {
                if (address != null && address.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    // As Unity reads them: "file://" + an absolute path, however many slashes ("file:////data/x.png").
                    string path = "/" + address.Substring(5).TrimStart('/');
                    if (File.Exists(path)) data = await File.ReadAllBytesAsync(path, cancel.Token);
                    else err = "Couldn't open file " + path;
                    return;
                }
                var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, address);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (requestHeaders != null)
                    foreach (var h in requestHeaders)
                    {
                        if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using (var resp = await client.SendAsync(req, cancel.Token))
                {
                    var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    hs["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    foreach (var h in resp.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (var h in resp.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    headers = hs;
                    data = await resp.Content.ReadAsByteArrayAsync(cancel.Token);
                    if ((int)resp.StatusCode >= 400) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) { err = "Request aborted"; }
            catch (Exception ex) { err = ex.InnerException != null ? ex.Message + " " + ex.InnerException.Message : ex.Message; }
            finally { done = true; }
        }

        public bool isDone { get { return done; } }
        /// <summary>
        /// Here progress is only 0 until the answer is in and 1 after, with nothing in between,
        /// unlike Unity, whose progress reports the fraction downloaded so far.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        /// <summary>
        /// Likewise uploadProgress jumps from 0 to 1 only when the whole request is done, while
        /// Unity reports how far the upload has gone as the body is sent.
        /// </summary>
        public float uploadProgress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }
        public string text
        {
            get
            {
                var b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }
        // A new texture each time, as in Unity; an answer that is not an image gives an 8x8 texture.
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        /// <summary>
        /// Gives the same readable texture as texture in this stub, unlike Unity, where
        /// textureNonReadable returns a texture whose pixel data cannot be read back from script.
        /// </summary>
        public Texture2D textureNonReadable { get { return texture; } }
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

        public void Dispose() { if (!done) cancel.Cancel(); }

        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s)
        {
            return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }

    // Stand-in for Unity's WWWForm: urlencoded fields, or multipart/form-data once binary data is added (as Unity does).
    // headers gives a new dictionary on every read, as in Unity (adding to it changes nothing).
    public class WWWForm
    {
        readonly List<string> names = new List<string>(), fileNames = new List<string>(), types = new List<string>();
        readonly List<byte[]> values = new List<byte[]>();
        bool containsFiles;
        readonly string boundary;

        public WWWForm()
        {
            const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            var rnd = new System.Random();
            var b = new char[40];
            for (int i = 0; i < b.Length; i++) b[i] = chars[rnd.Next(chars.Length)];
            boundary = new string(b);
        }

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e)
        {
            names.Add(fieldName); fileNames.Add(null); types.Add("text/plain; charset=\"utf-8\"");
            values.Add(e.GetBytes(value ?? ""));
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            containsFiles = true;
            names.Add(fieldName); fileNames.Add(fileName ?? fieldName + ".dat"); types.Add(mimeType ?? "application/octet-stream");
            values.Add(contents ?? new byte[0]);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var h = new Dictionary<string, string>();
                h["Content-Type"] = containsFiles ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                if (containsFiles)
                {
                    for (int i = 0; i < names.Count; i++)
                    {
                        W("--" + boundary + "\r\n");
                        if (fileNames[i] == null)
                            W("Content-Type: " + types[i] + "\r\nContent-disposition: form-data; name=\"" + names[i] + "\"\r\n\r\n");
                        else
                            W("Content-disposition: form-data; name=\"" + names[i] + "\"; filename=\"" + fileNames[i] + "\"\r\nContent-Type: " + types[i] + "\r\n\r\n");
                        ms.Write(values[i], 0, values[i].Length);
                        W("\r\n");
                    }
                    W("--" + boundary + "--\r\n");
                }
                else
                {
                    for (int i = 0; i < names.Count; i++)
                    {
                        if (i > 0) W("&");
                        W(WWW.EscapeURL(names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(values[i])));
                    }
                }
                return ms.ToArray();
            }
        }
    }
}
