// Stand-in for the backend's platform feedback action: feedbackPlatform/feedbackPlatfromAdd.do.
using System;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Table "feedbackPlatform": rows shaped as the client's Consult_2 {id, person_id, content, contact, time (ms),
    /// read_state (0 unread)}; the reply is Conust_2HttpGetModel {result, rows}.
    /// </summary>
    public static class Feedback
    {
        public static void Map(Api api)
        {
            // The preview page (OrgConsult2, Type 2) posts Content for the logged-in person.
            api.On("feedbackPlatform/feedbackPlatfromAdd.do", r =>
            {
                var person = r.NeedUser();
                var row = r.Store.Insert("feedbackPlatform", new JObject
                {
                    ["person_id"] = person["id"],
                    ["content"] = r.Need("Content"),
                    ["contact"] = person["contact"],
                    ["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    ["read_state"] = 0
                });
                return new { result = 1, rows = new[] { row } };
            });
        }
    }
}
