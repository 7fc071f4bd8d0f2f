using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The message centre's messages, the unread count on the my page, push messages from the phone.</summary>
public class MessageTests
{
    static void Open()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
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

    /// <summary>The phone's push notification tapped: the native side sends the push string to scene 1's PushMessage object.</summary>
    static void Push(string typeRelationMessage)
    {
        Harness.Frames(0.5f);
        GameObject.Find("PushMessage").SendMessage("PushmessageClicked", typeRelationMessage);
        Harness.Frames(0.5f);
    }

    [Fact]
    public void TheMessageCentreListsTheKeptMessagesAndATapOrAnOrderPushReadsOne()
    {
        Open();
        var ids = PersonWithMessages("13900001701", (Server.Messages.Activity, 3, "活动开始提醒"), (Server.Messages.Order, 8, "订单支付成功"));
        Harness.LogIn("13900001701", "123456");

        var badge = MyPage();
        Assert.Equal(2, MessageController.Instance().GetUnReadMessNum(0));
        Assert.True(badge.spriteState.activeSelf);
        // the message centre's messages, kept on the phone
        var kept = NativeStorage.GetObject<List<Message>>("messageList");
        Assert.Equal(new[] { "活动开始提醒", "订单支付成功" }, kept.OrderBy(m => m.id).Select(m => m.title));
        Assert.All(kept, m => Assert.Equal(UserAccountInformation.id, m.personId));

        // the badge opens the message centre: both messages, newest first, unread
        Assert.True(UICamera.Tap(badge.gameObject));
        Harness.Frames(0.5f);
        Assert.Equal("MessageCenter/messageCenter", YXFrame.Instanse().GetCurrmentPagePath());
        var grid = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<MessageCenter>().messageGrid.transform;
        var rows = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).ToList();
        Assert.Equal(new[] { "订单支付成功", "活动开始提醒" }, rows.Select(r => r.Find("title").GetComponent<UILabel>().text));
        Assert.All(rows, r => Assert.True(r.Find("unread").gameObject.activeSelf));

        // a tap on the activity row opens the activity and reads it; back on the my page one message is left unread
        Assert.True(UICamera.Tap(rows[1].gameObject));
        Harness.Frames(0.5f);
        Assert.Equal("ActivityDetail/ActivityDetail2", YXFrame.Instanse().GetCurrmentPagePath());
        var page = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<ActivityDetail2>();
        Harness.Until(() => page.actName.text == "童心绘画作品评选", "activity 3 shown");
        Assert.Equal(1, MessageController.Instance().GetUnReadMessNum(0));
        YXFrame.Instanse().Back();
        Harness.Frames(0.5f);
        Assert.False(rows[1].Find("unread").gameObject.activeSelf);
        int served = Harness.Served().Count;
        YXFrame.Instanse().Back();
        Harness.Until(() => Harness.Served().Skip(served).Contains("POST messageCenter/getMess.do -> ok"), "messages fetched again");
        Harness.Settle();
        Assert.Equal("My_MainPage", YXFrame.Instanse().GetCurrmentPagePath());
        Assert.True(badge.spriteState.activeSelf);

        // an order push opens the message centre and reads the last one
        Push("2,8," + ids[1]);
        Assert.Equal("MessageCenter/messageCenter", YXFrame.Instanse().GetCurrmentPagePath());
        Assert.Equal(0, MessageController.Instance().GetUnReadMessNum(0));
        badge = MyPage();
        Assert.False(badge.spriteState.activeSelf);
    }
}
