using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Choosing the city — the picker (Home/SearchCity), the search box with its history
/// (SearchCity/SearchCityInput), the city row (CityList) and the stored city.
/// </summary>
public class CityTests
{
    static StartScene Start()
    {
        var scene = Harness.Start("Test/Start", () => Harness.Page("Test/Start", typeof(ProbePage), YXPageType.Normal));
        Harness.Until(() => scene.frame.GetCurrentYXPageRoot().GetComponentInChildren<ProbePage>()?.openCount == 1, "start page open");
        Harness.Frames(0.5f);
        return scene;
    }

    static T Page<T>(string path) where T : YXPage
    {
        Harness.Until(() => YXFrame.Instanse().GetCurrmentPagePath() == path, path + " open");
        var page = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<T>();
        Harness.Frames(2.5f);
        return page;
    }

    /// <summary>Opens the picker as the page that asks for a city does, then its search box (a tap on the top bar's search field).</summary>
    static SearchCityInput OpenSearch(Dictionary<string, object> data)
    {
        PageJump.ToPage("Home/SearchCity", data, false, true, false);
        var picker = Page<SearchCityScript>("Home/SearchCity");
        Assert.Contains("成都", picker.allCity[2]);
        Assert.True(UICamera.Tap(picker.TopInputSearchCity));
        return Page<SearchCityInput>("SearchCity/SearchCityInput");
    }

    static void Type(SearchCityInput page, string text)
    {
        page.inputValue.GetComponent<UIInput>().value = text;
        Harness.Frames(0.6f);
    }

    /// <summary>The city rows the search page shows, top first (the history with a just-matched name on top).</summary>
    static List<string> Shown(SearchCityInput page)
    {
        return page.mGrid.GetComponentsInChildren<CityList>().Select(c => c.GetComponent<UILabel>().text).ToList();
    }

    [Fact]
    public void ATypedCityIsChosenStoredAndFirstInTheHistoryAndComesBackAfterARestart()
    {
        Start();
        NativeStorage.PutObject("historyCity", new List<string> { "北京" });
        var search = OpenSearch(new Dictionary<string, object> { { "isMenu", false } });
        Assert.Equal(new[] { "北京" }, Shown(search));

        // only a whole known name counts: part of a name, or a name the table lacks, adds no row
        Type(search, "成");
        Assert.Equal(new[] { "北京" }, Shown(search));
        Type(search, "火星");
        Assert.Equal(new[] { "北京" }, Shown(search));
        Type(search, "");
        Type(search, "成都");
        Assert.Equal(new[] { "成都", "北京" }, Shown(search));

        var row = search.mGrid.GetComponentsInChildren<CityList>()[0].gameObject;
        Assert.True(UICamera.Tap(row));
        var picker = Page<SearchCityScript>("Home/SearchCity");
        Assert.Equal("成都", UserAccountInformation.currentCityName);
        Assert.Equal(126L, UserAccountInformation.cityId);
        Assert.Equal("成都", picker.currentCity.text);
        Assert.Equal("成都", NativeStorage.GetObject<string>("cityName"));
        Assert.Equal(126L, NativeStorage.GetObject<long?>("cityId"));
        Assert.Equal(new[] { "北京", "成都" }, NativeStorage.GetObject<List<string>>("historyCity"));

        // the same phone starts the app again: the frame reads the stored city back
        Harness.Start("Test/Start", () => Harness.Page("Test/Start", typeof(ProbePage), YXPageType.Normal), Application.persistentDataPath);
        Assert.Equal("成都", UserAccountInformation.currentCityName);
        Assert.Equal(126L, UserAccountInformation.cityId);
    }

    [Fact]
    public void AHistoryCityChosenForTheSearchResultsGoesBackToThem()
    {
        Start();
        NativeStorage.PutObject("historyCity", new List<string> { "成都", "广州" });
        // the search results page opens the picker with ToPage 2 when no city is set
        var search = OpenSearch(new Dictionary<string, object> { { "ToPage", 2 } });
        Assert.Equal(new[] { "广州", "成都" }, Shown(search));

        Assert.True(UICamera.Tap(search.mGrid.GetComponentsInChildren<CityList>()[0].gameObject));
        var results = Page<SearchResult>("Home/SearchResultPage");
        Assert.Equal("广州", UserAccountInformation.currentCityName);
        Assert.Equal(122L, UserAccountInformation.cityId);
        // opened with ToPage 2: its back button goes back past the search box to the picker
        UICamera.Tap(results.GetComponentInParent<YXPageRoot>().YXTopbar.transform.Find("TopBtnBack(Clone)/Icon").gameObject);
        Harness.Until(() => YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<SearchCityScript>() != null, "back at the picker");
    }

    [Fact]
    public void TheIndexBarJumpsTheCityListToALetter()
    {
        Start();
        PageJump.ToPage("Home/SearchCity", new Dictionary<string, object> { { "isMenu", true } }, false, true, false);
        var picker = Page<SearchCityScript>("Home/SearchCity");
        var bar = YXFrame.Instanse().GetCurrentYXPageRoot().GetComponentInChildren<RightCityOnpress>();
        var body = picker.transform.parent.parent;

        // the finger goes down on the bar and rests on "C"
        bar.OnPress(true);
        Assert.True(bar.ShowBox.activeSelf);
        Harness.Frames(0.1f);
        var c = bar._RightCityLine.First(l => l.GetComponent<UILabel>().text == "C");
        Input.mousePosition = c.item;
        Harness.Frames(0.2f);
        bar.OnPress(false);
        Harness.Frames(1f);

        Assert.Equal(c.position, body.localPosition.y);
        Assert.Equal("C", c.Show.text);
        Assert.False(bar.ShowBox.activeSelf);
    }

    [Fact]
    public void WithoutACityHomeSendsToThePickerAndTheChosenCityFillsHome()
    {
        var scene = Harness.Start("Test/Start", () => Harness.Page("Test/Start", typeof(ProbePage), YXPageType.Normal));
        Harness.Until(() => scene.frame.GetCurrentYXPageRoot().GetComponentInChildren<ProbePage>()?.openCount == 1, "start page open");
        Harness.Frames(0.5f);
        Assert.Null(UserAccountInformation.currentCityName);
        PageJump.ToPage("Home/Home", null);

        // three seconds on, Home's GPS script finds no city and opens the picker
        Harness.Until(() => YXFrame.Instanse().GetCurrmentPagePath() == "Home/SearchCity", "picker opened");
        Assert.Contains("请选择城市", Harness.Messages());
        var picker = Page<SearchCityScript>("Home/SearchCity");
        Assert.True(picker.isMenu);
        Assert.True(UICamera.Tap(picker.TopInputSearchCity));
        var search = Page<SearchCityInput>("SearchCity/SearchCityInput");
        Type(search, "成都");
        Assert.True(UICamera.Tap(search.mGrid.GetComponentsInChildren<CityList>()[0].gameObject));

        var home = Page<Home>("Home/Home");
        Harness.Until(() => home.listContainer.GetComponentsInChildren<SearchItemDataScript>().Length == 3, "the city's organisations shown");
        Assert.Equal("成都", home.GetComponentInParent<YXPageRoot>().YXTopbar.GetComponentInChildren<TopBtnCity>().lab.text);
    }
}
