// Stand-in for the backend's search action: search/q.do over organisations, courses and trial lessons of a city.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// search/q.do: city (required), t = org | cou (type 0 course, 1 discount course) | act (trial lessons) | pact
    /// (platform activities, type = activity type), kw (in the name), age, prof, priceInt, form, pt ("lat,lng" of the
    /// phone) and d (km from pt), page / rows. Replies SearchRequestModel: {result, total, rows of SearchOneData}.
    /// Tables: "organizations" (Organization rows with "city"), "courses" (CourseBrief rows, "type" 0/1),
    /// "auditions" (ActivityList rows). Other kinds (t=pact) are searched by a source another action file adds to
    /// <see cref="Sources"/>: rows of its city already shaped as SearchOneData; kw/paging are applied here.
    /// </summary>
    public static class Search
    {
        /// <summary>Search sources by "t": (request, city) -> candidate rows shaped as SearchOneData.</summary>
        public static readonly Dictionary<string, Func<Req, long, IEnumerable<JObject>>> Sources =
            new Dictionary<string, Func<Req, long, IEnumerable<JObject>>>();

        public static void Map(Api api)
        {
            api.On("search/q.do", r =>
            {
                long city = r.Long("city") ?? throw new ApiError("城市参数错误");
                string t = r["t"] ?? "org";
                IEnumerable<JObject> found;
                if (t == "org")
                {
                    found = OrgsOf(r.Store, city).Where(o => Fits(r, o, (int?)o["min_age"], (int?)o["max_age"], (string)o["profession_id"]))
                        .Select(o => OrgRow(r, o));
                }
                else if (t == "cou")
                {
                    int type = r.Int("type") ?? 0;
                    found = CoursesOf(r.Store, city).Where(c => ((int?)c.course["type"] ?? 0) == type
                            && Fits(r, c.course, (int?)c.course["minAge"], (int?)c.course["maxAge"], (string)c.course["professionId"]))
                        .Select(c => CourseRow(r, c.course, c.org));
                }
                else if (t == "act")
                {
                    var orgs = OrgsOf(r.Store, city).ToDictionary(o => (long)o["id"]);
                    found = r.Store.Table("auditions").Where(a => orgs.ContainsKey((long?)a["organizationId"] ?? 0)
                            && Fits(r, a, (int?)a["minAge"], (int?)a["maxAge"], (string)a["professionId"]))
                        .Select(a => AuditionRow(r, a, orgs[(long)a["organizationId"]]));
                }
                else if (Sources.TryGetValue(t, out var source))
                {
                    found = source(r, city);
                }
                else
                {
                    throw new ApiError("搜索类型错误");
                }

                string kw = r["kw"];
                if (!string.IsNullOrEmpty(kw))
                {
                    found = found.Where(row => ((string)row["name"] ?? (string)row["orgName"] ?? "").Contains(kw));
                }
                double? d = r.Int("d");
                if (d != null && Position(r["pt"]) != null)
                {
                    found = found.Where(row => (double?)row["dist"] != null && (double)row["dist"] <= d);
                }
                var all = found.ToList();
                int page = Math.Max(1, r.Int("page") ?? 1);
                int rows = Math.Max(1, r.Int("rows") ?? 50);
                return new { result = 1, total = all.Count, rows = all.Skip((page - 1) * rows).Take(rows).ToList() };
            });
        }

        public static IEnumerable<JObject> OrgsOf(Store store, long city)
        {
            return store.Table("organizations").Where(o => (long?)o["city"] == city);
        }

        static IEnumerable<(JObject course, JObject org)> CoursesOf(Store store, long city)
        {
            var orgs = OrgsOf(store, city).ToDictionary(o => (long)o["id"]);
            foreach (var c in store.Table("courses"))
            {
                if (orgs.TryGetValue((long?)c["organizationId"] ?? 0, out var org))
                {
                    yield return (c, org);
                }
            }
        }

        /// <summary>The age, subject, price band and teaching form filters; absent or -1 means any.</summary>
        static bool Fits(Req r, JObject row, int? minAge, int? maxAge, string professions)
        {
            int? age = r.Int("age");
            if (age != null && age != -1 && ((minAge != null && age < minAge) || (maxAge != null && age > maxAge)))
            {
                return false;
            }
            int? prof = r.Int("prof");
            if (prof != null && prof != -1 && !(professions ?? "").Split(',').Contains(prof.Value.ToString(CultureInfo.InvariantCulture)))
            {
                return false;
            }
            int? price = r.Int("priceInt");
            if (price != null && price != -1 && (int?)row["priceInt"] != price)
            {
                return false;
            }
            int? form = r.Int("form");
            return form == null || form == -1 || (int?)row["form"] == form;
        }

        static JObject OrgRow(Req r, JObject o)
        {
            return new JObject
            {
                ["id"] = o["id"], ["name"] = o["name"], ["orgName"] = o["name"], ["address"] = o["addr"], ["img"] = o["img"],
                ["contact"] = o["contact"], ["latlng"] = LatLng(o), ["click"] = o["click"] ?? 0, ["vip"] = o["labelVip"],
                ["cpre"] = o["countPre"], ["cstar"] = o["countStar"], ["dist"] = Distance(r, o),
            };
        }

        static JObject CourseRow(Req r, JObject c, JObject org)
        {
            return new JObject
            {
                ["id"] = c["id"], ["name"] = c["name"], ["orgName"] = org["name"], ["address"] = c["addr"] ?? org["addr"],
                ["img"] = c["img"], ["contact"] = c["contact"], ["latlng"] = LatLng(org), ["priceInt"] = c["priceInt"],
                ["duration"] = c["duration"], ["click"] = c["click"] ?? 0, ["vip"] = c["labelVip"], ["pre"] = c["labelPre"],
                ["oldAmount"] = c["oldAmount"], ["amount"] = c["amount"], ["discountType"] = c["discountType"],
                ["discount"] = c["discount"], ["dist"] = Distance(r, org),
            };
        }

        static JObject AuditionRow(Req r, JObject a, JObject org)
        {
            return new JObject
            {
                ["id"] = a["id"], ["name"] = a["title"], ["orgName"] = org["name"], ["address"] = a["addr"] ?? org["addr"],
                ["img"] = a["img"], ["latlng"] = LatLng(org), ["start_time"] = a["startTime"], ["end_time"] = a["endTime"],
                ["click"] = a["click"] ?? 0, ["vip"] = a["labelVip"], ["star"] = a["labelStar"], ["dist"] = Distance(r, org),
            };
        }

        static string LatLng(JObject o)
        {
            return (double?)o["latitude"] == null ? null
                : ((double)o["latitude"]).ToString(CultureInfo.InvariantCulture) + "," + ((double)o["longitude"]).ToString(CultureInfo.InvariantCulture);
        }

        static double[] Position(string pt)
        {
            string[] parts = (pt ?? "").Split(',');
            return parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double lng) ? new[] { lat, lng } : null;
        }

        /// <summary>Great-circle km from the phone ("pt" = "lat,lng") to the row's place, or null without either.</summary>
        public static double? Distance(Req r, JObject place)
        {
            double[] me = Position(r["pt"]);
            double? lat = (double?)place["latitude"], lng = (double?)place["longitude"];
            if (me == null || lat == null || lng == null)
            {
                return null;
            }
            double rad = Math.PI / 180;
            double a = Math.Pow(Math.Sin((lat.Value - me[0]) * rad / 2), 2)
                + Math.Cos(me[0] * rad) * Math.Cos(lat.Value * rad) * Math.Pow(Math.Sin((lng.Value - me[1]) * rad / 2), 2);
            return Math.Round(6371 * 2 * Math.Asin(Math.Sqrt(a)), 2);
        }
    }
}
