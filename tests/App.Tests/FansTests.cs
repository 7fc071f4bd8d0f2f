/*
 * Exercises following between two accounts through the space page and the fans and follows lists,
 * checking both the UI and the fansCount and attentionCount fields that the server stores. Person
 * makes or resets phone accounts and LogIn signs one in. OpenPage and TapAndWait act on the UI,
 * then step frames until the matching request shows in the server log, and then settle. Store rows
 * outlive a test, so Person clears the follows of an account it reuses and zeroes its counts, and
 * the paging test deletes its added follows in finally.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Fans and follows (MineFans, MySpace's follow buttons).</summary>
public class FansTests
{
    static StartScene Open()
    {
        // The probe page registered at Test/Main stands in as the main page, and half a second of
        // frames lets it open.
        var scene = Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(0.5f);
        return scene;
    }

    /// <summary>A person with a phone account (password 123456) made on the server; its id.</summary>
    static long Person(string phone, string name)
    {
        var store = Harness.Server.Store;
        lock (store.Sync)
        {
            // Reusing an account found by its phone number keeps the ids stable. Its follows in
            // both directions are removed and its counts are zeroed, so each test starts with no
            // follows.
            var account = store.Find("accounts", "accountNo", phone);
            if (account != null)
            {
                long id = (long)account["personId"];
                store.Table("attentions").RemoveAll(a => (long)a["personId"] == id || (long)a["attentionId"] == id);
                var p = store.FindById("persons", id);
                p["fansCount"] = 0;
                p["attentionCount"] = 0;
                return id;
            }
            var person = store.Insert("persons", new JObject
            {
                ["name"] = name, ["sex"] = 0, ["contact"] = phone, ["place"] = null, ["speciality"] = "小提琴", ["height"] = null, ["weight"] = null,
                ["birth"] = null, ["yiAge"] = "2", ["img"] = null, ["fansCount"] = 0, ["attentionCount"] = 0,
            });
            // The account is linked to the new person by id, which LogIn then returns as the
            // user's id.
            store.Insert("accounts", new JObject { ["accountNo"] = phone, ["password"] = "123456", ["personId"] = person["id"] });
            return (long)person["id"];
        }
    }

    static T OpenPage<T>(string path, Dictionary<string, object> data, string action) where T : YXPage
    {
        Harness.Frames(0.5f);
        int served = Harness.Served().Count;
        // Baseline first, so the wait below only matches a request made by this jump.
        PageJump.ToPage(path, data);
        var page = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<T>();
        // Needs the exact "-> ok" line, so a failing request makes this time out after 15 s.
        // Settle then waits for any other requests the page made.
        Harness.Until(() => Harness.Served().Skip(served).Contains("POST " + action + " -> ok"), path + " loaded");
        Harness.Settle();
        return page;
    }

    static List<string> Names(MineFans page)
    {
        return Harness.Shown<RankListItemClick>(page.fansItemList).Select(r => r.Name.text).ToList();
    }

    static long Count(long person, string field)
    {
        // The count is read under the store's lock, straight from the server's persons row.
        lock (Harness.Server.Store.Sync) return (long)Harness.Server.Store.FindById("persons", person)[field];
    }

    static void TapAndWait(GameObject go, string action)
    {
        int served = Harness.Served().Count;
        Assert.True(UICamera.Tap(go));
        // Callers include "-> ok" in the action, so the prefix match only accepts a successful
        // answer.
        Harness.Until(() => Harness.Served().Skip(served).Any(l => l.StartsWith("POST " + action)), action);
        Harness.Settle();
    }

    [Fact]
    public void FollowFromTheSpaceListsBothSidesAndUnfollowEmptiesThem()
    {
        Open();
        long a = Person("13900001601", "关注者甲");
        long b = Person("13900001602", "被关注乙");
        Harness.LogIn("13900001601", "123456");

        var space = OpenPage<MySpace>("Mine/MySpace", new Dictionary<string, object> { { "id", b } }, "my/v2/otherSpace.do");
        // The test waits for the follow button to become active instead of asserting it at once.
        Harness.Until(() => space.AttBtn.activeSelf, "follow offered");
        Assert.Equal("被关注乙的空间", YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<TopTitle>().GetComponent<UILabel>().text);
        Assert.Equal("0", space.fance.text);

        // Following switches the buttons, raises the fans label, and updates both persons' counts
        // on the server.
        TapAndWait(space.AttBtn, "attention/payAttention.do -> ok");
        Assert.True(space.CalAttBtn.activeSelf);
        Assert.False(space.AttBtn.activeSelf);
        Assert.Equal("1", space.fance.text);
        Assert.Equal(1, Count(b, "fansCount"));
        Assert.Equal(1, Count(a, "attentionCount"));

        // B's fans, from B's space
        int served = Harness.Served().Count;
        // Tapping the bg object next to the fans count opens that person's fans list.
        Assert.True(UICamera.Tap(space.fance.transform.parent.Find("bg").gameObject));
        Harness.Until(() => Harness.Served().Skip(served).Contains("POST attention/listFans.do -> ok"), "B's fans loaded");
        Harness.Settle();
        var fans = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<MineFans>();
        Assert.Equal(new[] { "关注者甲" }, Names(fans));
        Assert.Equal("被关注乙的粉丝", fans.GetComponentInParent<YXPageRoot>().GetComponentInChildren<My_TopBarTabList>().TabList[0].GetComponent<UILabel>().text);

        // back on the space, the counts come again from the server
        YXFrame.Instanse().Back();
        // Going back asks the server for the space's counts again, and the label still shows 1
        // afterwards.
        Harness.Until(() => Harness.Served().Contains("POST my/otherSpace.do -> ok"), "space counts refreshed");
        Harness.Settle();
        Assert.Equal("1", space.fance.text);

        // A's follows, as the my page opens them: the fans tab first, then the follows tab
        var mine = OpenPage<MineFans>("Mine2.0/MineFans", new Dictionary<string, object> { { "type", 0 } }, "attention/listFans.do");
        // Opened with type 0 and no personId, the page lists the logged-in user's own fans, and A
        // has none.
        Assert.Empty(Names(mine));
        var tabs = mine.GetComponentInParent<YXPageRoot>().GetComponentInChildren<My_TopBarTabList>();
        // The second tab loads the follows list.
        TapAndWait(tabs.TabList[1], "attention/listAttention.do -> ok");
        Assert.Equal(new[] { "被关注乙" }, Names(mine));
        YXFrame.Instanse().Back();
        Harness.Frames(1f);

        // unfollow: both lists are empty again, both counts back
        TapAndWait(space.CalAttBtn, "attention/cancelAttention.do -> ok");
        Assert.True(space.AttBtn.activeSelf);
        Assert.Equal("0", space.fance.text);
        Assert.Equal(0, Count(b, "fansCount"));
        Assert.Equal(0, Count(a, "attentionCount"));
        // With personId and name given, the page lists B's fans instead of the user's own.
        fans = OpenPage<MineFans>("Mine2.0/MineFans", new Dictionary<string, object> { { "type", 0 }, { "personId", b }, { "name", "被关注乙" } }, "attention/listFans.do");
        Assert.Empty(Names(fans));
        YXFrame.Instanse().Back();
        // Type 1 opens straight on the follows list.
        mine = OpenPage<MineFans>("Mine2.0/MineFans", new Dictionary<string, object> { { "type", 1 } }, "attention/listAttention.do");
        Assert.Empty(Names(mine));
    }

    [Fact]
    public void AFailedListLeavesTheTabsUsable()
    {
        Open();
        Person("13900001605", "失败戊");
        Harness.LogIn("13900001605", "123456");
        var fans = Harness.Action("attention/listFans.do");
        // the fans list fails (the server answers an error)
        Harness.Server.Api.On("attention/listFans.do", r => throw new Server.ApiError("服务器繁忙"));
        try
        {
            Harness.Frames(0.5f);
            // The page is opened through ToPage directly, because OpenPage waits for an "-> ok"
            // line that never comes here.
            PageJump.ToPage("Mine2.0/MineFans", new Dictionary<string, object> { { "type", 0 } });
            ActivityPages.Shows("服务器繁忙");
            var tabs = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<My_TopBarTabList>();
            // Even after the failure, each tab's collider is still enabled, so the user can switch
            // tabs.
            Assert.All(tabs.TabList, t => Assert.True(t.GetComponent<BoxCollider>().enabled));
        }
        finally
        {
            Harness.Server.Api.On("attention/listFans.do", fans);
        }
    }

    [Fact]
    public void OwnFansPageOnAndReloadFromTheFirstAfterAFollowElsewhere()
    {
        Open();
        long a = Person("13900001603", "人气丙");
        long b = Person("13900001604", "路人丁");
        var store = Harness.Server.Store;
        lock (store.Sync)
        {
            for (int i = 0; i < 45; i++)
            {
                // Each fan is a bare person row whose follow of a is stored with time 0.
                var fan = store.Insert("persons", new JObject { ["name"] = "粉丝" + i, ["yiAge"] = "1", ["fansCount"] = 0, ["attentionCount"] = 1 });
                store.Insert("attentions", new JObject { ["personId"] = fan["id"], ["attentionId"] = a, ["time"] = 0L });
            }
        }
        try
        {
            Harness.LogIn("13900001603", "123456");
            var mine = OpenPage<MineFans>("Mine2.0/MineFans", new Dictionary<string, object> { { "type", 0 } }, "attention/listFans.do");
            // The fan inserted last heads the first page.
            Assert.Equal("粉丝44", Names(mine).First());
            int served = Harness.Served().Count;
            // The drag goes far enough to reach the end of the loaded rows.
            MinePages.DragUp(mine.fansItemList, 4500);
            Harness.Until(() => Harness.Served().Skip(served).Contains("POST attention/listFans.do -> ok"), "second page asked");
            Harness.Settle();
            // A second page is asked for exactly once.
            Assert.Single(Harness.Served().Skip(served), "POST attention/listFans.do -> ok");

            // following someone from a space opened here reloads the fans list when coming back: from its first page
            var space = OpenPage<MySpace>("Mine/MySpace", new Dictionary<string, object> { { "id", b } }, "my/v2/otherSpace.do");
            TapAndWait(space.AttBtn, "attention/payAttention.do -> ok");
            served = Harness.Served().Count;
            YXFrame.Instanse().Back();
            // Coming back after the follow reloads the fans list.
            Harness.Until(() => Harness.Served().Skip(served).Contains("POST attention/listFans.do -> ok"), "fans reloaded");
            Harness.Settle();
            // The list starts again from the first page, so the same fan heads it.
            Assert.Equal("粉丝44", Names(mine).First());
        }
        finally
        {
            lock (store.Sync)
            {
                // Removing every follow of a empties a's fans list for later runs; the fan person
                // rows stay in the store.
                store.Table("attentions").RemoveAll(x => (long)x["attentionId"] == a);
            }
        }
    }
}
