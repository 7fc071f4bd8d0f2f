/*
 * Tests the Home page against the in-process test server. OpenHome starts a scene with probe
 * pages, sets the city fields on UserAccountInformation, jumps to Home and waits until the
 * recommended-organisation request has been served. Rows reads the names shown in the list.
 * ServerOrgNames builds the expected names from the store's organizations table. Opened waits for
 * a page path before it fetches that page's component. The account fields and the server store are
 * shared static state, so the test that inserts organisations removes them again in a finally
 * block.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The Home page — banners, ad buttons, activity types, professions and the recommended organisations of
/// the current city; banner taps.
/// </summary>
public class HomeTests
{
    /// <summary>Starts the app, sets the city as CityList does, and opens Home through PageJump.</summary>
    static Home OpenHome(string cityName, long cityId)
    {
        // The callback registers both probe pages before the scene runs: Test/Start is the first
        // page, and Test/Other is a page that a later test opens over Home.
        var scene = Harness.Start("Test/Start", () =>
        {
            Harness.Page("Test/Start", typeof(ProbePage), YXPageType.Normal);
            Harness.Page("Test/Other", typeof(ProbePage));
        });
        // The root's children may not exist yet, so the null-conditional keeps the condition false
        // instead of throwing until the probe reports exactly one open.
        Harness.Until(() => scene.frame.GetCurrentYXPageRoot().GetComponentInChildren<ProbePage>()?.openCount == 1, "start page open");
        Harness.Frames(0.5f);
        // Home needs these fields set before the jump; the city-change test shows that Home asks
        // again with whatever city they hold when it is shown again.
        UserAccountInformation.currentCityName = cityName;
        UserAccountInformation.cityId = cityId;
        PageJump.ToPage("Home/Home", null);
        // The component is taken right after the jump, before its data arrives. Waiting on the
        // served log only proves the request was answered, so callers wait for the rows
        // themselves.
        var home = scene.frame.GetCurrentYXPageRoot().GetComponentInChildren<Home>();
        Harness.Until(() => Harness.Served().Contains("POST organization/hotOrganization.do -> ok"), "recommended organisations asked");
        return home;
    }

    static List<string> Rows(Home home)
    {
        // Each SearchItemDataScript row is read through its LabelOrgName child, in the order the
        // hierarchy returns them.
        var rows = home.listContainer.GetComponentsInChildren<SearchItemDataScript>();
        return rows.Select(r => r.transform.Find("LabelOrgName").GetComponent<UILabel>().text).ToList();
    }

    static List<string> ServerOrgNames(long city)
    {
        // The long? casts let rows without a city or click count be compared without throwing.
        // With clicks 100, missing and 50, the order is 100, 50, then the missing one counted as
        // 0. Ties keep table order because OrderByDescending is stable.
        return Harness.Server.Store.Table("organizations").Where(o => (long?)o["city"] == city)
            .OrderByDescending(o => (long?)o["click"] ?? 0).Select(o => (string)o["name"]).ToList();
    }

    static T Opened<T>(string path) where T : YXPage
    {
        // Waiting on the frame's current path, not on a component existing, makes sure the
        // component returned belongs to the page now on top.
        Harness.Until(() => YXFrame.Instanse().GetCurrmentPagePath() == path, path + " open");
        return YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<T>();
    }

    [Fact]
    public void HomeShowsBannersAdsAndTheCitysOrganisationsAndBannerTapsOpenTheirPages()
    {
        var home = OpenHome("成都", 126);
        var expected = ServerOrgNames(126);
        Harness.Until(() => Rows(home).Count == expected.Count, "recommended rows shown");
        // With zero or one row, the order comparison below would pass whatever the sorting, so at
        // least two rows are required.
        Assert.True(expected.Count >= 2);
        Assert.Equal(expected, Rows(home));
        var others = Harness.Server.Store.Table("organizations").Where(o => (long?)o["city"] != 126).Select(o => (string)o["name"]);
        // No shown row may carry the name of an organisation from another city.
        Assert.Empty(Rows(home).Intersect(others));

        var banner = home.GetComponentInChildren<BannerSelectState>();
        // The banner keeps one texture per row of the banners table.
        Assert.Equal(Harness.Server.Store.Table("banners").Count, banner.texList.Count);
        Harness.Until(() => banner.texList.All(t => t.GetComponent<UITexture>().mainTexture != null), "banner pictures shown");
        Harness.Until(() => home.guangGaoButtons.All(b => b.GetComponent<UITexture>().mainTexture != null), "ad buttons shown");
        // Both static lists stay null until Home's answers for them have been handled.
        Harness.Until(() => UserAccountInformation.listProfession != null && UserAccountInformation.actTypeList != null, "professions and activity types kept");
        Assert.Equal(Harness.Server.Store.Table("professions").Select(p => (string)p["name"]), UserAccountInformation.listProfession.Select(p => p.name));
        Assert.Equal(Harness.Server.Store.Table("activityTypes").Count, UserAccountInformation.actTypeList.Count);
        // the opening ad is shown once
        Harness.Until(() => Object.FindObjectsOfType<Ad>().Any(a => a.closeBtn.activeSelf), "opening ad played");
        // The flag reads false once the ad has been shown.
        Assert.False(Settings.ShowAD);

        // banner 1 (type 机构) is centred: a tap opens the organisation with its id (the page shows organisation 3)
        UICamera.Tap(banner.texList[0]);
        var org = Opened<OrgDetail2>("Org/OrgDetail2.0/OrgDetail2.0");
        var name = (string)Harness.Server.Store.FindById("organizations", 3)["name"];
        Harness.Until(() => org.orgName.text == name, "organisation 3 shown");
        YXFrame.Instanse().Back();
        // Unity's overloaded == makes a destroyed component equal null, so this waits until Back
        // has destroyed the detail page and Home is active again.
        Harness.Until(() => org == null && home.gameObject.activeInHierarchy, "back home");

        // banner 3 (type 活动) opens the activity detail page that the rest of the app opens
        Assert.True(UICamera.Drag(banner.texList[0], new Vector2(-1500, 0)));
        Harness.Until(() => banner.Container.centeredObject == banner.texList[2], "third banner centred");
        UICamera.Tap(banner.texList[2]);
        var activity = Opened<ActivityDetail2>("ActivityDetail/ActivityDetail2");
        Harness.Until(() => activity.actName.text == "少儿钢琴演奏大赛", "activity 1 shown");
        YXFrame.Instanse().Back();
        Harness.Until(() => activity == null && home.gameObject.activeInHierarchy, "back home again");

        // banner 2 (type 资讯) opens the web page, which finds the news item it names
        Assert.True(UICamera.Drag(banner.texList[2], new Vector2(750, 0)));
        Harness.Until(() => banner.Container.centeredObject == banner.texList[1], "second banner centred");
        UICamera.Tap(banner.texList[1]);
        // This page is checked only through the served log, because the banner's news item is
        // looked up with that request.
        Harness.Until(() => Harness.Served().Contains("POST informationImg/getInformation.do -> ok"), "news item found");
        YXFrame.Instanse().Back();
        Harness.Until(() => Object.FindObjectOfType<WebPage>() == null && home.gameObject.activeInHierarchy, "back home a third time");

        // the second ad button holds the ad of position 1 (测评)
        UICamera.Tap(home.guangGaoButtons[1]);
        Assert.NotNull(Opened<EvaluatePage>("Evaluate/EvaluatePage"));
    }

    [Fact]
    public void ChangingToACityWithoutOrganisationsEmptiesTheList()
    {
        var home = OpenHome("成都", 126);
        Harness.Until(() => Rows(home).Count == ServerOrgNames(126).Count, "recommended rows shown");
        // Opening the other probe page hides Home without destroying it, so the home reference
        // stays valid for the rest of the test.
        PageJump.ToPage("Test/Other", null);
        Opened<ProbePage>("Test/Other");
        Harness.Until(() => !home.gameObject.activeInHierarchy, "Home hidden behind the other page");

        // the city is changed elsewhere (as CityList does); coming back, Home asks for the new city's list
        Assert.Empty(ServerOrgNames(108));
        UserAccountInformation.currentCityName = "南京";
        UserAccountInformation.cityId = 108;
        // Earlier requests from OpenHome are already in the log, so counting them first lets the
        // wait detect exactly one new request.
        int asked = Harness.Served().Count(l => l == "POST organization/hotOrganization.do -> ok");
        YXFrame.Instanse().Back();
        Harness.Until(() => Harness.Served().Count(l => l == "POST organization/hotOrganization.do -> ok") == asked + 1, "new city's list asked");
        // The served log only shows the answer was sent. An empty Http queue means Home has also
        // handled it before the rows are checked.
        Harness.Until(() => Http.queueSize() == 0, "answer handled");
        Assert.Empty(Rows(home));
        // With no rows, the container's widget height falls to zero.
        Assert.Equal(0, home.listContainer.GetComponent<UIWidget>().height);
    }

    [Fact]
    public void ScrollingToTheLastRecommendedRowShowsNoMore()
    {
        var store = Harness.Server.Store;
        var added = new List<JObject>();
        // Writes to the store happen while holding store.Sync, as the removal in the finally block
        // does too.
        lock (store.Sync)
        {
            // Eight organisations in city 130 with clicks from 100 down to 93, so the expected
            // order is their index order, 0 to 7.
            for (int i = 0; i < 8; i++) added.Add(store.Insert("organizations", new JObject { ["name"] = "西安艺术学校" + i, ["city"] = 130, ["click"] = 100 - i }));
        }
        try
        {
            var home = OpenHome("西安", 130);
            // Waiting for exactly eight rows assumes city 130 has no other organisations in the
            // store.
            Harness.Until(() => Rows(home).Count == 8, "eight rows shown");
            // the page body scrolls up and down, as the page root's scroll view does in the app
            home.GetComponentInParent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
            // Drags start on the first row, and the drag reaches the vertical scroll view that the
            // row sits in.
            var row = home.listContainer.transform.GetChild(0).gameObject;
            // Only an active label counts, because the end-of-list label can exist while it is
            // hidden.
            System.Func<bool> noMore = () => Object.FindObjectsOfType<UILabel>().Any(l => l.text == "没有更多了" && l.gameObject.activeInHierarchy);

            // A 100-pixel drag near the top must not yet reveal the end-of-list label.
            Assert.True(UICamera.Drag(row, new Vector2(0, 100)));
            Harness.Frames(0.5f);
            Assert.False(noMore());
            // swipes up to the end of the list (the view stops there)
            for (int i = 0; i < 4; i++)
            {
                // Four drags of 300 pixels add 1200 pixels to the first 100, which is enough to
                // reach the end of eight rows.
                UICamera.Drag(row, new Vector2(0, 300));
                Harness.Frames(0.5f);
            }
            Assert.True(noMore());
        }
        finally
        {
            // This runs even when an assertion fails, so tests that compare against the
            // organizations table see its original rows again.
            lock (store.Sync) foreach (var o in added) store.Table("organizations").Remove(o);
        }
    }
}
