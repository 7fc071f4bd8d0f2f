// Stand-in for the backend's share actions: the activity share count and the share screenshot uploads.
using System.IO;
using System.Linq;

namespace Server
{
    public static class Share
    {
        public static void Map(Api api)
        {
            // A share of an activity went out: its "share" count goes up.
            api.On("activity/share.do", r =>
            {
                long id = r.Long("activityId") ?? throw new ApiError("缺少参数 activityId");
                var activity = r.Store.FindById("activities", id) ?? throw new ApiError("活动不存在");
                activity["share"] = ((int?)activity["share"] ?? 0) + 1;
                return new { result = 1 };
            });

            // The screenshot for a share (Share posts "file" as multipart over HTTPS to the API host and reads {result, ImgUrl}):
            // ShTemp.do the one with the QR code, saveShaPho.do the one without. It is kept on the picture host and
            // ImgUrl is its path there.
            api.OnRaw("ShTemp.do", r => Upload(r, "share/temp/"));
            api.OnRaw("saveShaPho.do", r => Upload(r, "share/photo/"));
        }

        static object Upload(Req r, string folder)
        {
            var file = r.Files?.GetFile("file");
            if (file == null || file.Length == 0)
            {
                throw new ApiError("没有上传文件");
            }
            var bytes = new MemoryStream();
            file.CopyTo(bytes);
            int n = r.Store.Pictures.Keys.Count(k => k.StartsWith(folder)) + 1;
            string ext = Path.GetExtension(file.FileName);
            string img = folder + n + (string.IsNullOrEmpty(ext) ? ".jpg" : ext);
            r.Store.Pictures[img] = bytes.ToArray();
            return new { result = 1, ImgUrl = img };
        }
    }
}
