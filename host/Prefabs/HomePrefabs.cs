using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Prefab;

/// <summary>
/// The home module's prefabs: the Home page with its search box, recommended-organisation row and opening ad; the
/// city picker (Home/SearchCity, SearchCity/SearchCityInput) with its bars and city row; the search results page
/// with its bars and rows; the opportunity search pages. Each holds only what its script looks up.
/// </summary>
public static class HomePrefabs
{
    public static void Register()
    {
        Home();
        City();
        Search();
        Opportunity();
    }

    /// <summary>
    /// Home/Home (named "Home": UIRootInit looks for "Home(Clone)") with the GPS city script on its root, and the
    /// top bar's keyword box whose search button calls JumpToSrarch.
    /// </summary>
    static void Home()
    {
        TopBar("TopInputSearchMenu", go =>
        {
            var search = go.AddComponent<TopInputSearchMenu>();
            search.KeyWord = Input(go, "Input").label;
            search.Msg = Child(go, "Msg");
            search.TitleMsg = Label(go, "TitleMsg");
            Button(go, "Search", typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(search, "JumpToSrarch"));
        });

        Page("Home/Home", typeof(global::Home), YXPageType.Normal, go =>
        {
            go.AddComponent<UIWidget>();
            go.AddComponent<GpsCityScript>();
            var home = go.GetComponent<global::Home>();
            home.label = Enumerable.Range(0, 4).Select(i => Label(go, "Title" + i)).ToList();
            home.searchOrgBtn = Button(go, "SearchOrg");
            home.xuanKeBtn = Button(go, "XuanKe");
            home.shitingBtn = Button(go, "Shiting");
            home.guangGaoButtons = Enumerable.Range(0, 4).Select(i => Child(go, "Guanggao" + i, typeof(UITexture), typeof(BoxCollider))).ToList();
            home.listContainer = Child(go, "ListContainer", typeof(UIWidget));
            // a recommended-organisation row (183 high) as SearchItemDataScript fills it
            home.searchOrgPrefab = Asset(null, "SearchOrgItem", row =>
            {
                row.GetComponent<UIWidget>().height = 183;
                OrgItem(row, SearchTypeEnum.org);
                foreach (var name in new[] { "LabelOrgName", "LabelOrgAddress" }) Label(row, name);
            }, typeof(UIWidget), typeof(BoxCollider), typeof(UIDragScrollView));
            home.ad = Asset(null, "Ad", ad =>
            {
                ad.GetComponent<TweenScale>().enabled = false;
                ad.GetComponent<Ad>().closeBtn = Child(ad, "Close", typeof(BoxCollider));
            }, typeof(UITexture), typeof(TweenScale), typeof(Ad));
        });
    }

    /// <summary>
    /// SearchItemDataScript of the given type on go with the badges, the picture and the labels every type fills
    /// (the caller adds the type's own labels).
    /// </summary>
    static SearchItemDataScript OrgItem(GameObject go, SearchTypeEnum type)
    {
        var item = go.AddComponent<SearchItemDataScript>();
        item.itemType = type;
        item.renzheng = Child(go, "Renzheng", typeof(UISprite));
        item.youhui = Child(go, "Youhui", typeof(UISprite));
        item.pinji = Child(go, "Pinji", typeof(UISprite));
        Child(go, "Texture", typeof(UITexture));
        Label(go, "LabelNumSee");
        Label(go, "LabelDistance");
        return item;
    }

    /// <summary>
    /// The city picker: Home/SearchCity (current city, A–Z sections, index bar) and SearchCity/SearchCityInput
    /// (search box and history), their top-bar children and the city row whose button calls CityList.TurntoHome.
    /// </summary>
    static void City()
    {
        TopBar("TopInputSearchCity", go =>
        {
            var input = Child(go, "Input", typeof(UISprite), typeof(BoxCollider), typeof(UIInput));
            input.GetComponent<UIInput>().label = Label(input, "Text");
        }, typeof(UIWidget), typeof(BoxCollider));
        TopBar("RightCityLine", go =>
        {
            var bar = go.AddComponent<RightCityOnpress>();
            bar.ShowBox = Child(go, "ShowBox", typeof(UIWidget));
            var show = Label(bar.ShowBox, "Show");
            bar.Gird = Child(go, "Grid", typeof(UIGrid)).GetComponent<UIGrid>();
            bar.Gird.arrangement = UIGrid.Arrangement.Vertical;
            bar._RightCityLine = new List<RightCityLine>();
            foreach (var letter in new[] { "#" }.Concat("ABCDEFGHIJKLMNOPQRSTUVWXYZ".Select(c => c.ToString())))
            {
                var line = Label(bar.Gird.gameObject, "Line" + letter, letter).gameObject;
                Child(line, "Select", typeof(UISprite));
                var l = line.AddComponent<RightCityLine>();
                l.Show = show;
                l.boundary = 10;
            }
        }, typeof(UIWidget), typeof(BoxCollider));

        var row = Asset(null, "CityListItem", go =>
        {
            var city = go.AddComponent<CityList>();
            city.item = go;
            go.GetComponent<UIButton>().onClick.Add(new EventDelegate(city, "TurntoHome"));
        }, typeof(UILabel), typeof(BoxCollider), typeof(UIButton));

        Page("Home/SearchCity", typeof(SearchCityScript), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<SearchCityScript>();
            // child 2 (CityList) is where the sections start
            page.labelCurrentCity = Child(go, "CurrentCity", typeof(UILabel));
            page.currentCity = page.labelCurrentCity.GetComponent<UILabel>();
            page.hotCityContainer = Child(go, "HotCity");
            page.CityList = Child(go, "CityList").transform;
            page.CityList.localPosition = new Vector3(0, -200, 0);
            page.distance = 10;
            page.AreaGameList = new List<GameObject>();
            page.CityListItem = row;
            page.AreaPart = Asset(null, "AreaPart", area =>
            {
                var head = Child(area, "kindHead");
                Label(head, "TopLabelName");
                Child(head, "Grid", typeof(UIGrid)).GetComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
            }, typeof(UIWidget));
        });

