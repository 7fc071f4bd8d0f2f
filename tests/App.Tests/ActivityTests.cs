/*
 * Drives the app's activity pages against the in-memory test server and checks what they show and
 * what the server stores. Each test starts the app through Open, which optionally logs in and
 * fixes the city to 126, before it reaches a page. Two helpers do the navigation: OpenType goes
 * from the type grid to a city's list, and OpenDetail opens an activity's detail. Waits are
 * counted from the length of the server's log taken just before a tap, so only answers to that tap
 * count. Tests that change the store's tables or the server's handlers put them back in a finally
 * block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityPages;
using static Harness;

/// <summary>Activity types, the list of a type in the city, detail with stages and similar activities,
/// collect, news timeline, sponsor, venues nearest first.</summary>
public class ActivityTests
{
    /// <summary>Starts the app (its activity pages included) logged in, in 成都 (city 126).</summary>
    public static StartScene Open(bool logIn = true)
    {
        // The probe page stands in for the app's start page, so the tests begin from a known page
        // with nothing loaded.
        var scene = Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        if (logIn)
        {
            Harness.LogIn();
        }
        // Set after the login, so every list and search that follows asks the server for city 126.
        UserAccountInformation.cityId = 126;
        UserAccountInformation.currentCityName = "成都市";
        Harness.Frames(0.5f);
        return scene;
    }

    static ActivityListPage OpenType(int type)
    {
        var main = Open<ActivityMainPage>("Activity/ActivityMainPage", null);
        // Each slot starts out named "Type0"; the first slot losing that name shows the server's
        // types have been applied.
        Harness.Until(() => main.listTexture[0].name != "Type0", "types shown");
        // the seeded types in their fixed slots (1, 4, 3, 5 -> 0, 2, 3, 6), named by id
        Assert.Equal(new[] { "1", "Type1", "4", "3", "Type4", "Type5", "5", "Type7" }, main.listTexture.Select(t => t.name));
        // The log length before the tap lets the assertion below see only the search this tap
        // caused, not earlier ones.
        int served = Harness.Served().Count;
        Assert.True(UICamera.Tap(main.listTexture.First(t => t.name == type.ToString()).gameObject));
        var list = Current<ActivityListPage>();
        Harness.Until(() => list != null && list.listContainer.GetComponent<UIList>().GetListActionFinished(), "list shown");
        Harness.Frames(0.3f);
        Assert.Contains("POST search/q.do -> ok", Harness.Served().Skip(served));
        return list;
    }

    /// <summary>Opens an activity's detail and waits for its three replies (detail, similar, the user's role).</summary>
    public static ActivityDetail2 OpenDetail(long id)
    {
        // Detail, similar activities and role are asked for together; waiting on role.do is taken
        // as the point where the page has its replies.
        int served = Harness.Served().Count;
        var detail = Open<ActivityDetail2>("ActivityDetail/ActivityDetail2", new Dictionary<string, object> { { "id", id } });
        Served("activity/role.do", served);
        return detail;
    }

    [Fact]
    public void TypeGridOpensTheCitysListThenDetailWithStagesSimilarAndCollect()
    {
        Open();
        // Clears person 1's activity collects first, so the Assert.Single after the tap counts
        // only the row the tap adds, even when the seed data or an earlier run left one.
        Harness.Server.Store.Table("collects").RemoveAll(c => (long?)c["personId"] == 1 && (int?)c["type"] == Server.Activity.CollectType);
        var list = OpenType(1);
        var rows = Shown<PreFabClickParamScript>(list.listContainer.GetComponent<UIList>());
        Assert.Equal(new[] { "少儿钢琴演奏大赛", "青少年街舞挑战赛" }, rows.Select(r => r.transform.Find("ActivityName").GetComponent<UILabel>().text));
        Assert.Equal(new[] { "报名中", "报名中" }, rows.Select(r => r.transform.Find("LabelState").GetComponent<UILabel>().text));
        Assert.Equal("80.0元", rows[1].transform.Find("LabelVarContent").GetComponent<UILabel>().text);

        int served = Harness.Served().Count;
        Assert.True(UICamera.Tap(rows[0].gameObject));
        var detail = Current<ActivityDetail2>();
        Served("activity/role.do", served);
        Assert.Equal("少儿钢琴演奏大赛", detail.actName.text);
        // The first activity's price shows as "0元", while the second row of the list showed
        // "80.0元".
        Assert.Equal("0元", detail.price.text);
        Assert.Equal("6-14岁", detail.actYear.text);
        Assert.Equal("成都市少年宫", detail.orgName.text);
        // Stage rows are the clones of timePrefab that sit beside it, picked out by their "Time"
        // label names.
        var stages = detail.timePrefab.transform.parent.GetComponentsInChildren<UILabel>().Where(l => l.name.StartsWith("Time")).ToList();
        Assert.Equal(new[] { "第一阶段    报名 :", "第二阶段    初赛 :", "第三阶段    决赛 :" }, stages.Select(l => l.text));
        Assert.Equal("2026.06.01～2026.06.15", stages[1].transform.Find("time").GetComponent<UILabel>().text);
        var similar = detail.similarActPrefab.transform.parent.GetComponentsInChildren<SimilarActItemInfo>().Select(s => s.ActName.text);
        Assert.Equal(new[] { "青少年街舞挑战赛", "北京少儿合唱节" }, similar);
        var apply = detail.GetComponentInParent<YXPageRoot>().GetComponentInChildren<ActivityDetailsBottom>();
        Assert.Equal("我要报名", apply.applyBtn.transform.Find("text").GetComponent<UILabel>().text);

        // collect from the top bar: stored for the user, and the star turns on
        var star = detail.GetComponentInParent<YXPageRoot>().GetComponentInChildren<CollectionTopBar>();
        served = Harness.Served().Count;
        Assert.True(UICamera.Tap(star.gameObject));
        Served("collects/collectsadd.do", served);
        Shows("收藏成功");
        // Store.Find compares fields as invariant strings, but here the casts compare personId,
        // relationId and type as numbers, so exactly one matching row must exist.
        Assert.Single(Harness.Server.Store.Table("collects"), c => (long?)c["personId"] == 1 && (long?)c["relationId"] == 1 && (int?)c["type"] == Server.Activity.CollectType);
        Assert.Equal("图标-试听-收藏", star.GetComponent<UISprite>().spriteName);
        Assert.True(star.CollectStatedChanged());
    }

    [Fact]
    public void TypeWithoutActivitiesInTheCityShowsTheEmptyState()
    {
        Open(false);
        var list = OpenType(5);
        var uiList = list.listContainer.GetComponent<UIList>();
        Assert.Empty(Shown<PreFabClickParamScript>(uiList));
        Assert.NotNull(uiList.transform.Find("Empty(Clone)"));
    }

    [Fact]
    public void APageThatFailedIsAskedForAgainOnTheNextScroll()
    {
        Open(false);
        var store = Harness.Server.Store;
        // Keeps the server's own search handler, so the override below can forward to it and the
        // finally block can put it back.
        var search = Harness.Action("search/q.do");
        var pages = new List<int?>();
        // the first ask for page 2 fails (the server answers an error), later ones are answered
        Harness.Server.Api.On("search/q.do", r =>
        {
            pages.Add(r.Int("page"));
            // Only the first request for page 2 throws; a second request for page 2 and any other
            // page go to the real handler.
            return r.Int("page") == 2 && pages.Count(p => p == 2) == 1 ? throw new Server.ApiError("服务器繁忙") : search(r);
        });
        // The rows have no "id", so Store.Insert gives each the next number after the table's
        // largest; 70 rows of type 5 in city 126 give the list enough for more than one page.
        lock (store.Sync)
            for (int i = 0; i < 70; i++)
                store.Insert("activities", new Newtonsoft.Json.Linq.JObject { ["title"] = "翻页活动" + i, ["typeId"] = 5, ["city"] = 126, ["phase"] = 0, ["start_time"] = 1780315200000, ["end_time"] = 1790769600000 });
        try
        {
            var list = OpenType(5);
            var drag = list.listContainer.transform.parent.Find("Drag").gameObject;
            // Drags upward until a second page has been requested, giving up after 150 drags.
            for (int i = 0; i < 150 && pages.Count < 2; i++) UICamera.Drag(drag, new Vector2(0, 100), 2);
            // A line starting "-> 2" is not the "-> ok" that Served waits for, so this waits on
            // the failed answer itself.
            Harness.Until(() => Harness.Served().Any(l => l.StartsWith("POST search/q.do -> 2")), "page 2 failed");
            Harness.Frames(0.3f);
            Assert.Equal(new int?[] { 1, 2 }, pages);
            // the next scroll asks for page 2 again, not page 3
            Harness.Until(() => { UICamera.Drag(drag, new Vector2(0, 100), 2); return pages.Count == 3; }, "asked again");
            Assert.Equal(new int?[] { 1, 2, 2 }, pages);
            // its reply is in before the next test clears the server's log
            Harness.Until(() => Http.queueSize() == 0, "page 2 answered");
        }
        finally
        {
            Harness.Server.Api.On("search/q.do", search);
            // Removes the added rows by their title prefix, since their ids depend on what the
            // table held before.
            lock (store.Sync) store.Table("activities").RemoveAll(a => ((string)a["title"] ?? "").StartsWith("翻页活动"));
        }
    }

    [Fact]
    public void NewsTimelineNewestFirstAndSponsorWithItsActivities()
    {
        Open();
        var detail = OpenDetail(1);
        // The badge beside the detail's news dot counts the news items for activity 1.
        Assert.Equal("2", detail.dian.transform.Find("newcount").GetComponent<UILabel>().text);

        Assert.True(UICamera.Tap(detail.dian.transform.parent.gameObject));
        var news = Current<ActivityTimerShaft>();
        Harness.Until(() => news != null && news.timerShaftUIList.GetListActionFinished(), "news listed");
        var titles = Shown<TimerShaftItemClick>(news.timerShaftUIList);
        Assert.Equal(new[] { "初赛曲目公布", "报名通道已开启" }, titles.Select(t => t.title));
        Assert.True(titles[0].GetComponent<ItemInfo>().Select.activeSelf);
        Assert.False(titles[1].GetComponent<ItemInfo>().Select.activeSelf);
        // Opening the timeline hides the detail's news dot.
        Assert.False(detail.dian.activeSelf);

        // Back returns to the same detail page object, so detail's fields still point at the shown
        // page.
        YXFrame.Instanse().Back();
        Still();
        Assert.True(UICamera.Tap(detail.orgName.transform.parent.gameObject));
        var sponsor = Current<SponsorDetail>();
        Harness.Until(() => sponsor != null && sponsor.actItemPrefab.activeSelf, "sponsor shown");
        Harness.Frames(0.3f);
        Assert.Equal("02886660000", sponsor.tel.text);
        Assert.Equal("成都市少年宫", sponsor.GetComponentInParent<YXPageRoot>().GetComponentInChildren<TopTitle>().GetComponent<UILabel>().text);
        Assert.Equal(new[] { "少儿钢琴演奏大赛", "青少年街舞挑战赛", "暑期戏剧体验营" },
            sponsor.actItemPrefab.transform.parent.GetComponentsInChildren<SimilarActItemInfo>().Select(s => s.ActName.text));
    }

    [Fact]
    public void VenuesListNearestFirstAndTheChosenOneComesBackToTheSignUp()
    {
        Open();
        // Set before the sign-up opens, so the venue distances are measured from this position.
        AndroidJavaObject.MyPos = "104.070,30.660";
        var signUp = SignUpTests.OpenSignUp(1, "joinActivity/regPlace.do");
        Assert.True(UICamera.Tap(signUp.selectPlace));
        var venues = Current<InterviewPlaceList>();
        Harness.Until(() => venues != null && venues.placeUIList.GetListActionFinished(), "venues listed");
        var rows = Shown<PlaceItemClick>(venues.placeUIList);
        Assert.Equal(new[] { "少年宫主赛场", "高新分赛场", "新都分赛场" }, rows.Select(r => r.GetComponent<ItemInfo>().value));
        Assert.Equal(new[] { "1.1km", "8.9km", "20.0km" }, rows.Select(r => r.transform.Find("Item0/Distance").GetComponent<UILabel>().text));

        Assert.True(UICamera.Tap(rows[1].gameObject));
        // The chosen venue returns to the sign-up page object that was already open, not to a new
        // one.
        Harness.Until(() => Current<ActivitySignUp>() == signUp, "back on the sign-up");
        Still();
        // Choosing the second row stores 3 in regPlace.
        Assert.Equal(3L, UserAccountInformation.regPlace);
        Assert.Equal("高新分赛场", signUp.place.text);
    }
}
