// Stand-in for the backend's follow actions: fans and following lists of a person, follow and unfollow.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Table "attentions": rows {id, personId (the follower), attentionId (the person followed), time (ms)}. Following
    /// changes the persons' counts: the follower's attentionCount and the followed person's fansCount.
    /// </summary>
    public static class Fans
    {
        public static void Map(Api api)
        {
            // Who follows personId: one Fan row per follower (Id = the follower's person id).
            api.On("attention/listFans.do", r => List(r, "attentionId", "personId"));

            // Whom personId follows: one Fan row per followed person.
            api.On("attention/listAttention.do", r => List(r, "personId", "attentionId"));

            api.On("attention/payAttention.do", r =>
            {
                var user = r.NeedUser();
                long me = (long)user["id"];
                long other = r.Long("attentionId") ?? throw new ApiError("缺少参数 attentionId");
                var person = r.Store.FindById("persons", other);
                if (person == null)
                {
                    throw new ApiError("用户不存在");
                }
                if (other == me)
                {
                    throw new ApiError("不能关注自己");
                }
                if (Find(r.Store, me, other) != null)
                {
                    throw new ApiError("已关注");
                }
                r.Store.Insert("attentions", new JObject
                {
                    ["personId"] = me, ["attentionId"] = other, ["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                });
                AddCount(user, "attentionCount", 1);
                AddCount(person, "fansCount", 1);
                return new { result = 1 };
            });

            api.On("attention/cancelAttention.do", r =>
            {
                var user = r.NeedUser();
                long me = (long)user["id"];
                long other = r.Long("attentionId") ?? throw new ApiError("缺少参数 attentionId");
                var row = Find(r.Store, me, other);
                if (row == null)
                {
                    throw new ApiError("未关注");
                }
                r.Store.Table("attentions").Remove(row);
                AddCount(user, "attentionCount", -1);
                AddCount(r.Store.FindById("persons", other), "fansCount", -1);
                return new { result = 1 };
            });
        }

        /// <summary>The attention row of follower -> followed, or null.</summary>
        public static JObject Find(Store store, long follower, long followed)
        {
            return store.Table("attentions").FirstOrDefault(a => (long)a["personId"] == follower && (long)a["attentionId"] == followed);
        }

        static void AddCount(JObject person, string field, int by)
        {
            if (person != null)
            {
                person[field] = Math.Max(0, ((int?)person[field] ?? 0) + by);
            }
        }

        /// <summary>
        /// The relations whose `match` field is personId, newest first, `rows` at a time after the row listing person
        /// `lastId` (0 = from the newest); each row shows the person in the `show` field. isAtt: 1 = the logged-in
        /// person follows that person, 2 = not. hasNext 1 = more rows follow this page.
        /// </summary>
        static object List(Req r, string match, string show)
        {
            long personId = r.Long("personId") ?? (long?)r.User?["id"] ?? throw ApiError.NeedAuth();
            long lastId = r.Long("lastId") ?? 0;
            int rows = Math.Max(1, r.Int("rows") ?? 40);
            long? me = (long?)r.User?["id"];
            var all = r.Store.Table("attentions").Where(a => (long)a[match] == personId)
                .OrderByDescending(a => (long)a["id"]).ToList();
            int start = 0;
            if (lastId != 0)
            {
                start = all.FindIndex(a => (long)a[show] == lastId) + 1;
            }
            var page = all.Skip(start).Take(rows).ToList();
            var list = new List<object>();
            foreach (var a in page)
            {
                long id = (long)a[show];
                var p = r.Store.FindById("persons", id) ?? new JObject();
                list.Add(new
                {
                    Id = id, personId = id, time = (long?)a["time"], img = (string)p["img"], name = (string)p["name"],
                    yiAge = (string)p["yiAge"], rank = (long?)p["rank"], duration = (long?)p["duration"] ?? 0,
                    isAtt = me != null && Find(r.Store, me.Value, id) != null ? 1 : 2, speciality = (string)p["speciality"],
                });
            }
            return new { result = 1, total = all.Count, hasNext = start + page.Count < all.Count ? 1 : 0, rows = list };
        }
    }
}