        Page("SearchCity/SearchCityInput", typeof(SearchCityInput), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<SearchCityInput>();
            page.cityList = row;
            page.CityGrid = Asset(null, "CityGrid", grid => grid.GetComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical, typeof(UIGrid));
            page.historycityItem = Asset(null, "HistoryItem", null, typeof(UILabel), typeof(BoxCollider));
            page.historylist = new List<GameObject>();
        });
    }

    /// <summary>
    /// Home/SearchResultPage: the keyword box (its search button calls Srarch) and type tabs it adds to the top bar,
    /// the list with the row of each search type and the empty view.
    /// </summary>
    static void Search()
    {
        TopBar("TopInputSearch", go =>
        {
            var search = go.AddComponent<TopInputSearch>();
            search.KeyWord = Input(go, "Input").label;
            search.Msg = Child(go, "Msg", typeof(UILabel));
            search.label = Label(search.Msg, "Label");
            Button(go, "Search", typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(search, "Srarch"));
        }, typeof(UIWidget));
        TopBar("SearchTopBar2.0", go =>
        {
            var bar = go.AddComponent<SearchTopBar2>();
            bar.menuButtons = new List<GameObject>();
            foreach (var name in new[] { "Org", "Course", "Discount" })
            {
                var button = Child(go, name, typeof(BoxCollider), typeof(UILabel));
                Child(button, "Selected", typeof(UISprite));
                bar.menuButtons.Add(button);
            }
        }, typeof(UIWidget));

        Page("Home/SearchResultPage", typeof(SearchResult), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<SearchResult>();
            var list = List<SearchResultUIList>(go, 192);
            page.listContainer = list.gameObject;
            list.searchResultEmptyUi = Asset(null, "EmptyResult", null, typeof(UISprite));
            page.searchOrgPrefab = SearchRow(SearchTypeEnum.org, "LabelOrgName", "LabelOrgAddress");
            page.searchKechenPrefab = SearchRow(SearchTypeEnum.kechen, "LabelKechenName", "LabelOrgName", "LabelKechenPrice");
            page.searchTehuiKechenPrefab = SearchRow(SearchTypeEnum.tehuikechen, "LabelKechenName", "LabelPrice", "LabelYouhuiDescription");
            page.searchShitingPrefab = SearchRow(SearchTypeEnum.mianfeitiyan, "LabelShitingName", "LabelOrgName", "LabelKechenTime");
            page.lowEmptyGameObject = Child(go, "Low");
        });
    }

    /// <summary>A search result row (a container with one item) of the type, with the type's labels; the item is tapped and drags the list.</summary>
    public static GameObject SearchRow(SearchTypeEnum type, params string[] labels)
    {
        return Row(1, item =>
        {
            item.AddComponent<UIDragScrollView>();
            item.GetComponent<UIWidget>().height = 183;
            item.GetComponent<UIWidget>().width = 700;
            OrgItem(item, type);
            foreach (var label in labels) Label(item, label);
        });
    }

    /// <summary>
    /// Chance/OppSearch (sample keyword cells, recent searches with their "Clean" button) and
    /// Chance/OppConditionSearch (sample organisation cells under the three filter tabs of TopPopupCell).
    /// </summary>
    static void Opportunity()
    {
        TopBar("TopBtnSearch", null, typeof(UIWidget), typeof(BoxCollider));
        TopBar("TopPopupCell", go =>
        {
            foreach (var side in new[] { "Left", "Min", "Right" }) Label(Child(go, side), "Label");
        }, typeof(UIWidget));

        Page("Chance/OppSearch", typeof(OppSearch), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<OppSearch>();
            page.oppListCell = Asset(null, "OppCell", cell => Child(cell, "Label", typeof(UILabel), typeof(BoxCollider)), typeof(UIWidget));
            page.gridContainer = Child(go, "Grid");
            page.containerHistory = Child(go, "History");
            Child(Child(go, "HistorySearch"), "Clean", typeof(UIWidget), typeof(BoxCollider));
        });
        Page("Chance/OppConditionSearch", typeof(OppConditionSearch), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<OppConditionSearch>();
            page.orgSearchCell = Asset(null, "OrgSearchCell", cell =>
            {
                Child(cell, "photo", typeof(UITexture));
                Label(cell, "Name");
                Label(cell, "Summary");
                Child(cell, "BG", typeof(UIWidget), typeof(BoxCollider));
            }, typeof(UIWidget));
            page.gridContainer = Child(go, "Grid");
        });
    }
}
