// Stand-in for the backend's activity actions: activity search source, list, detail, similar, role, news, sponsor.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Tables: "activities" rows {id, title, typeId (activity type), city, cityName, img, imgs, amount, phase (0 报名中,
    /// 1 进行中, 2 已结束), star (0 = 精华), start_time, end_time, regEnd, timeList [{name, start, end}], minAge, maxAge,
    /// click, share, videoCount, address, latitude, longitude, actContact, detailUrl, regField, regFieldCustom,
    /// exportOrg (0 = interview venue needed), type (5 = 公开课), sponsorId, plimit (places, null = no limit),
    /// needWork, workType (0 picture, 1 video, 2 audio, 3 text), workNum, voteOpen};
    /// "activityNews" {id, activityId, title, createTime, detail, img, detailUrl}; "sponsors" {id, name, contact, addr,
    /// brief}. Sign-ups are rows of "players" (see ActivitySignUp), collects are rows of "collects" with type 1.
    /// </summary>
    public static class Activity
    {
        /// <summary>The collect type of an activity (CollectionTopBar).</summary>
        public const int CollectType = 1;

        static readonly string[] PhaseText = { "报名中", "进行中", "已结束" };

        public static void Map(Api api)
        {
            // search/q.do with t=pact: the activities of one type in the city.
            Search.Sources["pact"] = (r, city) =>
            {
                int? type = r.Int("type");
                return r.Store.Table("activities").Where(a => (long?)a["city"] == city && (type == null || (int?)a["typeId"] == type))
                    .Select(a => SearchRow(r, a));
            };

            // Platform activities of one kind (ActivityListModel), paged.
            api.On("activity/listApp.do", r =>
            {
                int? type = r.Int("type");
                var all = r.Store.Table("activities").Where(a => type == null || (int?)a["typeId"] == type).ToList();
                return new
                {
                    result = 1, total = all.Count,
                    rows = Page(r, all).Select(a => new JObject
                    {
                        ["id"] = a["id"], ["title"] = a["title"], ["createTime"] = a["start_time"], ["type"] = (string)a["typeId"],
                        ["img"] = a["img"], ["imgs"] = a["imgs"], ["timeReg"] = a["regEnd"], ["timeRace"] = a["start_time"],
                        ["timeResult"] = a["end_time"], ["phase"] = a["phase"], ["labelStar"] = a["star"], ["exportOrg"] = a["exportOrg"],
                        ["isExportOrg"] = a["exportOrg"], ["isFree"] = Amount(a) > 0 ? 1 : 0, ["amount"] = Amount(a), ["state"] = a["phase"],
                    }).ToList(),
                };
            });

            api.On("activity/v2/listInfo.do", r =>
            {
                var a = Need(r, r.Long("activityId"));
                a["click"] = ((int?)a["click"] ?? 0) + 1;
                var user = r.User;
                var sponsor = a["sponsorId"] == null ? null : r.Store.FindById("sponsors", (long)a["sponsorId"]);
                long id = (long)a["id"];
                return new JObject
                {
                    ["result"] = 1, ["title"] = a["title"], ["actName"] = sponsor?["name"], ["actContact"] = a["actContact"] ?? sponsor?["contact"],
                    ["actId"] = a["sponsorId"], ["city"] = a["city"], ["cityName"] = a["cityName"], ["amount"] = Amount(a),
                    ["phase"] = PhaseOf(a), ["minAge"] = a["minAge"], ["maxAge"] = a["maxAge"], ["share"] = a["share"] ?? 0,
                    ["collect"] = r.Store.Table("collects").Count(c => IsCollectOf(c, id)), ["plimit"] = a["plimit"], ["click"] = a["click"],
                    ["img"] = a["img"], ["imgs"] = a["imgs"], ["timeList"] = a["timeList"], ["detailUrl"] = a["detailUrl"],
                    ["colState"] = user != null && r.Store.Table("collects").Any(c => IsCollectOf(c, id) && (long?)c["personId"] == (long)user["id"]) ? 1 : 0,
                    ["regField"] = a["regField"], ["regFieldCustom"] = a["regFieldCustom"],
                    ["news"] = r.Store.Table("activityNews").Count(n => (long?)n["activityId"] == id),
                    ["end"] = (int?)a["phase"] == 2 ? 0 : 1, ["exportOrg"] = a["exportOrg"] ?? 1, ["type"] = a["type"] ?? 1,
                    ["longitude"] = a["longitude"], ["latitude"] = a["latitude"], ["address"] = a["address"],
                };
            });

            // Similar activities: the others of the same type, open ones first.
            api.On("activity/listRelation.do", r =>
            {
                var a = Need(r, r.Long("activityId"));
                var rows = r.Store.Table("activities").Where(o => (int?)o["typeId"] == (int?)a["typeId"] && (long)o["id"] != (long)a["id"])
                    .OrderBy(o => (int?)o["phase"] ?? 0).Take(5).Select(o => Similar(r, o)).ToList();
                return new { result = 1, total = rows.Count, rows };
            });

            api.On("activity/role.do", r => Role(r, Need(r, r.Long("activityId"))));

            // The news of an activity, newest first.
            api.On("activityNews/listApp.do", r =>
            {
                long id = (long)Need(r, r.Long("activityId"))["id"];
                var all = r.Store.Table("activityNews").Where(n => (long?)n["activityId"] == id)
                    .OrderByDescending(n => (long?)n["createTime"] ?? 0).ToList();
                return new { result = 1, total = all.Count, rows = Page(r, all) };
            });

            api.On("activity/act.do", r =>
            {
                var s = r.Store.FindById("sponsors", r.Long("actId") ?? 0) ?? throw new ApiError("主办方不存在");
                return new { result = 1, name = s["name"], contact = s["contact"], actId = s["id"], addr = s["addr"], brief = s["brief"] };
            });

            // The activities of a sponsor.
            api.On("activity/act/listAct.do", r =>
            {
                long sponsor = r.Long("actId") ?? 0;
                var rows = r.Store.Table("activities").Where(a => (long?)a["sponsorId"] == sponsor).Select(a => Similar(r, a)).ToList();
                return new { result = 1, total = rows.Count, rows };
            });
        }

        /// <summary>The activity with this id; an unknown one fails the request.</summary>
        public static JObject Need(Req r, long? id)
        {
            return (id == null ? null : r.Store.FindById("activities", id.Value)) ?? throw new ApiError("活动不存在");
        }

        public static float Amount(JObject a)
        {
            return (float?)a["amount"] ?? 0f;
        }

        public static string PhaseOf(JObject a)
        {
            int phase = (int?)a["phase"] ?? 0;
            return PhaseText[Math.Clamp(phase, 0, 2)];
        }

        /// <summary>The page asked for by "page" (from 1) and "rows".</summary>
        public static List<JObject> Page(Req r, List<JObject> all, int defaultRows = 50)
        {
            int page = Math.Max(1, r.Int("page") ?? 1);
            int rows = Math.Max(1, r.Int("rows") ?? defaultRows);
            return all.Skip((page - 1) * rows).Take(rows).ToList();
        }

        /// <summary>The logged-in user's sign-up for the activity (a "players" row), or null.</summary>
        public static JObject SignUpOf(Req r, long activityId)
        {
            var user = r.User;
            return user == null ? null : r.Store.Table("players")
                .FirstOrDefault(p => (long?)p["activityId"] == activityId && (long?)p["personId"] == (long)user["id"]);
        }

        /// <summary>
        /// UserAuthorityModel: the flags are 0 where the step is open or still needed: reg (sign-up open to this user),
        /// work (works still to upload), pay (payment due), vote (voting open); regState null without a login, else
        /// 0 not signed up, 1 signed up and payment pending, 2 signed up; workNum is the works still allowed;
        /// regLimit the places left (null: no limit).
        /// </summary>
        static JObject Role(Req r, JObject a)
        {
            long id = (long)a["id"];
            var user = r.User;
            var signUp = SignUpOf(r, id);
            int limit = (int?)a["workNum"] ?? 0;
            int uploaded = user == null ? 0 : r.Store.Table("works").Count(w => (long?)w["activityId"] == id && (long?)w["personId"] == (long)user["id"]
                && (signUp == null || (long?)w["playerId"] == (long)signUp["id"]));
            bool needWork = (bool?)a["needWork"] ?? false;
            int? plimit = (int?)a["plimit"];
            int? left = plimit == null ? null : Math.Max(0, plimit.Value - r.Store.Table("players").Count(p => (long?)p["activityId"] == id));
            int? state = signUp == null ? null : (int?)signUp["state"] ?? 2;
            // a sign-up with payment due is done once its order is paid
            if (state == 1 && r.Store.Table("orders").Any(o => (long?)o["personId"] == (long)user["id"] && (int?)o["gt"] == Orders.Activity
                && (long?)o["rid"] == id && ((int?)o["state"] == Orders.Paid || (int?)o["state"] == Orders.Done)))
            {
                state = 2;
            }
            return new JObject
            {
                ["result"] = 1,
                ["reg"] = signUp == null && (int?)a["phase"] == 0 ? 0 : 1,
                ["work"] = needWork && (signUp == null || uploaded < limit) ? 0 : 1,
                ["pay"] = Amount(a) > 0 && (signUp == null || state == 1) ? 0 : 1,
                ["vote"] = (bool?)a["voteOpen"] == true ? 0 : 1,
                ["regState"] = user == null ? null : state ?? 0,
                ["workType"] = a["workType"],
                ["workNum"] = signUp == null ? limit : Math.Max(0, limit - uploaded),
                ["uploaded"] = uploaded,
                ["regLimit"] = left,
            };
        }

        static bool IsCollectOf(JObject collect, long activityId)
        {
            return (int?)collect["type"] == CollectType && (long?)collect["relationId"] == activityId;
        }

        static int NewsCount(Req r, JObject a)
        {
            return r.Store.Table("activityNews").Count(n => (long?)n["activityId"] == (long)a["id"]);
        }

        static JObject SearchRow(Req r, JObject a)
        {
            long regEnd = (long?)a["regEnd"] ?? 0;
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return new JObject
            {
                ["id"] = a["id"], ["name"] = a["title"], ["img"] = a["img"], ["address"] = a["address"],
                ["price"] = Amount(a).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture), ["phase"] = a["phase"],
                ["rest"] = Math.Max(0, (int)Math.Ceiling((regEnd - now) / 86400000.0)), ["newsCount"] = NewsCount(r, a),
                ["videoCount"] = a["videoCount"] ?? 0, ["start_time"] = a["start_time"], ["end_time"] = a["end_time"],
                ["star"] = a["star"] ?? 1, ["click"] = a["click"] ?? 0, ["current"] = PhaseOf(a), ["dist"] = Search.Distance(r, a),
            };
        }

        static JObject Similar(Req r, JObject a)
        {
            return new JObject
            {
                ["id"] = a["id"], ["title"] = a["title"], ["phase"] = PhaseOf(a), ["startTime"] = a["start_time"],
                ["endTime"] = a["end_time"], ["newsCount"] = NewsCount(r, a), ["videoCount"] = a["videoCount"] ?? 0,
                ["img"] = a["img"], ["current"] = PhaseOf(a),
            };
        }
    }
}
