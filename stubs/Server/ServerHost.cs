// Stand-in for the backend's web server: HTTPS for the API, plain HTTP for c.txt, pictures, uploads and the update package; 127.0.0.1 only.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Server
{
    public sealed class ServerHost : IDisposable
    {
        /// <summary>Where the update package is served on the plain HTTP port (c.txt's "u").</summary>
        public const string UpdatePath = "update/selbevex.apk";

        public int HttpsPort;
        public int HttpPort;
        public Store Store;
        public Api Api;
        /// <summary>Where the server's log lines go (console by default).</summary>
        public Action<string> Log = text => Console.WriteLine("[server] " + text);
        WebApplication app;

        /// <summary>The web context the API lives under ("https://127.0.0.1:port/{Context}/module/action.do").</summary>
        public string Context
        {
            get { return (string)Store.Config["wn"] ?? "selbevex"; }
        }

        /// <summary>Base URL of DownloadText.path: c.txt is at ConfigUrl + "c.txt".</summary>
        public string ConfigUrl
        {
            get { return "http://127.0.0.1:" + HttpPort + "/"; }
        }

        /// <summary>Starts listening on 127.0.0.1 (port 0 = a free port) and returns once both ports are bound.</summary>
        public static ServerHost Start(int httpsPort = 0, int httpPort = 0, string dataFile = null)
        {
            string dir = AppContext.BaseDirectory;
            var host = new ServerHost();
            host.Store = Store.Load(dataFile ?? Path.Combine(dir, "data.json"));
            host.Api = new Api(host, host.Store);
            var cert = X509Certificate2.CreateFromPemFile(Path.Combine(dir, "cert.pem"), Path.Combine(dir, "key.pem"));

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = dir });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k =>
            {
                k.Listen(IPAddress.Loopback, httpsPort, o => o.UseHttps(cert));
                k.Listen(IPAddress.Loopback, httpPort);
            });
            host.app = builder.Build();
            host.app.Run(host.Handle);
            host.app.StartAsync().GetAwaiter().GetResult();

            foreach (string address in host.app.Services.GetService(typeof(IServer)) is IServer server
                ? server.Features.Get<IServerAddressesFeature>().Addresses : Enumerable.Empty<string>())
            {
                var uri = new Uri(address);
                if (uri.Scheme == "https") host.HttpsPort = uri.Port; else host.HttpPort = uri.Port;
            }
            return host;
        }

        /// <summary>Blocks until the process is asked to stop (Ctrl+C, SIGTERM).</summary>
        public void WaitForShutdown()
        {
            app.WaitForShutdown();
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }

        async Task Handle(HttpContext ctx)
        {
            string path = Regex.Replace(ctx.Request.Path.Value ?? "/", "/{2,}", "/");
            string prefix = "/" + Context + "/";
            if (path.StartsWith(prefix, StringComparison.Ordinal) && Api.Has(path.Substring(prefix.Length)))
            {
                await Api.Handle(ctx, path.Substring(prefix.Length));
                return;
            }
            if (path == "/c.txt")
            {
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                await ctx.Response.WriteAsync(StartConfig().ToString());
                return;
            }
            if (path == "/" + UpdatePath)
            {
                Log("update package sent");
                ctx.Response.ContentType = "application/vnd.android.package-archive";
                await ctx.Response.Body.WriteAsync(UpdatePackage());
                return;
            }
            byte[] picture;
            lock (Store.Sync)
            {
                Store.Pictures.TryGetValue(Uri.UnescapeDataString(path.TrimStart('/')), out picture);
            }
            if (picture != null)
            {
                ctx.Response.ContentType = path.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? "image/png" : "image/jpeg";
                await ctx.Response.Body.WriteAsync(picture);
                return;
            }
            Log(ctx.Request.Method + " " + path + " -> 404");
            ctx.Response.StatusCode = 404;
        }

        /// <summary>
        /// c.txt (IpSettings): v = current app version; wi/wn/wp = web host, context and plain-HTTP port (the API host
        /// becomes wi + "/" + wn over https, so wi carries the HTTPS port unless it is 443); pi/pp = picture host and port;
        /// st = keep-session interval in seconds; u = update package URL.
        /// </summary>
        public JObject StartConfig()
        {
            string http = HttpPort.ToString();
            return new JObject
            {
                ["v"] = (string)Store.Config["v"],
                ["wi"] = HttpsPort == 443 ? "127.0.0.1" : "127.0.0.1:" + HttpsPort,
                ["wn"] = Context,
                ["wp"] = http,
                ["pi"] = "127.0.0.1",
                ["pp"] = http,
                ["st"] = (string)Store.Config["st"] ?? "600",
                ["u"] = "http://127.0.0.1:" + http + "/" + UpdatePath,
            };
        }

        /// <summary>The update package: an archive holding the version it installs.</summary>
        byte[] UpdatePackage()
        {
            var mem = new MemoryStream();
            using (var zip = new ZipArchive(mem, ZipArchiveMode.Create, true))
            {
                using var w = new StreamWriter(zip.CreateEntry("version.txt").Open(), new UTF8Encoding(false));
                w.Write((string)Store.Config["v"]);
            }
            return mem.ToArray();
        }
    }
}
