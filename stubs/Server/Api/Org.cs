// Stand-in for the backend's organisation actions: detail, courses, trial lessons, students, reviews, booking, enquiry, join and enrol.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Tables: "organizations" (Organization rows: id, name, city, addr, contact, latitude, longitude, img, click, ...),
    /// "courses" (CourseBrief rows; type 0 course, 1 discount course with amount/oldAmount/discountType/discount;
    /// endTime = enrolment deadline), "auditions" (trial lessons, ActivityList rows; teacherIds "1,2"), "teachers"
    /// (Teacher rows), "orgPhotos" (Photo rows; group_id 0 school, 1 teachers, 2 activities), "comments" (reviews:
    /// organizationId, personId, content, orgEnv, service, quality, cost 0-5, commentTime, status 1 = refused),
    /// "reservations" (booked consultations), "orgFeedbacks" (enquiries), "orgRegistrations" (Registration rows:
    /// personId, type 0 join an organisation / 2 course / 3 discount course, relationId, state 1 = enrolled and not
    /// paid yet, 2 = nothing left to pay, or its order ("orders", Orders.cs) paid).
    /// Collect type codes the pages send: 0 organisation, 3 trial lesson, 4 course.
    /// </summary>
    public static class Org
    {
        public static void Map(Api api)
        {
            api.On("organization/listInfo.do", r =>
            {
                var org = Need(r, "organizations", "orgId", "机构不存在");
                long id = (long)org["id"];
                var reply = (JObject)org.DeepClone();
                reply["contact"] = (string)org["contact"] ?? "";
                reply["gradeAve"] = GradeAve(r.Store, id, (float?)org["gradeAve"] ?? 0f);
                var photos = r.Store.Table("orgPhotos").Where(p => (long?)p["organization_id"] == id).ToList();
                var courses = r.Store.Table("courses").Where(c => (long?)c["organizationId"] == id).ToList();
                return new
                {
                    result = 1,
                    org = reply,
                    schoolPhotoList = photos.Where(p => ((int?)p["group_id"] ?? 0) == 0),
                    TeacherPhotoList = photos.Where(p => (int?)p["group_id"] == 1),
                    ActivityPhotoList = photos.Where(p => (int?)p["group_id"] == 2),
                    courseBriefList = courses.Where(c => ((int?)c["type"] ?? 0) == 0),
                    ActivityList = r.Store.Table("auditions").Where(a => (long?)a["organizationId"] == id),
                    disCourseBriefList = courses.Where(c => (int?)c["type"] == 1).Select(c => Kechen(c, org)),
                    colState = Collects.State(r, id, 0),
                    status = Reviewed(r, id) ? "0" : "1",
                };
            });

            api.On("courseBrief/listInfo.do", r =>
            {
                var course = Need(r, "courses", "courseId", "课程不存在");
                var org = r.Store.FindById("organizations", (long?)course["organizationId"] ?? 0);
                var cb = (JObject)course.DeepClone();
                cb["organizationName"] = org?["name"];
                cb["contact"] = (string)course["contact"] ?? (string)org?["contact"] ?? "";
                int colState = Collects.State(r, (long)course["id"], 4);
                cb["colState"] = colState;
                return new { result = 1, cb, colState };
            });

            api.On("courseStudent/liststudent.do", r =>
            {
                var course = Need(r, "courses", "courseId", "课程不存在");
                var rows = CourseRegistrations(r.Store, (long)course["id"]).Select(g =>
                {
                    var person = r.Store.FindById("persons", (long)g["personId"]);
                    return new JObject
                    {
                        ["id"] = g["id"], ["person_id"] = g["personId"], ["name"] = g["name"] ?? person?["name"], ["sex"] = g["sex"],
                        ["speciality"] = person?["speciality"], ["yiAge"] = g["yiAge"], ["img"] = person?["img"],
                        ["rank"] = null, ["duration"] = null,
                    };
                }).ToList();
                return new { result = 1, rows };
            });

            api.On("courseBrief/role.do", r =>
            {
                var user = r.NeedUser();
                var course = Need(r, "courses", "courseId", "课程不存在");
                var reg = CourseRegistrations(r.Store, (long)course["id"]).FirstOrDefault(g => (long)g["personId"] == (long)user["id"]);
                return new { result = 1, reg = reg == null ? 0 : 1, regState = reg == null ? null : RegState(r.Store, reg), end = (long?)course["endTime"] };
            });

            // The order of an enrolled discount course (Orders.Make: an unpaid one is reused).
            api.On("courseBrief/pay.do", r =>
            {
                var user = r.NeedUser();
                var course = Need(r, "courses", "courseId", "课程不存在");
                var reg = CourseRegistrations(r.Store, (long)course["id"]).FirstOrDefault(g => (long)g["personId"] == (long)user["id"]);
                if (reg == null)
                {
                    throw new ApiError("请先报名");
                }
                if (RegState(r.Store, reg) != 1)
                {
                    throw new ApiError("该课程无需支付");
                }
                var org = r.Store.FindById("organizations", (long?)course["organizationId"] ?? 0);
                var order = Orders.Make(r.Store, (long)user["id"], Orders.Course, (long)course["id"], (string)course["name"],
                    (double)course["amount"], (string)course["img"], (string)org?["name"]);
                return Orders.SnReply(r.Store, order);
            });

            api.On("auditionCource/listInfo.do", r =>
            {
                var ac = Need(r, "auditions", "acId", "试听课不存在");
                var org = r.Store.FindById("organizations", (long?)ac["organizationId"] ?? 0);
                var teacherIds = ((string)ac["teacherIds"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
                var teachers = r.Store.Table("teachers").Where(t => teacherIds.Contains((string)t["id"])).ToList();
                return new { result = 1, ac, orgName = org?["name"], colState = Collects.State(r, (long)ac["id"], 3), list_tea = teachers };
            });

            // Reviews of an organisation: g all, n good (mean score 4 or more), w middling and bad; newest first,
            // each group paged by page/rows. state "0": the logged-in user has reviewed it already, else "1".
            api.On("comment/org.do", r =>
            {
                var org = Need(r, "organizations", "oid", "机构不存在");
                long id = (long)org["id"];
                int page = Math.Max(1, r.Int("page") ?? 1);
                int rows = Math.Max(1, r.Int("rows") ?? 10);
                var all = r.Store.Table("comments").Where(c => (long?)c["organizationId"] == id)
                    .OrderByDescending(c => (long?)c["commentTime"] ?? 0).ThenByDescending(c => (long)c["id"]).ToList();
                Func<IEnumerable<JObject>, object> group = list =>
                {
                    var l = list.ToList();
                    var part = l.Skip((page - 1) * rows).Take(rows).Select(c => Review(r.Store, c)).ToList();
                    return new { total = l.Count, rows = part, next = page * rows < l.Count ? page + 1 : (int?)null };
                };
                return new
                {
                    result = 1,
                    state = Reviewed(r, id) ? "0" : "1",
                    g = group(all),
                    n = group(all.Where(c => Mean(c) >= 4)),
                    w = group(all.Where(c => Mean(c) < 4)),
                };
            });

            // One review per user and organisation.
            api.On("comment/addOrg.do", r =>
            {
                var user = r.NeedUser();
                var org = Need(r, "organizations", "oid", "机构不存在");
                string content = r.Need("cot").Trim();
                if (Reviewed(r, (long)org["id"]))
                {
                    throw new ApiError("您已评论");
                }
                var scores = new[] { "o", "s", "q", "c" }.Select(k => r.Int(k) ?? 0).ToArray();
                if (scores.Any(s => s < 0 || s > 5))
                {
                    throw new ApiError("评分错误");
                }
                r.Store.Insert("comments", new JObject
                {
                    ["organizationId"] = org["id"], ["personId"] = user["id"], ["content"] = content,
                    ["orgEnv"] = scores[0], ["service"] = scores[1], ["quality"] = scores[2], ["cost"] = scores[3],
                    ["commentTime"] = Now(), ["status"] = 0,
                });
                return new { result = 1, message = "评论成功" };
            });

            api.On("reservation/add.do", r =>
            {
                var org = Need(r, "organizations", "organizationId", "机构不存在");
                var row = r.Store.Insert("reservations", new JObject
                {
                    ["organizationId"] = org["id"], ["personId"] = r.User?["id"], ["name"] = r.Need("name"),
                    ["phone"] = r.Need("phone"), ["time"] = Now(),
                });
                return new { result = 1, reservationAdvisory = row };
            });

            api.On("feedbackOrg/feedbackOrgAdd.do", r =>
            {
                var user = r.NeedUser();
                var org = Need(r, "organizations", "organizationId", "机构不存在");
                var row = r.Store.Insert("orgFeedbacks", new JObject
                {
                    ["person_id"] = user["id"], ["organization_id"] = org["id"], ["content"] = r.Need("Content"),
                    ["contact"] = user["contact"], ["time"] = Now(), ["read_state"] = 0,
                });
                return new { result = 1, rows = new[] { row } };
            });

            // Join an organisation (type 0).
            api.On("registration/reg.do", r =>
            {
                var user = r.NeedUser();
                var org = Need(r, "organizations", "relationId", "机构不存在");
                int type = r.Int("type") ?? 0;
                if (r.Store.Table("orgRegistrations").Any(g => (long)g["personId"] == (long)user["id"] && (int?)g["type"] == type
                    && (long?)g["relationId"] == (long)org["id"]))
                {
                    throw new ApiError("您已报名");
                }
                r.Store.Insert("orgRegistrations", Registration(r, user, type, (long)org["id"], 2));
                return new { result = 1, message = "报名成功" };
            });

            // Enrol in a course: a discount course with an amount waits for its payment (state 1).
            api.On("courseBrief/reg.do", r =>
            {
                var user = r.NeedUser();
                var course = Need(r, "courses", "courseId", "课程不存在");
                long? end = (long?)course["endTime"];
                if (end != null && end < Now())
                {
                    throw new ApiError("报名已截止");
                }
                if (CourseRegistrations(r.Store, (long)course["id"]).Any(g => (long)g["personId"] == (long)user["id"]))
                {
                    throw new ApiError("您已报名");
                }
                bool discount = (int?)course["type"] == 1;
                int state = discount && ((float?)course["amount"] ?? 0f) > 0f ? 1 : 2;
                r.Store.Insert("orgRegistrations", Registration(r, user, discount ? 3 : 2, (long)course["id"], state));
                return new { result = 1, message = "报名成功" };
            });
        }

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>The row of table whose id the field names; a missing or unknown id fails with msg.</summary>
        static JObject Need(Req r, string table, string field, string msg)
        {
            long id = r.Long(field) ?? throw new ApiError("缺少参数 " + field);
            return r.Store.FindById(table, id) ?? throw new ApiError(msg);
        }

        static IEnumerable<JObject> CourseRegistrations(Store store, long courseId)
        {
            return store.Table("orgRegistrations").Where(g => (int?)g["type"] >= 2 && (long?)g["relationId"] == courseId);
        }

        static JObject Registration(Req r, JObject user, int type, long relationId, int state)
        {
            return new JObject
            {
                ["personId"] = user["id"], ["type"] = type, ["relationId"] = relationId, ["name"] = r.Need("name"),
                ["sex"] = r.Int("sex"), ["contact"] = r.Need("contact"), ["birth"] = r.Long("birth"),
                ["speciality"] = r["speciality"], ["yiAge"] = r["yiAge"], ["time"] = r.Long("time"), ["regTime"] = Now(),
                ["state"] = state,
            };
        }

        /// <summary>1 enrolled and not paid yet, 2 nothing left to pay (or its order paid: "orders" state 2 paid, 6 done).</summary>
        static int? RegState(Store store, JObject reg)
        {
            if ((int?)reg["state"] == 1 && store.Table("orders").Any(o => (long?)o["personId"] == (long?)reg["personId"]
                && (int?)o["gt"] == Orders.Course && (long?)o["rid"] == (long?)reg["relationId"] && ((int?)o["state"] == Orders.Paid || (int?)o["state"] == Orders.Done)))
            {
                reg["state"] = 2;
            }
            return (int?)reg["state"];
        }

        static bool Reviewed(Req r, long orgId)
        {
            var user = r.User;
            return user != null && r.Store.Table("comments").Any(c => (long?)c["organizationId"] == orgId && (long?)c["personId"] == (long)user["id"]);
        }

        static double Mean(JObject c)
        {
            return (((int?)c["orgEnv"] ?? 0) + ((int?)c["service"] ?? 0) + ((int?)c["quality"] ?? 0) + ((int?)c["cost"] ?? 0)) / 4.0;
        }

        /// <summary>The grade on the page's 0-10 scale: twice the mean review score, or the seeded grade without reviews.</summary>
        static float GradeAve(Store store, long orgId, float seeded)
        {
            var reviews = store.Table("comments").Where(c => (long?)c["organizationId"] == orgId && ((int?)c["status"] ?? 0) != 1).ToList();
            return reviews.Count == 0 ? seeded : (float)Math.Round(reviews.Average(Mean) * 2, 1);
        }

        static JObject Review(Store store, JObject c)
        {
            var person = store.FindById("persons", (long?)c["personId"] ?? 0);
            var row = (JObject)c.DeepClone();
            row["name"] = person?["name"];
            row["img"] = person?["img"];
            return row;
        }

        /// <summary>A discount course as the organisation page's list reads it (KechenModel.Kechen).</summary>
        static JObject Kechen(JObject c, JObject org)
        {
            return new JObject
            {
                ["id"] = c["id"], ["name"] = c["name"], ["img"] = c["img"], ["oldAmount"] = c["oldAmount"], ["addr"] = c["addr"] ?? org["addr"],
                ["labelPre"] = c["labelPre"], ["longitude"] = org["longitude"] ?? 0, ["latitude"] = org["latitude"] ?? 0,
                ["priceInt"] = c["priceInt"], ["click"] = c["click"] ?? 0, ["orgName"] = org["name"], ["labelVip"] = c["labelVip"],
                ["amount"] = c["amount"], ["discountType"] = c["discountType"], ["discount"] = c["discount"],
            };
        }
    }
}
