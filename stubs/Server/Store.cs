// Stand-in for the backend's database and session store: in memory, seeded from one JSON data file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>A login session; PersonId is null until login.do / sso.do binds a user.</summary>
    public sealed class Session
    {
        public string Id;
        public long? PersonId;
        public DateTime LastSeen;
    }

    /// <summary>An SMS code made by sendSMSVerification.do; Validated once smsCodeValidate.do accepted it.</summary>
    public sealed class SmsCode
    {
        public string Code;
        public DateTime Made;
        public bool Validated;
    }

    /// <summary>
    /// data.json: { "config": {v, wn, st}, "pictures": {"url/path.png": "file next to data.json"},
    /// "<table>": [ {row}, ... ] ... }. Every other top-level array is a table of JSON rows (accounts, persons, ...).
    /// Callers hold Sync while they read or change it (the Api does that around each handler).
    /// </summary>
    public sealed class Store
    {
        public readonly object Sync = new object();
        public JObject Config = new JObject();
        public readonly Dictionary<string, byte[]> Pictures = new Dictionary<string, byte[]>();
        public readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();
        /// <summary>Key: mobile + "/" + type.</summary>
        public readonly Dictionary<string, SmsCode> SmsCodes = new Dictionary<string, SmsCode>();
        public TimeSpan SessionTimeout = TimeSpan.FromMinutes(30);
        public TimeSpan SmsCodeLife = TimeSpan.FromMinutes(10);
        readonly Dictionary<string, List<JObject>> tables = new Dictionary<string, List<JObject>>();

        public static Store Load(string dataFile)
        {
            var store = new Store();
            var root = JObject.Parse(File.ReadAllText(dataFile));
            string dir = Path.GetDirectoryName(Path.GetFullPath(dataFile));
            foreach (var prop in root.Properties())
            {
                if (prop.Name == "config")
                {
                    store.Config = (JObject)prop.Value;
                }
                else if (prop.Name == "pictures")
                {
                    foreach (var pic in ((JObject)prop.Value).Properties())
                    {
                        string file = Path.Combine(dir, (string)pic.Value);
                        if (!File.Exists(file))
                        {
                            file = Path.Combine(AppContext.BaseDirectory, (string)pic.Value);
                        }
                        store.Pictures[pic.Name] = File.ReadAllBytes(file);
                    }
                }
                else if (prop.Value is JArray rows)
                {
                    store.tables[prop.Name] = rows.OfType<JObject>().ToList();
                }
            }
            return store;
        }

        /// <summary>The rows of a table (an empty table is made on first use).</summary>
        public List<JObject> Table(string name)
        {
            if (!tables.TryGetValue(name, out var rows))
            {
                rows = new List<JObject>();
                tables[name] = rows;
            }
            return rows;
        }

        public JObject Find(string table, string field, object value)
        {
            string s = Convert.ToString(value, CultureInfo.InvariantCulture);
            return Table(table).FirstOrDefault(r => r[field] is JValue f && f.Type != JTokenType.Null
                && Convert.ToString(f.Value, CultureInfo.InvariantCulture) == s);
        }

        public JObject FindById(string table, long id)
        {
            return Find(table, "id", id);
        }

        /// <summary>Adds the row, giving it the next free "id" when it has none.</summary>
        public JObject Insert(string table, JObject row)
        {
            var rows = Table(table);
            if (row["id"] == null)
            {
                long max = rows.Select(r => (long?)r["id"] ?? 0).DefaultIfEmpty(0).Max();
                row.AddFirst(new JProperty("id", max + 1));
            }
            rows.Add(row);
            return row;
        }

        public Session NewSession()
        {
            var s = new Session { Id = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), LastSeen = DateTime.UtcNow };
            Sessions[s.Id] = s;
            return s;
        }

        /// <summary>The live session with this id (its idle time restarts), or null when unknown or timed out.</summary>
        public Session GetSession(string id)
        {
            if (id == null || !Sessions.TryGetValue(id, out var s))
            {
                return null;
            }
            if (DateTime.UtcNow - s.LastSeen > SessionTimeout)
            {
                Sessions.Remove(id);
                return null;
            }
            s.LastSeen = DateTime.UtcNow;
            return s;
        }

        public string MakeSmsCode(string mobile, string type)
        {
            string code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            SmsCodes[mobile + "/" + type] = new SmsCode { Code = code, Made = DateTime.UtcNow };
            return code;
        }

        /// <summary>The live code record for mobile/type when code matches it, else null.</summary>
        public SmsCode CheckSmsCode(string mobile, string type, string code)
        {
            if (mobile == null || code == null || !SmsCodes.TryGetValue(mobile + "/" + type, out var sms))
            {
                return null;
            }
            if (DateTime.UtcNow - sms.Made > SmsCodeLife || sms.Code != code.Trim())
            {
                return null;
            }
            return sms;
        }

        public void DropSmsCode(string mobile, string type)
        {
            SmsCodes.Remove(mobile + "/" + type);
        }
    }
}
