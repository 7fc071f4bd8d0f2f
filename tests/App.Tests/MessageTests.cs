using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 17: the message centre's messages, the unread count on the my page, push messages from the phone.</summary>
public class MessageTests
{
    static void Open()
    {
        Harness.Start("Test/Main", () =>
        {
            Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal);
            // pages a push opens (their own jobs build them in full)
            Harness.Page("ActivityDetail/ActivityDetail2", typeof(ProbePage));
            Harness.Page("MessageCenter/messageCenter", typeof(ProbePage));
            MinePrefabs.TitleAndBack();
            MinePrefabs.TopBar("TopBtnMenu", null, typeof(BoxCollider));
            // the message button: its badge, and a tap opens the message centre
            MinePrefabs.TopBar("TopBtnMsg", go => go.AddComponent<TopBtnMessage>().spriteState = Harness.Child(go, "Dot", typeof(UISprite)),
                typeof(BoxCollider), typeof(ShowMsgCenter));
            using (EngineLoop.BuildingAssets())
            {
                var bar = new GameObject("BottomMenuBar").AddComponent<BottomMenuBar>();
                var items = new[] { "Home", "Helper", "Activity", "Mine" }.Select(n =>
                {
                    var item = Harness.Child(bar.gameObject, n);
                    Harness.Child(item, "Select");
                    Harness.Child(item, "UnSelect", typeof(BoxCollider));
                    return item;
                }).ToArray();
                bar.goHome = items[0]; bar.goHelper = items[1]; bar.goActivity = items[2]; bar.goMine = items[3];
                bar.labelList = Enumerable.Range(0, 8).Select(i => Harness.Label(bar.gameObject, "Label" + i)).ToList();
                Resources.Register("CommonPrefabs/YXBottombar/BottomMenuBar", bar.gameObject);
            }
            Harness.Page("My_MainPage", typeof(My_Main_Page), YXPageType.Normal, go =>
            {
                var p = go.GetComponent<My_Main_Page>();
                p.face = Harness.Child(go, "Face", typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>();
                p.labelName = Harness.Label(go, "Name");
                p.numLabels = new[] { "Fans", "Follows", "Level", "Rank" }.Select(n =>
                {
                    var label = Harness.Label(go, n);
                    Harness.Child(label.gameObject, "Bg", typeof(BoxCollider));
                    return label;
                }).ToList();
                p.kongjianYulan = Harness.Child(go, "Space", typeof(BoxCollider));
                p.exitButton = Harness.Child(go, "Exit", typeof(BoxCollider));
                p.mainClickItem = Enumerable.Range(0, 11).Select(i => Harness.Child(go, "Item" + i, typeof(BoxCollider))).ToList();
            });
        });
    }

    /// <summary>A fresh person (phone account, password 123456) with the given messages stored for them; their ids.</summary>
    static List<long> PersonWithMessages(string phone, params (int type, long relationId, string title)[] messages)
    {
        var store = Harness.Server.Store;
        lock (store.Sync)
        {
            var account = store.Find("accounts", "accountNo", phone);
            long person;
            if (account == null)
            {
                person = (long)store.Insert("persons", new JObject { ["name"] = "消息学员", ["fansCount"] = 0, ["attentionCount"] = 0 })["id"];
                store.Insert("accounts", new JObject { ["accountNo"] = phone, ["password"] = "123456", ["personId"] = person });
            }
            else
            {
                person = (long)account["personId"];
            }
            store.Table("messages").RemoveAll(m => (long)m["personId"] == person);
            return messages.Select(m => (long)Server.Messages.Add(store, person, m.type, m.relationId, m.title, m.title + "的内容")["id"]).ToList();
        }
    }

    /// <summary>Opens the my page (as the bottom bar does) and steps until its requests are answered.</summary>
    static TopBtnMessage MyPage()
    {
        Harness.Frames(0.5f);
        int served = Harness.Served().Count;
        YXFrame.Instanse().ToPage("My_MainPage", null, false, false);
        Harness.Until(() => Harness.Served().Skip(served).Contains("POST messageCenter/getMess.do -> ok"), "messages fetched");
        Harness.Settle();
        return YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<TopBtnMessage>();
    }

    /// <summary>The phone's push notification tapped: the native side sends the push string to the PushMessage object.</summary>
    static ProbePage Push(string typeRelationMessage)
    {
        var receiver = GameObject.Find("PushMessage") ?? new GameObject("PushMessage", typeof(PushMessage));
        Harness.Frames(0.5f);
        receiver.SendMessage("PushmessageClicked", typeRelationMessage);
        Harness.Frames(0.5f);
        return YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<ProbePage>();
    }

    [Fact]
    public void TwoStoredMessagesAreUnreadUntilReadAndAnOrderPushOpensTheMessageCentre()
    {
        Open();
        var ids = PersonWithMessages("13900001701", (0, 3, "活动开始提醒"), (2, 8, "订单支付成功"));
        Harness.LogIn("13900001701", "123456");

        var badge = MyPage();
        Assert.Equal(2, MessageController.Instance().GetUnReadMessNum(0));
        Assert.True(badge.spriteState.activeSelf);
        // the message centre's messages, kept on the phone
        var kept = NativeStorage.GetObject<List<Message>>("messageList");
        Assert.Equal(new[] { "活动开始提醒", "订单支付成功" }, kept.OrderBy(m => m.id).Select(m => m.title));
        Assert.All(kept, m => Assert.Equal(UserAccountInformation.id, m.personId));
        Assert.True(UICamera.Tap(badge.gameObject));
        Harness.Frames(0.5f);
        Assert.Equal("MessageCenter/messageCenter", YXFrame.Instanse().GetCurrmentPagePath());

        // an activity push read: the activity opens, one message is left unread, also after the messages are fetched again
        var page = Push("0,3," + ids[0]);
        Assert.Equal("ActivityDetail/ActivityDetail2", YXFrame.Instanse().GetCurrmentPagePath());
        Assert.Equal(3L, page.opened["id"]);
        Assert.Equal(1, MessageController.Instance().GetUnReadMessNum(0));
        badge = MyPage();
        Assert.Equal(1, MessageController.Instance().GetUnReadMessNum(0));
        Assert.True(badge.spriteState.activeSelf);

        // an order push opens the message centre (as a push) and reads the last one
        page = Push("2,8," + ids[1]);
        Assert.Equal("MessageCenter/messageCenter", YXFrame.Instanse().GetCurrmentPagePath());
        Assert.Equal(true, page.opened["isPush"]);
        Assert.Equal(0, MessageController.Instance().GetUnReadMessNum(0));
        badge = MyPage();
        Assert.False(badge.spriteState.activeSelf);
    }
}
