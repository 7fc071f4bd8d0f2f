using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static ActivityPrefabs;
using static Harness;

/// <summary>Job 8: activity types, the list of a type in the city, detail with stages and similar activities,
/// collect, news timeline, sponsor, venues nearest first.</summary>
public class ActivityTests
{
    /// <summary>Starts the app logged in, in 成都 (city 126), with the activity pages' prefabs.</summary>
    public static StartScene Open(bool logIn = true)
    {
        var scene = Harness.Start("Test/Main", () =>
        {
            Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal);
            Harness.Page("Activity/ActivityMainPage", typeof(ActivityMainPage), YXPageType.Normal, page =>
            {
                var main = page.GetComponent<ActivityMainPage>();
                main.listTexture = Enumerable.Range(0, 8)
                    .Select(i => Harness.Child(page, "Type" + i, typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>()).ToList();
            });
            Harness.Page("ActivityListPage", typeof(ActivityListPage), YXPageType.SubPage, page =>
            {
                var p = page.GetComponent<ActivityListPage>();
                var list = List<ActivityItemUIList>(page, 287);
                list.searchResultEmptyUi = Empty();
                p.listContainer = list.gameObject;
                p.labelEmpty = Label(page, "Bottom").gameObject;
                p.listItemContainer = Row(1, item =>
                {
                    item.AddComponent<PreFabClickParamScript>();
                    foreach (var name in new[] { "ActivityName", "LabelState", "LabelVarName", "LabelVarContent", "LabelShipin", "LabelRest", "LabeTime" })
                        Label(item, name);
                    Harness.Child(item, "SpriteStar", typeof(UISprite));
                    Harness.Child(item, "Img", typeof(UITexture));
                });
            });
            Harness.Page("ActivityDetail/ActivityDetail2", typeof(ActivityDetail2), YXPageType.SubPage, page =>
            {
                page.AddComponent<UIWidget>();
                var d = page.GetComponent<ActivityDetail2>();
                d.img = Harness.Child(page, "Img", typeof(UITexture)).GetComponent<UITexture>();
                d.imgs = Harness.Child(page, "Imgs", typeof(UITexture)).GetComponent<UITexture>();
                d.actName = Label(page, "ActName");
                d.orgName = Label(Button(page, "orgName"), "Label");
                d.address = Label(page, "Address");
                d.price = Label(page, "Price");
                d.applyState = Label(page, "Phase");
                d.actYear = Label(page, "Age");
                d.clickNum = Label(page, "Click");
                d.shareNum = Label(page, "Share");
                d.collectionNum = Label(page, "Collect");
                d.dian = Harness.Child(Button(page, "news"), "Dian");
                Label(d.dian, "newcount");
                d.dian.SetActive(false);
                d.timePrefab = Label(Harness.Child(page, "Times"), "Time").gameObject;
                Label(d.timePrefab, "time").gameObject.SetActive(false);
                d.activityInfo = Harness.Child(page, "Info", typeof(UISprite)).GetComponent<UISprite>();
                d.similarActPrefab = SimilarAct(page, "Similar");
                d.similarRecommend = Harness.Child(page, "SimilarBg", typeof(UISprite)).GetComponent<UISprite>();
                d.Vote = Button(page, "Vote");
                d.tel = Button(page, "Tel");
                d.picAndTex = Button(page, "PicAndTex");
            });
            Harness.Page("Activity/ActivityTimer/ActivityTimerShaft", typeof(ActivityTimerShaft), YXPageType.SubPage, page =>
            {
                var t = page.GetComponent<ActivityTimerShaft>();
                t.timerShaftUIList = List<TimerShaftUIList>(page, 185, true);
                t.Details = Button(page, "Details");
                t.ItemPrefab = Row(1, item =>
                {
                    var value = Harness.Child(item, "ItemValue");
                    Label(value, "Title");
                    Label(value, "Details");
                    Harness.Child(value, "Img", typeof(UITexture));
                    var shaft = Harness.Child(item, "ItemTimerShaft");
                    Label(shaft, "day");
                    Label(shaft, "month");
                }, typeof(TimerShaftItemClick), typeof(ItemInfo));
                var info = t.ItemPrefab.GetComponent<ItemInfo>();
                info.Select = Harness.Child(t.ItemPrefab, "Select");
                info.Select.SetActive(false);
                info.UnSelect = Harness.Child(t.ItemPrefab, "UnSelect");
            });
            Harness.Page("Org/OrgDetail2.0/SponsorDetail", typeof(SponsorDetail), YXPageType.SubPage, page =>
            {
                var s = page.GetComponent<SponsorDetail>();
                s.address = Label(page, "Address");
                s.tel = Label(Button(page, "Tel"), "Number");
                s.sponsorIntro = Label(page, "Intro");
                s.itemBg = Harness.Child(page, "Bg", typeof(UISprite)).GetComponent<UISprite>();
                s.actItemPrefab = SimilarAct(page, "Acts");
            });
            SignUpPages();
        });
        // the bars (after the start: the scene's own TopBtnBack has no "Icon" child)
        CommonBars();
        Top("SearchActivityTopBar", go =>
        {
            var bar = go.AddComponent<SearchActivityTopBar>();
            bar.input = Input(go, "Input");
            bar.searchBtn = Button(go, "Search");
        });
        Top("CollectionTopBar", go => Harness.Child(go, "Star", typeof(BoxCollider), typeof(UISprite), typeof(CollectionTopBar)));
        Bottom("ActivityDetailsBottom", go => Label(go.AddComponent<ActivityDetailsBottom>().applyBtn = Button(go, "Apply"), "text"));
        if (logIn)
        {
            Harness.LogIn();
        }
        UserAccountInformation.cityId = 126;
        UserAccountInformation.currentCityName = "成都市";
        Harness.Frames(0.5f);
        return scene;
    }

