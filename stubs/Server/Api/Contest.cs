// Stand-in for the backend's contest actions: entrants, entrant detail, works, views, votes, activity comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Entrants are the sign-ups ("players", see ActivitySignUp), their works the "works" rows. "votes": {id, activityId,
    /// playerId, personId, day (yyyy-MM-dd), time}: a user has one vote a day in an activity whose voting is open.
    /// "activityComments": {id, activityId, personId, name, img, content, time, status (1 = 审核未通过)}: one comment
    /// a user per activity.
    /// </summary>
    public static class Contest
    {
        public static void Map(Api api)
        {
            api.On("activity/player/list.do", r =>
            {
                long id = (long)Activity.Need(r, r.Long("activityId"))["id"];
                string name = r["name"];
                var all = r.Store.Table("players").Where(p => (long?)p["activityId"] == id && (string.IsNullOrEmpty(name) || ((string)p["name"] ?? "").Contains(name)))
                    .OrderBy(p => (long)p["id"]).ToList();
                return new
                {
                    result = 1, total = all.Count,
                    rows = Activity.Page(r, all).Select(p => new { img = (string)p["img"], name = (string)p["name"], phase = "入围第" + p["phase"] + "轮", id = p["id"].ToString() }),
                };
            });

            api.On("activity/player.do", r =>
            {
                var a = Activity.Need(r, r.Long("activityId"));
                var p = Player(r, a);
                return new JObject
                {
                    ["result"] = 1, ["img"] = p["img"], ["name"] = p["name"], ["phase"] = p["phase"]?.ToString(),
                    ["voteCount"] = r.Store.Table("votes").Count(v => (long?)v["playerId"] == (long)p["id"]), ["sex"] = p["sex"],
                    ["regDate"] = p["regDate"], ["age"] = p["birth"], ["vote"] = CanVote(r, a) ? 0 : 1, ["aname"] = a["title"],
                    ["personId"] = p["personId"]?.Type == JTokenType.Integer ? p["personId"] : 0,
                };
            });

            // The works of an activity: of one type (type), one entrant (playerId) or whose title or author has the word
            // (title); order 0 newest first, 1 most viewed first, 2 by author.
            api.On("activity/player/work/list.do", r =>
            {
                long id = (long)Activity.Need(r, r.Long("activityId"))["id"];
                int? type = r.Int("type");
                long? player = r.Long("playerId");
                string word = r["title"];
                IEnumerable<JObject> all = r.Store.Table("works").Where(w => (long?)w["activityId"] == id && w["playerId"]?.Type == JTokenType.Integer
                    && (type == null || (int?)w["type"] == type) && (player == null || (long)w["playerId"] == player)
                    && (string.IsNullOrEmpty(word) || ((string)w["title"] ?? "").Contains(word) || ((string)w["name"] ?? "").Contains(word)));
                switch (r.Int("order") ?? 0)
                {
                    case 1: all = all.OrderByDescending(w => (long?)w["click"] ?? 0); break;
                    case 2: all = all.OrderBy(w => (string)w["name"], StringComparer.Ordinal); break;
                    default: all = all.OrderByDescending(w => (long?)w["uploadTime"] ?? 0); break;
                }
                var list = all.ToList();
                return new { result = 1, total = list.Count, type, rows = Activity.Page(r, list).Select(ActivitySignUp.WorkRow).ToList() };
            });

            // A work was viewed.
            api.On("PlayerPhaseWork/view.do", r =>
            {
                var w = r.Store.FindById("works", r.Long("workId") ?? 0) ?? throw new ApiError("作品不存在");
                w["click"] = ((long?)w["click"] ?? 0) + 1;
                return new { result = 1 };
            });

            // The entrants by votes (rank = order); isVote 0 while the user may still vote today; order and count are
            // the user's own when he is an entrant.
            api.On("activity/vote/list.do", r =>
            {
                var a = Activity.Need(r, r.Long("activityId"));
                long id = (long)a["id"];
                var counts = r.Store.Table("votes").Where(v => (long?)v["activityId"] == id).GroupBy(v => (long)v["playerId"]).ToDictionary(g => g.Key, g => g.Count());
                var ranked = r.Store.Table("players").Where(p => (long?)p["activityId"] == id)
                    .Select(p => new { p, count = counts.TryGetValue((long)p["id"], out int c) ? c : 0 })
                    .OrderByDescending(x => x.count).ThenBy(x => (long)x.p["id"])
                    .Select((x, i) => new { x.p, x.count, order = i + 1 }).ToList();
                int isVote = CanVote(r, a) ? 0 : 1;
                var mine = ranked.FirstOrDefault(x => r.User != null && (long?)x.p["personId"] == (long)r.User["id"]);
                string name = r["name"];
                var found = ranked.Where(x => string.IsNullOrEmpty(name) || ((string)x.p["name"] ?? "").Contains(name)).ToList();
                int page = Math.Max(1, r.Int("page") ?? 1), rows = Math.Max(1, r.Int("rows") ?? 40);
                return new
                {
                    result = 1, total = found.Count, order = mine?.order, count = mine?.count,
                    rows = found.Skip((page - 1) * rows).Take(rows)
                        .Select(x => new { playerId = (long)x.p["id"], name = (string)x.p["name"], x.order, x.count, isVote, img = (string)x.p["img"] }),
                };
            });

            api.On("activity/vote.do", r =>
            {
                var user = r.NeedUser();
                var a = Activity.Need(r, r.Long("activityId"));
                if ((bool?)a["voteOpen"] != true)
                {
                    throw new ApiError("该活动不能投票");
                }
                var p = Player(r, a);
                if (!CanVote(r, a))
                {
                    throw new ApiError("今天已经投过票了，明天再来吧");
                }
                r.Store.Insert("votes", new JObject
                {
                    ["activityId"] = a["id"], ["playerId"] = p["id"], ["personId"] = user["id"], ["day"] = Today(),
                    ["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                });
                return new { result = 1, message = "投票成功" };
            });

            // Comments newest first; commentTime is how long ago (ms); state 1 once the user has commented.
            api.On("comment/activity.do", r =>
            {
                long id = (long)Activity.Need(r, r.Long("activityId"))["id"];
                long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                var all = r.Store.Table("activityComments").Where(c => (long?)c["activityId"] == id)
                    .OrderByDescending(c => (long?)c["time"] ?? 0).ThenByDescending(c => (long)c["id"]).ToList();
                return new
                {
                    result = 1, total = all.Count, state = Commented(r, id) ? 1 : 0,
                    rows = Activity.Page(r, all).Select(c => new
                    {
                        id = (long)c["id"], content = (string)c["content"], commentTime = Math.Max(0, now - ((long?)c["time"] ?? now)),
                        personId = (long?)c["personId"] ?? 0, img = (string)c["img"], name = (string)c["name"], status = (int?)c["status"] ?? 0,
                    }),
                };
            });

            api.On("comment/addActivity.do", r =>
            {
                var user = r.NeedUser();
                long id = (long)Activity.Need(r, r.Long("aid"))["id"];
                string text = (r["cot"] ?? "").Trim();
                if (text.Length == 0)
                {
                    throw new ApiError("评论信息为空");
                }
                if (Commented(r, id))
                {
                    throw new ApiError("您已评论");
                }
                r.Store.Insert("activityComments", new JObject
                {
                    ["activityId"] = id, ["personId"] = user["id"], ["name"] = user["name"], ["img"] = user["img"], ["content"] = text,
                    ["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["status"] = 0,
                });
                return new { result = 1, message = "评论成功" };
            });
        }

        static JObject Player(Req r, JObject a)
        {
            long? id = r.Long("playerId");
            return r.Store.Table("players").FirstOrDefault(p => (long)p["id"] == id && (long?)p["activityId"] == (long)a["id"])
                ?? throw new ApiError("选手不存在");
        }

        /// <summary>Voting is open and the logged-in user has not voted in the activity today.</summary>
        static bool CanVote(Req r, JObject a)
        {
            var user = r.User;
            return user != null && (bool?)a["voteOpen"] == true && !r.Store.Table("votes").Any(v => (long?)v["activityId"] == (long)a["id"]
                && (long?)v["personId"] == (long)user["id"] && (string)v["day"] == Today());
        }

        static bool Commented(Req r, long activityId)
        {
            var user = r.User;
            return user != null && r.Store.Table("activityComments").Any(c => (long?)c["activityId"] == activityId && (long?)c["personId"] == (long)user["id"]);
        }

        static string Today()
        {
            return DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
