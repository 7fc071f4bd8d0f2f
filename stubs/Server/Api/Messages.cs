// Stand-in for the backend's message centre: the logged-in person's messages, which other actions add with Messages.Add.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Table "messages": rows shaped as the client's Message {id, personId, title, content, type, relationId, senderId,
    /// senderType, time (ms), groupName, androidIsRead, iosIsRead}. type is the client's MessageSubType: 0 activity,
    /// 1 course, 2 order, 3 recharge refund, 4 withdraw refund; relationId the activity, course or order it is about.
    /// </summary>
    public static class Messages
    {
        public const int Activity = 0, Course = 1, Order = 2, Recharge = 3, Withdraw = 4;

        public static void Map(Api api)
        {
            // All of the logged-in person's messages, newest first (the read marks are kept on the phone).
            api.On("messageCenter/getMess.do", r =>
            {
                long me = (long)r.NeedUser()["id"];
                var rows = r.Store.Table("messages").Where(m => (long)m["personId"] == me)
                    .OrderByDescending(m => (long?)m["time"] ?? 0).ThenByDescending(m => (long)m["id"]).ToList();
                return new { result = 1, total = rows.Count, rows };
            });
        }

        /// <summary>A new message for personId (for other actions: an order paid, a refund, a withdrawal ...).</summary>
        public static JObject Add(Store store, long personId, int type, long? relationId, string title, string content)
        {
            return store.Insert("messages", new JObject
            {
                ["personId"] = personId, ["title"] = title, ["content"] = content, ["type"] = type,
                ["relationId"] = relationId, ["senderId"] = null, ["senderType"] = null,
                ["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["groupName"] = null,
                ["androidIsRead"] = 0, ["iosIsRead"] = 0,
            });
        }
    }
}
