// Stand-in for the backend's "my lists" actions: a person's joined and collected activities, organisations, courses and
// free trials, and the logged-in person's own reviews (list and delete).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Answers from the other actions' tables: joined = "players" (activity sign-ups) and "orgRegistrations" (type 0
    /// organisation, 1 free trial, 2 course, 3 discount course); collected = "collects" (type 0 organisation, 1 activity,
    /// 3 free trial, 4 course or discount course); reviews = "comments" (organisations) and "activityComments".
    /// </summary>
    public static class MyLists
    {
        const int OrgCollect = 0, ActivityCollect = 1, TrialCollect = 3, CourseCollect = 4;
        const int OrgJoin = 0, TrialJoin = 1, CourseJoin = 2, DiscountJoin = 3;

        public static void Map(Api api)
        {
            // Activities (SearchRequestModel): signed up for / collected by personId, of activity type `type` (0 or none = all).
            api.On("my/v2/joinAct.do", r => Activities(r, r.Store.Table("players").Where(g => (long?)g["personId"] == PersonOf(r))
                .OrderByDescending(g => (long)g["id"]).Select(g => (long?)g["activityId"]).ToList()));
            api.On("my/v2/colAct.do", r => Activities(r, Collected(r, ActivityCollect)));

            // Organisations (OrgModel), paged by page/rows.
            api.On("my/joinOrg.do", r => Paged(r, Joined(r, OrgJoin).Select(id => Org(r.Store, id))));
            api.On("my/colOrg.do", r => Paged(r, Collected(r, OrgCollect).Select(id => Org(r.Store, id))));

            // Courses (KechenModel): type 0 courses, 1 discount courses.
            api.On("my/v2/joinCB.do", r => Paged(r, Joined(r, r.Int("type") == 1 ? DiscountJoin : CourseJoin)
                .Select(id => Course(r.Store, id, null))));
            api.On("my/v2/colCB.do", r => Paged(r, Collected(r, CourseCollect).Select(id => Course(r.Store, id, r.Int("type") ?? 0))));

            // Free trial lessons (MianfeitiyanModel).
            api.On("my/joinOA.do", r => Paged(r, Joined(r, TrialJoin).Select(id => Trial(r.Store, id))));
            api.On("my/colOA.do", r => Paged(r, Collected(r, TrialCollect).Select(id => Trial(r.Store, id))));

            // The logged-in person's reviews (MyCommetModel): type 0 organisation reviews in "o", 3 activity comments in "a",
            // paged by page/rows; next = the next page, 0 = no more.
            api.On("comment/my.do", r =>
            {
                long me = (long)r.NeedUser()["id"];
                int type = r.Int("type") ?? 0;
                var all = type == 3
                    ? r.Store.Table("activityComments").Where(c => (long?)c["personId"] == me).Select(c => ActivityComment(r.Store, c))
                    : r.Store.Table("comments").Where(c => (long?)c["personId"] == me).Select(c => OrgComment(r.Store, c));
                var list = all.OrderByDescending(c => (long)c["ctime"]).ToList();
                int page = Math.Max(1, r.Int("page") ?? 1);
                int rows = Math.Max(1, r.Int("rows") ?? 20);
                var group = new { list = list.Skip((page - 1) * rows).Take(rows).ToList(), next = page * rows < list.Count ? page + 1 : 0 };
                return type == 3 ? (object)new { result = 1, a = group } : new { result = 1, o = group };
            });

            // Deletes one of the logged-in person's reviews (cid: an organisation review, else an activity comment).
            api.On("comment/delete.do", r =>
            {
                long me = (long)r.NeedUser()["id"];
                long cid = r.Long("cid") ?? throw new ApiError("缺少参数 cid");
                foreach (string table in new[] { "comments", "activityComments" })
                {
                    var row = r.Store.Table(table).FirstOrDefault(c => (long)c["id"] == cid && (long?)c["personId"] == me);
                    if (row != null)
                    {
                        r.Store.Table(table).Remove(row);
                        return new { result = 1 };
                    }
                }
                throw new ApiError("评论不存在");
            });
        }

        /// <summary>The person the list is of: personId, else the logged-in person (none: NEED_AUTH).</summary>
        static long PersonOf(Req r)
        {
            return r.Long("personId") ?? (long?)r.User?["id"] ?? throw ApiError.NeedAuth();
        }

        /// <summary>Ids the person collected with this collect type, newest first.</summary>
        static IEnumerable<long?> Collected(Req r, int type)
        {
            long person = PersonOf(r);
            return r.Store.Table("collects").Where(c => (long?)c["personId"] == person && (int?)c["type"] == type)
                .OrderByDescending(c => (long)c["id"]).Select(c => (long?)c["relationId"]).ToList();
        }

        /// <summary>Ids the person registered for with this registration type, newest first.</summary>
        static IEnumerable<long?> Joined(Req r, int type)
        {
            long person = PersonOf(r);
            return r.Store.Table("orgRegistrations").Where(g => (long?)g["personId"] == person && (int?)g["type"] == type)
                .OrderByDescending(g => (long)g["id"]).Select(g => (long?)g["relationId"]).ToList();
        }

        static object Paged(Req r, IEnumerable<JObject> rows)
        {
            var all = rows.Where(x => x != null).ToList();
            return new { result = 1, total = all.Count, rows = Activity.Page(r, all) };
        }

        static object Activities(Req r, IEnumerable<long?> ids)
        {
            int? type = r.Int("type");
            var rows = ids.Distinct().Select(id => id == null ? null : r.Store.FindById("activities", id.Value))
                .Where(a => a != null && (type == null || type == 0 || (int?)a["typeId"] == type))
                .Select(a => ActivityRow(r.Store, a)).ToList();
            return new { result = 1, total = rows.Count, rows };
        }

        /// <summary>An activity as ActiviyUIList reads it (SearchRequestModel.SearchOneData).</summary>
        static JObject ActivityRow(Store store, JObject a)
        {
            long regEnd = (long?)a["regEnd"] ?? 0;
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return new JObject
            {
                ["id"] = a["id"], ["name"] = a["title"], ["img"] = a["img"], ["address"] = a["address"], ["amount"] = Activity.Amount(a),
                ["current"] = Activity.PhaseOf(a), ["phase"] = a["phase"], ["rest"] = Math.Max(0, (int)Math.Ceiling((regEnd - now) / 86400000.0)),
                ["newsCount"] = store.Table("activityNews").Count(n => (long?)n["activityId"] == (long)a["id"]),
                ["videoCount"] = a["videoCount"] ?? 0, ["start_time"] = a["start_time"], ["end_time"] = a["end_time"],
                ["star"] = a["star"], ["click"] = a["click"] ?? 0,
            };
        }

        /// <summary>An organisation as OrgModel.Org.</summary>
        static JObject Org(Store store, long? id)
        {
            var o = id == null ? null : store.FindById("organizations", id.Value);
            return o == null ? null : new JObject
            {
                ["id"] = o["id"], ["name"] = o["name"], ["img"] = o["img"], ["addr"] = o["addr"], ["labelVip"] = o["labelVip"],
                ["longitude"] = o["longitude"] ?? 0, ["latitude"] = o["latitude"] ?? 0, ["click"] = o["click"] ?? 0,
                ["countPre"] = o["countPre"], ["countStar"] = o["countStar"],
            };
        }

        /// <summary>A course as KechenModel.Kechen; with courseType only a course of that type (0 course, 1 discount course).</summary>
        static JObject Course(Store store, long? id, int? courseType)
        {
            var c = id == null ? null : store.FindById("courses", id.Value);
            if (c == null || (courseType != null && ((int?)c["type"] ?? 0) != courseType))
            {
                return null;
            }
            var org = store.FindById("organizations", (long?)c["organizationId"] ?? 0) ?? new JObject();
            return new JObject
            {
                ["id"] = c["id"], ["name"] = c["name"], ["img"] = c["img"], ["oldAmount"] = c["oldAmount"], ["addr"] = c["addr"] ?? org["addr"],
                ["labelPre"] = c["labelPre"], ["longitude"] = org["longitude"] ?? 0, ["latitude"] = org["latitude"] ?? 0,
                ["priceInt"] = c["priceInt"], ["click"] = c["click"] ?? 0, ["orgName"] = org["name"], ["labelVip"] = c["labelVip"],
                ["amount"] = c["amount"], ["discountType"] = c["discountType"], ["discount"] = c["discount"],
            };
        }

        /// <summary>A free trial lesson as MianfeitiyanModel.Mianfeitiyan.</summary>
        static JObject Trial(Store store, long? id)
        {
            var a = id == null ? null : store.FindById("auditions", id.Value);
            if (a == null)
            {
                return null;
            }
            var org = store.FindById("organizations", (long?)a["organizationId"] ?? 0) ?? new JObject();
            return new JObject
            {
                ["id"] = a["id"], ["title"] = a["title"], ["img"] = a["img"], ["labelStar"] = a["labelStar"],
                ["startTime"] = a["startTime"] ?? 0, ["endTime"] = a["endTime"] ?? 0, ["click"] = a["click"] ?? 0,
                ["longitude"] = org["longitude"] ?? 0, ["latitude"] = (long)Math.Round((double?)org["latitude"] ?? 0),
                ["orgName"] = org["name"] ?? a["organizationName"], ["labelVip"] = a["labelVip"],
            };
        }

        /// <summary>An organisation review as OrgCommet_my (name and img: the organisation reviewed).</summary>
        static JObject OrgComment(Store store, JObject c)
        {
            var org = store.FindById("organizations", (long?)c["organizationId"] ?? 0) ?? new JObject();
            return new JObject
            {
                ["id"] = c["id"], ["title"] = org["name"], ["content"] = c["content"], ["ctime"] = (long?)c["commentTime"] ?? 0,
                ["orgEnv"] = c["orgEnv"] ?? 0, ["service"] = c["service"] ?? 0, ["quality"] = c["quality"] ?? 0, ["cost"] = c["cost"] ?? 0,
                ["pid"] = c["personId"], ["rid"] = c["organizationId"], ["status"] = c["status"] ?? 0, ["img"] = org["img"], ["name"] = org["name"],
            };
        }

        /// <summary>An activity comment as OrgCommet_my (no scores; name and img: the activity).</summary>
        static JObject ActivityComment(Store store, JObject c)
        {
            var a = store.FindById("activities", (long?)c["activityId"] ?? 0) ?? new JObject();
            return new JObject
            {
                ["id"] = c["id"], ["title"] = a["title"], ["content"] = c["content"], ["ctime"] = (long?)c["time"] ?? 0,
                ["orgEnv"] = 0, ["service"] = 0, ["quality"] = 0, ["cost"] = 0, ["pid"] = c["personId"], ["rid"] = c["activityId"],
                ["status"] = c["status"] ?? 0, ["img"] = a["img"], ["name"] = a["title"],
            };
        }
    }
}
