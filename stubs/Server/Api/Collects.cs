// Stand-in for the backend's collect (favourite) actions: collects/collects.do, collectsadd.do, collectsdelete.do, for any collect type.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Table "collects": rows shaped as the client's Collect {id, personId, relationId, type}; type is the code the page
    /// sends (organisation 0, trial lesson 3, course 4, activities their own). Always the logged-in user's rows.
    /// Replies CollectHttpGetModel {result, rows}.
    /// </summary>
    public static class Collects
    {
        public static void Map(Api api)
        {
            // The user's collect of relationId/type: one row, or none.
            api.On("collects/collects.do", r =>
            {
                var user = r.NeedUser();
                var row = Find(r.Store, (long)user["id"], Need(r, "relationId"), Need(r, "type"));
                return new { result = 1, rows = row == null ? new JObject[0] : new[] { row } };
            });

            api.On("collects/collectsadd.do", r =>
            {
                var user = r.NeedUser();
                long relationId = Need(r, "relationId");
                long type = Need(r, "type");
                var row = Find(r.Store, (long)user["id"], relationId, type)
                    ?? r.Store.Insert("collects", new JObject { ["personId"] = user["id"], ["relationId"] = relationId, ["type"] = type });
                return new { result = 1, rows = new[] { row } };
            });

            // ids: one id or several separated by commas; only the user's own rows go.
            api.On("collects/collectsdelete.do", r =>
            {
                var user = r.NeedUser();
                var ids = r.Need("ids").Split(',').Select(s => long.TryParse(s.Trim(), out long v) ? v : -1).ToList();
                int removed = r.Store.Table("collects").RemoveAll(c => ids.Contains((long)c["id"]) && (long?)c["personId"] == (long)user["id"]);
                if (removed == 0)
                {
                    throw new ApiError("收藏不存在");
                }
                return new { result = 1, rows = new JObject[0] };
            });
        }

        static long Need(Req r, string field)
        {
            return r.Long(field) ?? throw new ApiError("缺少参数 " + field);
        }

        static JObject Find(Store store, long personId, long relationId, long type)
        {
            return store.Table("collects").FirstOrDefault(c => (long?)c["personId"] == personId && (long?)c["relationId"] == relationId
                && (long?)c["type"] == type);
        }

        /// <summary>colState of detail replies: 1 when the logged-in user collected relationId/type, else 0.</summary>
        public static int State(Req r, long relationId, long type)
        {
            var user = r.User;
            return user != null && Find(r.Store, (long)user["id"], relationId, type) != null ? 1 : 0;
        }
    }
}
