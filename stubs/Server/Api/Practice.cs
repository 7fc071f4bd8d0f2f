// Stand-in for the backend's practice-clock actions: start and end a session, a day's sessions, the totals, level-ups.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Table "practices": rows {id, personId, startTime, endTime} in ms since 1970 (endTime null while the clock runs).
    /// Table "levels": rows {id, personId, level, time} written by growingUp/LevelUpApp.do. A week runs from Monday
    /// 00:00 UTC+8 to the next Monday, as person/findRank.do (Home.cs) counts it; a session counts for the week it started in.
    /// </summary>
    public static class Practice
    {
        /// <summary>The server's clock (local time); a test may make it follow the app's frame clock.</summary>
        public static Func<DateTime> Now = () => DateTime.Now;

        public static long Ms(DateTime local)
        {
            return new DateTimeOffset(local).ToUnixTimeMilliseconds();
        }

        /// <summary>Monday 00:00 UTC+8 of the week holding the time.</summary>
        public static DateTimeOffset WeekStart(long ms)
        {
            var t = DateTimeOffset.FromUnixTimeMilliseconds(ms).ToOffset(TimeSpan.FromHours(8));
            return new DateTimeOffset(t.Date, t.Offset).AddDays(-(((int)t.DayOfWeek + 6) % 7));
        }

        /// <summary>Finished sessions.</summary>
        public static IEnumerable<JObject> Sessions(Store store)
        {
            return store.Table("practices").Where(p => p["endTime"] != null && p["endTime"].Type != JTokenType.Null);
        }

        public static long Length(JObject session)
        {
            return (long)session["endTime"] - (long)session["startTime"];
        }

        /// <summary>Everyone with practice in the week starting at monday: (personId, total ms), most practice first, ranks 1..n.</summary>
        public static List<KeyValuePair<long, long>> WeekRanking(Store store, DateTimeOffset monday)
        {
            long from = monday.ToUnixTimeMilliseconds(), to = monday.AddDays(7).ToUnixTimeMilliseconds();
            return Sessions(store).Where(p => (long)p["startTime"] >= from && (long)p["startTime"] < to)
                .GroupBy(p => (long)p["personId"])
                .Select(g => new KeyValuePair<long, long>(g.Key, g.Sum(Length)))
                .OrderByDescending(t => t.Value).ThenBy(t => t.Key).ToList();
        }

        public static void Map(Api api)
        {
            // The clock starts: a running session of the logged-in person.
            api.On("practice/start.do", r =>
            {
                var user = r.NeedUser();
                var row = r.Store.Insert("practices", new JObject
                {
                    ["personId"] = user["id"], ["startTime"] = Ms(Now()), ["endTime"] = null,
                });
                return new { result = 1, id = (long)row["id"], startTime = (long)row["startTime"], endTime = 0L };
            });

            // The clock stops: the person's running session `id` ends now.
            api.On("practice/end.do", r =>
            {
                var user = r.NeedUser();
                long id = r.Long("id") ?? throw new ApiError("缺少参数 id");
                var row = r.Store.Table("practices").FirstOrDefault(p => (long)p["id"] == id && (long)p["personId"] == (long)user["id"]);
                if (row == null)
                {
                    throw new ApiError("练习记录不存在");
                }
                if (row["endTime"].Type != JTokenType.Null)
                {
                    throw new ApiError("练习已结束");
                }
                row["endTime"] = Math.Max(Ms(Now()), (long)row["startTime"]);
                return new { result = 1, id, startTime = (long)row["startTime"], endTime = (long)row["endTime"] };
            });

            // Person id's finished sessions that started in [st, et), earliest first; st is handed back.
            api.On("practice/dur.do", r =>
            {
                var user = r.NeedUser();
                long personId = r.Long("id") ?? (long)user["id"];
                long st = r.Long("st") ?? throw new ApiError("缺少参数 st");
                long et = r.Long("et") ?? throw new ApiError("缺少参数 et");
                var rows = Sessions(r.Store).Where(p => (long)p["personId"] == personId && (long)p["startTime"] >= st && (long)p["startTime"] < et)
                    .OrderBy(p => (long)p["startTime"])
                    .Select(p => new { startTime = (long)p["startTime"], endTime = (long)p["endTime"] }).ToList();
                return new { result = 1, st, rows };
            });

            // Person id's practice: all-time total and first session (step), this week's total (week), the week's
            // top three (top) and the person's rank this week, its change since last week and the share of ranked
            // people with less practice in percent (last; 0 when not ranked).
            api.On("practice/my.do", r =>
            {
                long personId = r.Long("id") ?? (long?)r.User?["id"] ?? throw ApiError.NeedAuth();
                var mine = Sessions(r.Store).Where(p => (long)p["personId"] == personId).ToList();
                var monday = WeekStart(Ms(Now()));
                var week = WeekRanking(r.Store, monday);
                var lastWeek = WeekRanking(r.Store, monday.AddDays(-7));
                int rank = week.FindIndex(t => t.Key == personId) + 1;
                int before = lastWeek.FindIndex(t => t.Key == personId) + 1;
                var top = week.Take(3).Select(t =>
                {
                    var p = r.Store.FindById("persons", t.Key) ?? new JObject();
                    return new { id = t.Key, personId = t.Key, duration = t.Value, name = (string)p["name"], img = (string)p["img"] };
                }).ToList();
                return new
                {
                    result = 1,
                    step = new { time = mine.Sum(Length), first = mine.Count == 0 ? (long?)null : mine.Min(p => (long)p["startTime"]) },
                    week = new { duration = rank == 0 ? 0 : week[rank - 1].Value },
                    top,
                    last = new
                    {
                        rank,
                        rankUpdate = rank == 0 || before == 0 ? 0 : before - rank,
                        rate = rank == 0 || week.Count < 2 ? 0 : (week.Count - rank) * 100 / (week.Count - 1),
                    },
                };
            });

            // Every week the person (id, else the logged-in one) practised in, newest first: the week's rank, the
            // person's time in it and the week's number in its year.
            api.On("practice/week.do", r =>
            {
                long personId = r.Long("id") ?? (long?)r.User?["id"] ?? throw ApiError.NeedAuth();
                var mondays = Sessions(r.Store).Where(p => (long)p["personId"] == personId)
                    .Select(p => WeekStart((long)p["startTime"])).Distinct().OrderByDescending(m => m);
                var histories = new List<object>();
                foreach (var monday in mondays)
                {
                    var ranking = WeekRanking(r.Store, monday);
                    int i = ranking.FindIndex(t => t.Key == personId);
                    histories.Add(new { personId, rank = i + 1, duration = ranking[i].Value, countPeriodId = ISOWeek.GetWeekOfYear(monday.DateTime) });
                }
                return new { result = 1, histories };
            });

            // A level reached on the clock (value = the new level): kept for the person.
            api.On("growingUp/LevelUpApp.do", r =>
            {
                var user = r.NeedUser();
                int level = r.Int("value") ?? throw new ApiError("缺少参数 value");
                r.Store.Insert("levels", new JObject { ["personId"] = user["id"], ["level"] = level, ["time"] = Ms(Now()) });
                return new { result = 1 };
            });
        }
    }
}
