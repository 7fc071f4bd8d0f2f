// Stand-in for the backend's news and assessment actions: news by category, news banner, one news item,
// the assessment list (the news categories come from dataDicDetail/getDic.do in Home.cs, code INF_CATEGORY).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Tables: "information" rows as the client's Yixunzixun {id, title, publish_time, type, path, category, sort}
    /// (category = the id of a "dataDicDetails" row of code INF_CATEGORY, path relative to the web context);
    /// "informationImgs" banner rows {id, informationId, title, img, publishTime, sort}; "testQuestions"
    /// {id, title, publishTime, sort, path}.
    /// </summary>
    public static class News
    {
        public static void Map(Api api)
        {
            // One category's news, by sort then newest first, paged.
            api.On("information/informationListAPP.do", r =>
            {
                long category = r.Long("category") ?? throw new ApiError("缺少参数 category");
                var all = r.Store.Table("information").Where(i => (long?)i["category"] == category)
                    .OrderBy(i => (int?)i["sort"] ?? 0).ThenByDescending(i => (long?)i["publish_time"] ?? 0).ToList();
                return Page(r, all, 50);
            });

            // The news page's banner pictures, by sort.
            api.On("informationImg/informationImgListAPP.do", r =>
            {
                var rows = r.Store.Table("informationImgs").OrderBy(i => (int?)i["sort"] ?? 0).ToList();
                return new { result = 1, total = rows.Count, rows };
            });

            // The news item a banner picture names (rows: the item itself).
            api.On("informationImg/getInformation.do", r =>
            {
                long id = r.Long("informationId") ?? throw new ApiError("缺少参数 informationId");
                var row = r.Store.FindById("information", id) ?? throw new ApiError("资讯不存在");
                return new { result = 1, rows = row };
            });

            // The assessments, by sort then newest first, paged.
            api.On("testQuestion/query.do", r =>
            {
                var all = r.Store.Table("testQuestions").OrderBy(q => (int?)q["sort"] ?? 0).ThenByDescending(q => (long?)q["publishTime"] ?? 0).ToList();
                return Page(r, all, 20);
            });
        }

        static object Page(Req r, List<JObject> all, int defaultRows)
        {
            int page = Math.Max(1, r.Int("page") ?? 1);
            int size = Math.Max(1, r.Int("rows") ?? defaultRows);
            return new { result = 1, total = all.Count, rows = all.Skip((page - 1) * size).Take(size).ToList() };
        }
    }
}
