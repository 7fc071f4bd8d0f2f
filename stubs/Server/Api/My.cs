// Stand-in for the backend's "mine" actions: the my page's counts, a person's space, editing the profile.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Reads "persons" (Account.cs), "practices" (Practice.cs: level from the all-time practice time, this week's rank),
    /// "attentions" (Fans.cs) and "photos" (Album.cs); person/personedit.do changes the logged-in person's row.
    /// </summary>
    public static class My
    {
        /// <summary>Photos a space shows (the page has this many picture slots; the album shows them all).</summary>
        public const int SpacePhotos = 4;

        public static void Map(Api api)
        {
            // The my page: fans and follows, all-time practice (step, ms) and this week's rank (last).
            api.On("my/myIndex.do", r =>
            {
                var user = r.NeedUser();
                long id = (long)user["id"];
                return new
                {
                    result = 1, step = Step(r.Store, id), last = Last(r.Store, id),
                    fansCount = (long?)user["fansCount"] ?? 0, attentionCount = (long?)user["attentionCount"] ?? 0,
                };
            });

            // A person's space (personId, else the logged-in one): the person, practice, rank, newest photos, and
            // whether the logged-in person follows them. my/otherSpace.do is the older name the page refreshes with.
            api.On("my/v2/otherSpace.do", Space);
            api.On("my/otherSpace.do", Space);

            // The profile form (PersonInfo, MineInfoApply): the fields sent replace the logged-in person's.
            api.On("person/personedit.do", r =>
            {
                var user = r.NeedUser();
                if (r.Long("id") is long id && id != (long)user["id"])
                {
                    throw new ApiError("只能修改自己的资料");
                }
                if (r["name"] is string name && name.Trim().Length == 0)
                {
                    throw new ApiError("姓名不能为空");
                }
                foreach (string field in new[] { "name", "contact", "place", "speciality", "yiAge" })
                {
                    if (r[field] != null)
                    {
                        user[field] = r[field];
                    }
                }
                if (r["sex"] != null)
                {
                    user["sex"] = r.Int("sex") == 0 ? 0 : 1;
                }
                if (r["birth"] != null)
                {
                    long birth = r.Long("birth") ?? throw new ApiError("生日格式不正确");
                    if (birth > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())
                    {
                        throw new ApiError("生日不能晚于今天");
                    }
                    user["birth"] = birth;
                }
                return new { result = 1, message = "修改成功", person = user };
            });
        }

        static object Space(Req r)
        {
            long id = r.Long("personId") ?? (long?)r.User?["id"] ?? throw ApiError.NeedAuth();
            var person = r.Store.FindById("persons", id) ?? throw new ApiError("用户不存在");
            long? me = (long?)r.User?["id"];
            var photos = r.Store.Table("photos").Where(p => (long)p["personId"] == id)
                .OrderByDescending(p => (long)p["id"]).Take(SpacePhotos).ToList();
            return new
            {
                result = 1, person, step = Step(r.Store, id), last = Last(r.Store, id), rowsPhoto = photos,
                isAtt = me != null && me != id && Fans.Find(r.Store, me.Value, id) != null,
            };
        }

        /// <summary>All-time practice in ms and the start of the first session (0 when none).</summary>
        static object Step(Store store, long personId)
        {
            var mine = Practice.Sessions(store).Where(p => (long)p["personId"] == personId).ToList();
            return new { time = mine.Sum(Practice.Length), first = mine.Count == 0 ? 0 : mine.Min(p => (long)p["startTime"]) };
        }

        /// <summary>This week's rank (null when the person has not practised this week).</summary>
        static object Last(Store store, long personId)
        {
            var week = Practice.WeekRanking(store, Practice.WeekStart(Practice.Ms(Practice.Now())));
            int rank = week.FindIndex(t => t.Key == personId) + 1;
            return new { rank = rank == 0 ? (long?)null : rank };
        }
    }
}