    /// <summary>An activity cell (SimilarActItemInfo) in its own container, hidden until filled.</summary>
    static GameObject SimilarAct(GameObject page, string container)
    {
        var go = Harness.Child(Harness.Child(page, container), "Act", typeof(BoxCollider), typeof(UIWidget));
        var similar = go.AddComponent<SimilarActItemInfo>();
        similar.Img = Harness.Child(go, "Img", typeof(UITexture)).GetComponent<UITexture>();
        similar.ActName = Label(go, "Name");
        similar.ActTime = Label(go, "Time");
        similar.ActState = Label(go, "State");
        similar.ActNews = Label(go, "News");
        similar.ActVideo = Label(go, "Video");
        go.SetActive(false);
        return go;
    }

    static ActivityListPage OpenType(int type)
    {
        var main = Open<ActivityMainPage>("Activity/ActivityMainPage", null);
        Harness.Until(() => main.listTexture[0].name != "Type0", "types shown");
        // the seeded types in their fixed slots (1, 4, 3, 5 -> 0, 2, 3, 6), named by id
        Assert.Equal(new[] { "1", "Type1", "4", "3", "Type4", "Type5", "5", "Type7" }, main.listTexture.Select(t => t.name));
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
        int served = Harness.Served().Count;
        var detail = Open<ActivityDetail2>("ActivityDetail/ActivityDetail2", new Dictionary<string, object> { { "id", id } });
        Served("activity/role.do", served);
        return detail;
    }

    [Fact]
    public void TypeGridOpensTheCitysListThenDetailWithStagesSimilarAndCollect()
    {
        Open();
        Harness.Server.Store.Table("collects").RemoveAll(c => (long?)c["personId"] == 1 && (int?)c["type"] == 1);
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
        Assert.Equal("0元", detail.price.text);
        Assert.Equal("6-14岁", detail.actYear.text);
        Assert.Equal("成都市少年宫", detail.orgName.text);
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
        Assert.Single(Harness.Server.Store.Table("collects"), c => (long?)c["personId"] == 1 && (long?)c["relationId"] == 1 && (int?)c["type"] == 1);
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
    public void NewsTimelineNewestFirstAndSponsorWithItsActivities()
    {
        Open();
        var detail = OpenDetail(1);
        Assert.Equal("2", detail.dian.transform.Find("newcount").GetComponent<UILabel>().text);

        detail.PubilcPageJump(detail.dian.transform.parent.gameObject);
        var news = Current<ActivityTimerShaft>();
        Harness.Until(() => news != null && news.timerShaftUIList.GetListActionFinished(), "news listed");
        var titles = Shown<TimerShaftItemClick>(news.timerShaftUIList);
        Assert.Equal(new[] { "初赛曲目公布", "报名通道已开启" }, titles.Select(t => t.title));
        Assert.True(titles[0].GetComponent<ItemInfo>().Select.activeSelf);
        Assert.False(titles[1].GetComponent<ItemInfo>().Select.activeSelf);
        Assert.False(detail.dian.activeSelf);

        YXFrame.Instanse().Back();
        Still();
        detail.PubilcPageJump(detail.orgName.transform.parent.gameObject);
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
        AndroidJavaObject.MyPos = "104.070,30.660";
        var signUp = SignUpTests.OpenSignUp(1, "joinActivity/regPlace.do");
        Assert.True(UICamera.Tap(signUp.selectPlace));
        var venues = Current<InterviewPlaceList>();
        Harness.Until(() => venues != null && venues.placeUIList.GetListActionFinished(), "venues listed");
        var rows = Shown<PlaceItemClick>(venues.placeUIList);
        Assert.Equal(new[] { "少年宫主赛场", "高新分赛场", "新都分赛场" }, rows.Select(r => r.GetComponent<ItemInfo>().value));
        Assert.Equal(new[] { "1.1km", "8.9km", "20.0km" }, rows.Select(r => r.transform.Find("Item0/Distance").GetComponent<UILabel>().text));

        Assert.True(UICamera.Tap(rows[1].gameObject));
        Harness.Until(() => Current<ActivitySignUp>() == signUp, "back on the sign-up");
        Still();
        Assert.Equal(3L, UserAccountInformation.regPlace);
        Assert.Equal("高新分赛场", signUp.place.text);
    }
}
