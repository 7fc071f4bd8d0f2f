// Stand-in for the backend's activity sign-up and works upload actions: venues, sign-up, older join, its order
// view, works upload (plain HTTP multipart) and the user's uploaded works.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Tables: "places" (interview venues, OrgPlace rows {id, activityId, NAME, img, longitude, latitude, labelVip, addr});
    /// "players" (sign-ups, who are the activity's entrants: {id, activityId, personId, name, sex, birth, contact, img,
    /// speciality, regPlace, ..., phase (round reached), regDate, state: 1 signed up with payment due, 2 signed up});
    /// "works" ({id, activityId, playerId (null until the sign-up that names it), personId, type, title, content (the
    /// file's path, or the text), contents (the picture's path for thumbnails), img, click, uploadTime, name}).
    /// Uploaded files are kept with the pictures ("works/{id}.ext") and served over plain HTTP.
    /// </summary>
    public static class ActivitySignUp
    {
        static readonly string[] RegFields = { "height", "city", "speciality", "idNum", "qq", "email", "introduction", "teaName", "teaContact", "teaWork", "fax", "postcode" };

        public static void Map(Api api)
        {
            // The interview venues of an activity.
            api.On("joinActivity/regPlace.do", r =>
            {
                long id = (long)Activity.Need(r, r.Long("aid"))["id"];
                return new { result = 1, rows = r.Store.Table("places").Where(p => (long?)p["activityId"] == id).ToList() };
            });

            api.On("activity/reg.do", r =>
            {
                var a = Activity.Need(r, r.Long("activityId"));
                var player = SignUp(r, a, r["birth"]);
                foreach (string field in RegFields)
                {
                    player[field] = r[field];
                }
                player["custom"] = r["costom"];
                if ((bool?)a["needWork"] == true)
                {
                    var ids = (r["workId"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => long.TryParse(s, out long v) ? v : -1).ToList();
                    var works = r.Store.Table("works").Where(w => ids.Contains((long)w["id"]) && (long?)w["activityId"] == (long)a["id"]
                        && (long?)w["personId"] == (long)player["personId"] && w["playerId"]?.Type != JTokenType.Integer).ToList();
                    if (works.Count == 0 || works.Count != ids.Count)
                    {
                        throw new ApiError("请先上传作品");
                    }
                    if (works.Count > ((int?)a["workNum"] ?? 0))
                    {
                        throw new ApiError("上传作品数超过上限");
                    }
                    Insert(r, player);
                    works.ForEach(w => w["playerId"] = player["id"]);
                }
                else
                {
                    Insert(r, player);
                }
                return new { result = 1, message = "报名成功" };
            });

            // The older sign-up (ApplyActivity): joinState 1 with the order's sn when payment is due, 2 when done.
            api.On("joinActivity/join.do", r =>
            {
                var a = Activity.Need(r, r.Long("rid"));
                var player = SignUp(r, a, r["birth"]);
                player["yiAge"] = r["yiAge"];
                Insert(r, player);
                if (Activity.Amount(a) <= 0)
                {
                    return new { result = 1, joinState = 2, sn = (string)null };
                }
                var order = Orders.Make(r.Store, (long)player["personId"], Orders.Activity, (long)a["id"], (string)a["title"], Activity.Amount(a), (string)a["img"]);
                return new { result = 1, joinState = 1, sn = (string)order["sn"] };
            });

            // The user's sign-up for an activity (rid) as the older order view shows it.
            api.On("payLog/info.do", r =>
            {
                r.NeedUser();
                var a = Activity.Need(r, r.Long("rid"));
                var p = Activity.SignUpOf(r, (long)a["id"]) ?? throw new ApiError("没有报名记录");
                var place = p["regPlace"]?.Type == JTokenType.Integer ? r.Store.FindById("places", (long)p["regPlace"]) : null;
                return new
                {
                    result = 1, amount = Activity.Amount(a), regName = place?["NAME"], birth = (long?)p["birth"] ?? 0, sex = (int?)p["sex"] ?? 0,
                    speciality = p["speciality"], name = p["name"], yiAge = p["yiAge"], contact = p["contact"], aname = a["title"],
                };
            });

            // Plain HTTP multipart from FileUploadController ("myfile" and "title") or UploadWork's text ("title",
            // "content"); type and activityId in the query. Replies UploadWorkModel {result 1, path, pathS, id}.
            api.OnRaw("activity/uploadWork.do", r =>
            {
                var user = r.NeedUser();
                var a = Activity.Need(r, r.Long("activityId"));
                int type = r.Int("type") ?? -1;
                if ((bool?)a["needWork"] != true || type != ((int?)a["workType"] ?? 0))
                {
                    throw new ApiError("作品类型不符");
                }
                var signUp = Activity.SignUpOf(r, (long)a["id"]);
                if (signUp != null && r.Store.Table("works").Count(w => (long?)w["playerId"] == (long)signUp["id"]) >= ((int?)a["workNum"] ?? 0))
                {
                    throw new ApiError("上传作品数达到上限");
                }
                var work = new JObject
                {
                    ["activityId"] = a["id"], ["playerId"] = signUp?["id"], ["personId"] = user["id"], ["type"] = type,
                    ["title"] = r["title"] ?? "", ["content"] = null, ["contents"] = null,
                    ["img"] = type == 3 ? signUp?["img"] ?? user["img"] : null, ["click"] = 0,
                    ["uploadTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["name"] = signUp?["name"] ?? user["name"],
                };
                if (type == 3)
                {
                    work["content"] = r["content"] ?? throw new ApiError("请输入内容");
                    r.Store.Insert("works", work);
                    return new { result = 1, path = (string)null, pathS = (string)null, id = (long)work["id"] };
                }
                var file = r.Files?.GetFile("myfile");
                if (file == null || file.Length == 0)
                {
                    throw new ApiError("没有上传文件");
                }
                r.Store.Insert("works", work);
                string path = "works/" + work["id"] + Path.GetExtension(file.FileName).ToLowerInvariant();
                using (var mem = new MemoryStream())
                {
                    file.CopyTo(mem);
                    r.Store.Pictures[path] = mem.ToArray();
                }
                work["content"] = path;
                work["contents"] = type == 0 ? path : null;
                r.Log("work " + work["id"] + " stored: " + path + " (" + file.Length + " bytes)");
                return new { result = 1, path, pathS = (string)work["contents"], id = (long)work["id"] };
            });

            // The works the user uploaded for his sign-up, newest first.
            api.On("activity/player/work/upload/list.do", r =>
            {
                var a = Activity.Need(r, r.Long("activityId"));
                var signUp = Activity.SignUpOf(r, (long)a["id"]) ?? throw new ApiError("没有报名记录");
                var all = r.Store.Table("works").Where(w => (long?)w["playerId"] == (long)signUp["id"])
                    .OrderByDescending(w => (long?)w["uploadTime"] ?? 0).ThenByDescending(w => (long)w["id"]).ToList();
                return new { result = 1, total = all.Count, type = a["workType"], rows = Activity.Page(r, all).Select(WorkRow).ToList() };
            });
        }

        /// <summary>A work as the client's Zuopin reads it (pid: the entrant's id).</summary>
        public static JObject WorkRow(JObject w)
        {
            return new JObject
            {
                ["id"] = w["id"], ["pid"] = w["playerId"], ["type"] = w["type"], ["title"] = w["title"], ["click"] = w["click"] ?? 0,
                ["content"] = w["content"], ["contents"] = w["contents"], ["img"] = w["img"], ["name"] = w["name"],
            };
        }

        /// <summary>A new sign-up of the logged-in user, checked: sign-up open, not yet signed up, a place left, name,
        /// contact, birth and (when the activity asks for one) an interview venue of its own.</summary>
        static JObject SignUp(Req r, JObject a, string birth)
        {
            var user = r.NeedUser();
            long id = (long)a["id"];
            if ((int?)a["phase"] != 0)
            {
                throw new ApiError("报名已结束");
            }
            if (Activity.SignUpOf(r, id) != null)
            {
                throw new ApiError("您已报名该活动");
            }
            int? plimit = (int?)a["plimit"];
            if (plimit != null && r.Store.Table("players").Count(p => (long?)p["activityId"] == id) >= plimit)
            {
                throw new ApiError("报名人数已满");
            }
            string name = r.Need("name"), contact = r.Need("contact");
            if (!long.TryParse(birth, out long born))
            {
                throw new ApiError("请选择生日");
            }
            long? place = r.Long("regPlace");
            if ((int?)a["exportOrg"] == 0 && (place == null || r.Store.Table("places").All(p => (long)p["id"] != place || (long?)p["activityId"] != id)))
            {
                throw new ApiError("请选择面试地点");
            }
            return new JObject
            {
                ["activityId"] = id, ["personId"] = user["id"], ["name"] = name, ["sex"] = r.Int("sex") ?? 0, ["birth"] = born,
                ["contact"] = contact, ["img"] = user["img"], ["speciality"] = r["speciality"], ["regPlace"] = place, ["phase"] = 1,
                ["regDate"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["state"] = Activity.Amount(a) > 0 ? 1 : 2,
            };
        }

        static void Insert(Req r, JObject player)
        {
            r.Store.Insert("players", player);
            r.Log("sign-up " + player["id"] + ": person " + player["personId"] + " for activity " + player["activityId"]);
        }
    }
}
