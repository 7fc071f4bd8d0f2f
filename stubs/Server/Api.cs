// Stand-in for the backend's action dispatch: "https://{Http.host}/{module}/{action}" -> handler -> reply envelope.
// Adding actions: put a static class in Api/ (e.g. Api/Orders.cs) with `public static void Map(Api api)`; every such
// class is found by reflection at start. In it: api.On("module/action.do", r => { ...; return results; }) replies
// {response_code:0, results, msg, error}; `throw new ApiError(msg)` replies response_code 2 with msg; r.NeedUser() throws
// NEED_AUTH (-2) without a logged-in session. api.OnRaw(...) writes the returned object as JSON as-is (upload actions).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>A reply other than success: response_code Code (2 = failed, -2 = NEED_AUTH) with msg.</summary>
    public sealed class ApiError : Exception
    {
        public const int FAILED = 2;
        public const int NEED_AUTH = -2;
        public readonly int Code;

        public ApiError(string msg, int code = FAILED) : base(msg)
        {
            Code = code;
        }

        public static ApiError NeedAuth()
        {
            return new ApiError("未登录或登录已过期", NEED_AUTH);
        }
    }

    /// <summary>One request as a handler sees it: merged query+form fields, uploads, the session and the store.</summary>
    public sealed class Req
    {
        public ServerHost Host;
        public Store Store;
        public Session Session;
        public HttpContext Http;
        public Dictionary<string, string> Fields;
        public IFormFileCollection Files;

        /// <summary>The field's text, or null when absent.</summary>
        public string this[string name]
        {
            get { return Fields.TryGetValue(name, out var v) ? v : null; }
        }

        /// <summary>The field's text; a missing or empty field fails the request.</summary>
        public string Need(string name)
        {
            string v = this[name];
            if (string.IsNullOrEmpty(v))
            {
                throw new ApiError("缺少参数 " + name);
            }
            return v;
        }

        public long? Long(string name)
        {
            return long.TryParse(this[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : null;
        }

        public int? Int(string name)
        {
            return int.TryParse(this[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : null;
        }

        /// <summary>The logged-in person (row of "persons"), or null.</summary>
        public JObject User
        {
            get { return Session != null && Session.PersonId != null ? Store.FindById("persons", Session.PersonId.Value) : null; }
        }

        /// <summary>The logged-in person; without one the request gets NEED_AUTH.</summary>
        public JObject NeedUser()
        {
            return User ?? throw ApiError.NeedAuth();
        }

        public void Log(string text)
        {
            Host.Log(text);
        }
    }

    public sealed class Api
    {
        /// <summary>Name of the session cookie the server sets (Set-Cookie: JSESSIONID=...; Path=/).</summary>
        public const string SessionCookie = "JSESSIONID";

        public readonly ServerHost Host;
        public readonly Store Store;
        readonly Dictionary<string, Func<Req, object>> actions = new Dictionary<string, Func<Req, object>>();
        readonly Dictionary<string, Func<Req, object>> rawActions = new Dictionary<string, Func<Req, object>>();

        public Api(ServerHost host, Store store)
        {
            Host = host;
            Store = store;
            foreach (var type in typeof(Api).Assembly.GetTypes().Where(t => t.IsAbstract && t.IsSealed))
            {
                var map = type.GetMethod("Map", BindingFlags.Public | BindingFlags.Static, new[] { typeof(Api) });
                if (map != null)
                {
                    map.Invoke(null, new object[] { this });
                }
            }
        }

        /// <summary>An action replying in the envelope that Http.DoRequest parses.</summary>
        public void On(string action, Func<Req, object> handler)
        {
            actions[action] = handler;
        }

        /// <summary>An action whose returned object is the whole reply (callers posting with their own WWW/HTTP.Request).</summary>
        public void OnRaw(string action, Func<Req, object> handler)
        {
            rawActions[action] = handler;
        }

        public bool Has(string action)
        {
            return actions.ContainsKey(action) || rawActions.ContainsKey(action);
        }

        internal async Task Handle(HttpContext ctx, string action)
        {
            var fields = new Dictionary<string, string>();
            foreach (var q in ctx.Request.Query)
            {
                fields[q.Key] = q.Value.ToString();
            }
            IFormFileCollection files = null;
            if (ctx.Request.HasFormContentType)
            {
                var form = await ctx.Request.ReadFormAsync();
                foreach (var f in form)
                {
                    fields[f.Key] = f.Value.ToString();
                }
                files = form.Files;
            }

            bool raw = !actions.TryGetValue(action, out var handler);
            if (raw)
            {
                handler = rawActions[action];
            }

            JToken reply;
            lock (Store.Sync)
            {
                var req = new Req { Host = Host, Store = Store, Http = ctx, Fields = fields, Files = files };
                req.Session = ReadSession(ctx);
                if (req.Session == null)
                {
                    req.Session = Store.NewSession();
                    ctx.Response.Headers.Append("Set-Cookie", SessionCookie + "=" + req.Session.Id + "; Path=/; HttpOnly");
                }
                reply = Run(req, handler, raw, action);
            }
            ctx.Response.ContentType = "application/json; charset=utf-8";
            await ctx.Response.WriteAsync(reply.ToString(Formatting.None));
        }

        JToken Run(Req req, Func<Req, object> handler, bool raw, string action)
        {
            try
            {
                object results = handler(req);
                Host.Log(req.Http.Request.Method + " " + action + " -> ok");
                var token = results == null ? JValue.CreateNull() : JToken.FromObject(results);
                return raw ? token : new JObject { ["response_code"] = 0, ["results"] = token, ["msg"] = null, ["error"] = null };
            }
            catch (ApiError e)
            {
                Host.Log(req.Http.Request.Method + " " + action + " -> " + e.Code + " " + e.Message);
                if (raw)
                {
                    // Upload replies carry the outcome in "result": 3 = not logged in, 2 = failed.
                    return new JObject { ["result"] = e.Code == ApiError.NEED_AUTH ? 3 : 2, ["message"] = e.Message };
                }
                return new JObject { ["response_code"] = e.Code, ["results"] = null, ["msg"] = e.Message, ["error"] = null };
            }
        }

        /// <summary>
        /// The live session named by any JSESSIONID in the Cookie headers. The client may also send the pair it
        /// kept from Set-Cookie under its own cookie name ("KEY=JSESSIONID=..."), so a value "JSESSIONID=..." counts too.
        /// </summary>
        Session ReadSession(HttpContext ctx)
        {
            foreach (string header in ctx.Request.Headers.Cookie)
            {
                foreach (string part in header.Split(';'))
                {
                    int eq = part.IndexOf('=');
                    if (eq < 0)
                    {
                        continue;
                    }
                    string name = part.Substring(0, eq).Trim();
                    string value = part.Substring(eq + 1).Trim();
                    if (value.StartsWith(SessionCookie + "=", StringComparison.Ordinal))
                    {
                        value = value.Substring(SessionCookie.Length + 1);
                    }
                    else if (name != SessionCookie)
                    {
                        continue;
                    }
                    var s = Store.GetSession(value);
                    if (s != null)
                    {
                        return s;
                    }
                }
            }
            return null;
        }
    }
}
