// Stand-in for the backend's home-page actions: banners, ads, activity types, hot organisations, professions, rank, dictionaries.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Tables: "banners" (LoopPic rows {id, informationId, title, img, publishTime, sort, relationId, type (0 资讯, 1 机构,
    /// 2 课程, 3 体验课, 4 活动), url}); "ads" (HomeGuanggaoItem rows {id, img, position}: 0-3 the four home buttons
    /// (0 视频, 1 测评, 2 趣学, 3 资讯), 4-6 the activity entries, 7 成长图, 8 开屏广告); "activityTypes" (ActivityType rows
    /// {id, name, img, enable}); "organizations" (Organization rows, "city" = city id, see Org.cs); "professions"
    /// (Profession rows {id, name}); "dataDicDetails" (Serachcity rows {id, data_dic_id, code, name, parentid});
    /// "practices" (practice sessions {personId, startTime, endTime}, Java milliseconds) for the weekly rank.
    /// </summary>
    public static class HomeActions
    {
        public static void Map(Api api)
        {
            api.On("indexImg/appQuery.do", r => new
            {
                result = 1,
                rows = r.Store.Table("banners").OrderBy(b => (int?)b["sort"] ?? 0).ThenBy(b => (long)b["id"]).ToList(),
            });

            api.On("indexAdv/appQuery.do", r => new
            {
                result = 1,
                rows = r.Store.Table("ads").OrderBy(a => (int)a["position"]).ThenBy(a => (long)a["id"]).ToList(),
            });

            api.On("activityType/all.do", r => new
            {
                result = 1,
                rows = r.Store.Table("activityTypes").OrderBy(t => (long)t["id"]).ToList(),
            });

            // The organisations of a city, most viewed first, one page of PageSize from CurrentPage (1-based).
            api.On("organization/hotOrganization.do", r =>
            {
                long city = r.Long("city") ?? throw new ApiError("城市参数错误");
                int page = Math.Max(1, r.Int("CurrentPage") ?? 1);
                int size = Math.Max(1, r.Int("PageSize") ?? 20);
                var all = Search.OrgsOf(r.Store, city).OrderByDescending(o => (long?)o["click"] ?? 0).ThenBy(o => (long)o["id"]).ToList();
                return new { result = 1, total = all.Count, rows = all.Skip((page - 1) * size).Take(size).Select(HotRow).ToList() };
            });

            api.On("profession/appQuery.do", r => new
            {
                result = 1,
                rows = r.Store.Table("professions").OrderBy(p => (long)p["id"]).ToList(),
            });

            // This week's practice ranking (the week starts on Monday 00:00, UTC+8): people with practice time, longest first.
            api.On("person/findRank.do", r =>
            {
                long weekStart = WeekStart(DateTimeOffset.UtcNow);
                var rows = r.Store.Table("practices")
                    .Where(p => (long?)p["startTime"] >= weekStart && (long?)p["endTime"] != null)
                    .GroupBy(p => (long)p["personId"])
                    .Select(g => new { personId = g.Key, duration = g.Sum(p => Math.Max(0, (long)p["endTime"] - (long)p["startTime"])) })
                    .Where(x => x.duration > 0)
                    .OrderByDescending(x => x.duration).ThenBy(x => x.personId)
                    .Take(50)
                    .Select((x, i) =>
                    {
                        var person = r.Store.FindById("persons", x.personId);
                        return new JObject
                        {
                            ["Id"] = x.personId, ["personId"] = x.personId, ["img"] = person?["img"], ["name"] = person?["name"],
                            ["yiAge"] = person?["yiAge"], ["speciality"] = person?["speciality"], ["rank"] = i + 1, ["duration"] = x.duration,
                        };
                    }).ToList();
                return new { result = 1, hasNext = 0, rows };
            });

            // Dictionary entries of one code (CITY, INF_CATEGORY, ...).
            api.On("dataDicDetail/getDic.do", r =>
            {
                string code = r.Need("code");
                return new
                {
                    result = 1,
                    rows = r.Store.Table("dataDicDetails").Where(d => (string)d["code"] == code).OrderBy(d => (long)d["id"]).ToList(),
                };
            });
        }

        /// <summary>An organisation as SearchHotOrgModel.SearchOneData reads it: its fields, snake_case ones also in camelCase.</summary>
        static JObject HotRow(JObject org)
        {
            var row = (JObject)org.DeepClone();
            foreach (var p in org.Properties().Where(p => p.Name.Contains('_')))
            {
                var parts = p.Name.Split('_');
                string camel = parts[0] + string.Concat(parts.Skip(1).Select(s => s.Length == 0 ? s : char.ToUpperInvariant(s[0]) + s.Substring(1)));
                if (row[camel] == null)
                {
                    row[camel] = p.Value.DeepClone();
                }
            }
            return row;
        }

        static long WeekStart(DateTimeOffset now)
        {
            var local = now.ToOffset(TimeSpan.FromHours(8));
            int sinceMonday = ((int)local.DayOfWeek + 6) % 7;
            var monday = new DateTimeOffset(local.Date, local.Offset).AddDays(-sinceMonday);
            return monday.ToUnixTimeMilliseconds();
        }
    }
}
