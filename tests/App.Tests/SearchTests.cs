using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class SearchTests
{
    const string ResultPage = "Home/SearchResultPage";

    /// <summary>Opens the search result page of the type for the city; the app started on a probe page.</summary>
    static SearchResult Open(long cityId, string cityName, SearchTypeEnum type)
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        UserAccountInformation.cityId = cityId;
        UserAccountInformation.currentCityName = cityName;
        Harness.Frames(0.5f);
        // as Home's find-organisation / course / discount-course buttons open it
        PageJump.ToPage(ResultPage, new Dictionary<string, object> { { "type", type } });
        SearchResult result = null;
        Harness.Until(() => (result = Object.FindObjectOfType<SearchResult>()) != null && Searches() == 1 && Http.queueSize() == 0, "first search");
        return result;
    }

    static int Searches()
    {
        return Harness.Served().Count(l => l == "POST search/q.do -> ok");
    }

    /// <summary>The texts of the named label on the list's active rows, top row first.</summary>
    static List<string> Names(SearchResult page, string label = "LabelOrgName")
    {
        return page.listContainer.GetComponentsInChildren<SearchItemDataScript>().Where(c => c.gameObject.activeInHierarchy)
            .OrderByDescending(c => c.transform.position.y)
            .Select(c => c.transform.Find(label).GetComponent<UILabel>().text).ToList();
    }

    static void Search(string keyword)
    {
        var box = Object.FindObjectOfType<TopInputSearch>();
        box.KeyWord.parent.GetComponent<UIInput>().value = keyword;
        int before = Searches();
        UICamera.Tap(box.transform.Find("Search").gameObject);
        Harness.Until(() => Searches() == before + 1 && Http.queueSize() == 0, "search " + keyword);
        Harness.Frames(0.2f);
    }

    [Fact]
    public void KeywordFindsTheCitysOrganisationsTabsSwitchTypeAndNoMatchShowsTheEmptyView()
    {
        var page = Open(13, "上海市", SearchTypeEnum.org);
        Assert.Equal(new[] { "上海小提琴培训中心", "上海少儿钢琴培训中心", "静安芭蕾舞学校" }, Names(page));

        Search("培训中心");
        Assert.Equal(new[] { "上海小提琴培训中心", "上海少儿钢琴培训中心" }, Names(page));

        // the course tab searches the city's courses (without the keyword) and shows course rows
        var bar = Object.FindObjectOfType<SearchTopBar2>();
        UICamera.Tap(bar.menuButtons[1]);
        Harness.Until(() => Searches() == 3 && Http.queueSize() == 0, "course search");
        Harness.Frames(0.2f);
        Assert.Equal(new[] { "小提琴一对一", "少儿钢琴集体课" }, Names(page, "LabelKechenName"));
        Assert.Equal(new[] { "上海小提琴培训中心", "上海少儿钢琴培训中心" }, Names(page, "LabelOrgName"));

        Search("钢琴");
        Assert.Equal(new[] { "少儿钢琴集体课" }, Names(page, "LabelKechenName"));

        Search("不存在的名字");
        Assert.Empty(page.listContainer.GetComponentsInChildren<SearchItemDataScript>());
        Assert.NotNull(page.listContainer.transform.Find("EmptyResult(Clone)"));
    }

    [Fact]
    public void WithoutACityTheSearchSaysSoAndLeavesNoLoadingShown()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        UserAccountInformation.cityId = null;
        Harness.Frames(0.5f);
        PageJump.ToPage(ResultPage, new Dictionary<string, object> { { "type", SearchTypeEnum.org } });
        Harness.Until(() => Harness.Messages().Contains("城市参数错误"), "city refused");
        Assert.DoesNotContain(Object.FindObjectsOfType<HttpLoading>(), l => l.isShow);
        Assert.Equal(0, Searches());
    }

    [Fact]
    public void ScrollingToTheEndOfFiftyAsksForPageTwoAndAppendsIt()
    {
        const long city = 120;
        var store = Harness.Server.Store;
        var added = new List<JObject>();
        lock (store.Sync)
        {
            for (int i = 1; i <= 55; i++)
            {
                added.Add(store.Insert("organizations", new JObject { ["name"] = "测试琴行" + i.ToString("D2"), ["city"] = city, ["addr"] = "测试路" + i }));
            }
        }
        try
        {
            var page = Open(city, "测试市", SearchTypeEnum.org);
            var names = Names(page);
            Assert.Equal("测试琴行01", names[0]);
            Assert.Equal(16, names.Count);

            var row = page.listContainer.GetComponentInChildren<SearchItemDataScript>().gameObject;
            // up to row 26: the list asks for page 2 once fewer than 25 loaded rows are left below
            for (int i = 0; i < 26 && Searches() == 1; i++)
            {
                UICamera.Drag(row, new Vector2(0, 192), 4);
                Harness.Frames(0.05f);
            }
            Harness.Until(() => Searches() == 2 && Http.queueSize() == 0, "page 2");
            Harness.Frames(0.2f);
            for (int i = 0; i < 40; i++)
            {
                UICamera.Drag(row, new Vector2(0, 192), 4);
                Harness.Frames(0.05f);
            }
            names = Names(page);
            Assert.Equal("测试琴行55", names.Last());
            Assert.Contains("测试琴行51", names);
            Assert.Equal(2, Searches());
        }
        finally
        {
            lock (store.Sync) store.Table("organizations").RemoveAll(o => added.Contains(o));
        }
    }

    [Fact]
    public void OpportunitySearchShowsItsSampleCellsAndItsKeywordBoxSearchesNothing()
    {
        Harness.Start("Test/Main", () => Harness.Page("Test/Main", typeof(ProbePage), YXPageType.Normal));
        Harness.Frames(0.5f);
        PageJump.ToPage("Chance/OppSearch", null);
        OppSearch opp = null;
        Harness.Until(() => (opp = Object.FindObjectOfType<OppSearch>()) != null && opp.gridContainer.transform.childCount > 0, "opportunity search");
        Harness.Frames(0.5f);
        Assert.Equal(18, opp.gridContainer.transform.childCount);
        Assert.Equal(18, opp.containerHistory.transform.childCount);

        var errors = new List<string>();
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception || type == LogType.Error) errors.Add(text); };
        Application.logMessageReceived += log;
        try
        {
            // no result page here to search on: the keyword box does nothing
            var box = Object.FindObjectOfType<TopInputSearch>();
            box.KeyWord.parent.GetComponent<UIInput>().value = "钢琴";
            UICamera.Tap(box.transform.Find("Search").gameObject);
            Harness.Frames(0.5f);
            Assert.Empty(errors);
            Assert.Equal(0, Searches());

            UICamera.Tap(opp.transform.Find("HistorySearch/Clean").gameObject);
            Harness.Frames(0.1f);
            Assert.Equal(0, opp.containerHistory.transform.childCount);

            UICamera.Tap(opp.gridContainer.transform.GetChild(3).Find("Label").gameObject);
            OppConditionSearch cond = null;
            Harness.Until(() => (cond = Object.FindObjectOfType<OppConditionSearch>()) != null && cond.gridContainer.transform.childCount == 5, "condition search");
            Assert.Equal(new[] { "星河学堂活动", "晨光学苑活动", "云帆书院活动", "远山画室活动", "松石艺校活动" },
                Enumerable.Range(0, 5).Select(i => cond.gridContainer.transform.GetChild(i).Find("Name").GetComponent<UILabel>().text));
            Assert.Empty(errors);
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
    }
}
