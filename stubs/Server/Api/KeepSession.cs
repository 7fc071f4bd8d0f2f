// Stand-in for the backend's keep-alive action: keepSession.do (FileUploadController, UploadPhoto, PracticeColock, YXFrame).
namespace Server
{
    public static class KeepSession
    {
        public static void Map(Api api)
        {
            // The session's idle time already restarted when the request found it; without a login: NEED_AUTH.
            api.On("keepSession.do", r =>
            {
                r.NeedUser();
                return new { result = 1 };
            });
        }
    }
}
