// Stand-in for the backend's video list: video/listVideo.do.
using System;
using System.Linq;

namespace Server
{
    /// <summary>
    /// Table "videos": rows shaped as the client's VideoInfo {id, topImg, title, img, path, detail, period, publishTime (ms)};
    /// path is the play page, relative to the web context (the client's WebPage puts its host in front).
    /// </summary>
    public static class Video
    {
        public static void Map(Api api)
        {
            // Newest first, `rows` per page; total = all videos.
            api.On("video/listVideo.do", r =>
            {
                int page = Math.Max(1, r.Int("page") ?? 1);
                int size = Math.Max(1, r.Int("rows") ?? 40);
                var all = r.Store.Table("videos").OrderByDescending(v => (long?)v["publishTime"] ?? 0).ThenByDescending(v => (long)v["id"]).ToList();
                return new { result = 1, total = all.Count, rows = all.Skip((page - 1) * size).Take(size).ToList() };
            });
        }
    }
}
