// Stand-in for the backend's album actions: a person's photo list, deleting a photo, and the photo upload SavePhoto.do.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Table "photos": rows shaped as the client's PersonPhoto {id, personId, img, scaleimg, time}; img and scaleimg are
    /// paths on the picture host (Store.Pictures), time in ms since 1970.
    /// </summary>
    public static class Album
    {
        public static void Map(Api api)
        {
            // A person's photos, newest first, `size` at a time after the photo `id` (0 = from the newest).
            // hasNext 1 = more photos follow this page.
            api.On("personPhoto/listApp.do", r =>
            {
                long personId = r.Long("personId") ?? throw new ApiError("缺少参数 personId");
                long lastId = r.Long("id") ?? 0;
                int size = Math.Max(1, r.Int("size") ?? 30);
                var all = r.Store.Table("photos").Where(p => (long)p["personId"] == personId)
                    .OrderByDescending(p => (long)p["id"]).ToList();
                var after = all.Where(p => lastId == 0 || (long)p["id"] < lastId).ToList();
                var rows = after.Take(size).ToList();
                return new { result = 1, total = all.Count, hasNext = after.Count > rows.Count ? 1 : 0, rows };
            });

            // Deletes one of the logged-in person's photos and its picture.
            api.On("personPhoto/PerPhoDelApp.do", r =>
            {
                var user = r.NeedUser();
                long id = r.Long("id") ?? throw new ApiError("缺少参数 id");
                var photo = r.Store.FindById("photos", id);
                if (photo == null || (long)photo["personId"] != (long)user["id"])
                {
                    throw new ApiError("照片不存在");
                }
                r.Store.Table("photos").Remove(photo);
                r.Store.Pictures.Remove((string)photo["img"]);
                r.Store.Pictures.Remove((string)photo["scaleimg"]);
                return new { result = 1 };
            });

            // The album upload (UploadPhoto posts "file" as multipart over plain HTTP and reads {result}: 1 ok, 2 failed,
            // 3 not logged in): the picture is kept and served on the picture host, and listed as the person's newest photo.
            api.OnRaw("SavePhoto.do", r =>
            {
                var user = r.NeedUser();
                var file = r.Files?.GetFile("file");
                if (file == null || file.Length == 0)
                {
                    throw new ApiError("没有上传文件");
                }
                var bytes = new MemoryStream();
                file.CopyTo(bytes);
                long personId = (long)user["id"];
                long id = r.Store.Table("photos").Select(p => (long)p["id"]).DefaultIfEmpty(0).Max() + 1;
                string ext = Path.GetExtension(file.FileName);
                // a new name for every upload, as pictures are cached on the phone by their path
                string img = "personPhoto/" + personId + "/" + Guid.NewGuid().ToString("N") + (string.IsNullOrEmpty(ext) ? ".jpg" : ext);
                r.Store.Pictures[img] = bytes.ToArray();
                r.Store.Insert("photos", new JObject
                {
                    ["id"] = id, ["personId"] = personId, ["img"] = img, ["scaleimg"] = img,
                    ["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                });
                return new { result = 1, message = "上传成功" };
            });
        }
    }
}
