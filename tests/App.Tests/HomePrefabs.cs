using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Harness;

/// <summary>
/// Prefabs of the home and city jobs' tests: the Home page, the bars it adds (TopBtnCity, TopBtnMenu,
/// TopInputSearchMenu, BottomMenuBar), the common banner, and the city picker pages, each with the children and
/// components their scripts look up.
/// </summary>
public static class HomePrefabs
{

    static GameObject Asset(string path, string name, Action<GameObject> build, params Type[] components)
    {
        using (EngineLoop.BuildingAssets())
        {
            var go = new GameObject(name);
            foreach (var c in components) go.AddComponent(c);
            build?.Invoke(go);
            if (path != null) Resources.Register(path, go);
            return go;
        }
    }

    /// <summary>The Home page with its bars, banner, list row and opening-ad prefabs.</summary>
    public static void Home()
    {
        TopBtnCity();
        Asset("CommonPrefabs/YXTopbar/TopBtnMenu", "TopBtnMenu", null, typeof(UIWidget), typeof(BoxCollider), typeof(TopBtnMenu));
        Asset("CommonPrefabs/YXTopbar/TopInputSearchMenu", "TopInputSearchMenu", go =>
        {
            var s = go.AddComponent<TopInputSearchMenu>();
            var input = Child(go, "Input", typeof(UISprite), typeof(BoxCollider), typeof(UIInput));
            s.KeyWord = Label(input, "KeyWord");
            input.GetComponent<UIInput>().label = s.KeyWord;
            s.Msg = Child(go, "Msg");
            s.TitleMsg = Label(go, "TitleMsg");
        });
        Asset("CommonPrefabs/YXBottombar/BottomMenuBar", "BottomMenuBar", go =>
        {
            var bar = go.AddComponent<BottomMenuBar>();
            var items = new List<GameObject>();
            foreach (var name in new[] { "Home", "Helper", "Activity", "Mine" })
            {
                var item = Child(go, name);
                Child(item, "Select").SetActive(false);
                Child(item, "UnSelect", typeof(UISprite), typeof(BoxCollider));
                items.Add(item);
            }
            bar.goHome = items[0];
            bar.goHelper = items[1];
            bar.goActivity = items[2];
            bar.goMine = items[3];
            bar.labelList = new List<UILabel>();
            for (int i = 0; i < 8; i++) bar.labelList.Add(Label(items[i / 2], "Label" + i));
        });
        Asset("CommonPrefabs/LoadingItems", "LoadingItems", go => Label(go, "Text"), typeof(UIWidget));
        Banner();

        Harness.Page("Home/Home", typeof(global::Home), YXPageType.Normal, go =>
        {
            go.AddComponent<UIWidget>();
            go.AddComponent<GpsCityScript>();
            var home = go.GetComponent<global::Home>();
            home.label = new List<UILabel>();
            for (int i = 0; i < 4; i++) home.label.Add(Label(go, "Title" + i));
            home.searchOrgBtn = Child(go, "SearchOrg", typeof(UISprite), typeof(BoxCollider));
            home.xuanKeBtn = Child(go, "XuanKe", typeof(UISprite), typeof(BoxCollider));
            home.shitingBtn = Child(go, "Shiting", typeof(UISprite), typeof(BoxCollider));
            home.guangGaoButtons = new List<GameObject>();
            for (int i = 0; i < 4; i++) home.guangGaoButtons.Add(Child(go, "Guanggao" + i, typeof(UITexture), typeof(BoxCollider)));
            home.yiwuGenduoObj = Child(go, "YiwuGenduo");
            home.listContainer = Child(go, "ListContainer", typeof(UIWidget));
            home.searchOrgPrefab = OrgRow();
            home.ad = Asset(null, "Ad", ad =>
            {
                ad.GetComponent<TweenScale>().enabled = false;
                ad.GetComponent<Ad>().closeBtn = Child(ad, "Close", typeof(BoxCollider));
            }, typeof(UITexture), typeof(TweenScale), typeof(Ad));
        });
    }

    /// <summary>The city button of the top bar: its label and the "Icon" that is tapped.</summary>
    public static void TopBtnCity()
    {
        Asset("CommonPrefabs/YXTopbar/TopBtnCity", "TopBtnCity", go =>
        {
            go.AddComponent<TopBtnCity>().lab = Label(go, "City");
            Child(go, "Icon", typeof(UISprite), typeof(BoxCollider));
        }, typeof(UIWidget));
    }

    /// <summary>A recommended-organisation row (183 high) as SearchItemDataScript fills it.</summary>
    static GameObject OrgRow()
    {
        return Asset(null, "SearchOrgItem", go =>
        {
            go.GetComponent<UIWidget>().height = 183;
            var item = go.AddComponent<SearchItemDataScript>();
            item.itemType = SearchTypeEnum.org;
            item.renzheng = Child(go, "Renzheng");
            item.youhui = Child(go, "Youhui");
            item.pinji = Child(go, "Pinji");
            foreach (var name in new[] { "LabelOrgName", "LabelNumSee", "LabelOrgAddress", "LabelDistance" }) Label(go, name);
            Child(go, "Texture", typeof(UITexture));
        }, typeof(UIWidget), typeof(BoxCollider), typeof(UIDragScrollView));
    }

    /// <summary>CommonPrefabs/Banner/Banner 1: a sideways clipped scroll view of 720-wide pages centred on a child, one template page and dot.</summary>
    public static void Banner()
    {
        Asset("CommonPrefabs/Banner/Banner 1", "Banner 1", go =>
        {
            var view = Child(go, "BannerScrollView", typeof(UIPanel), typeof(UIScrollView));
            var panel = view.GetComponent<UIPanel>();
            panel.clipping = UIPanel.Clipping.SoftClip;
            panel.baseClipRegion = new Vector4(0, 0, 720, 240);
            view.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Horizontal;
            var container = Child(view, "Container", typeof(UICenterOnChild));
            var page = Child(container, "Texture", typeof(UITexture), typeof(BoxCollider), typeof(UIDragScrollView));
            page.GetComponent<UITexture>().width = 720;
            page.GetComponent<UITexture>().height = 240;
            var state = Child(go, "State");
            var dot = Child(state, "Dot", typeof(UISprite));
            var select = go.AddComponent<BannerSelectState>();
            select.Container = container.GetComponent<UICenterOnChild>();
            select.texList = new List<GameObject> { page };
            select.stateList = new List<GameObject> { dot };
            select.State = state;
            select.bannerObject = go;
            var banner = go.AddComponent<BannerScript>();
            banner.bannerScrollViewer = view;
            banner.bannerContainer = container;
        }, typeof(UIWidget));
    }

    /// <summary>
    /// The city picker: Home/SearchCity (current city, A–Z sections, index bar) and SearchCity/SearchCityInput
    /// (search box and history), their top-bar children and the city row whose button calls CityList.TurntoHome.
    /// </summary>
    public static void City()
    {
        Asset("CommonPrefabs/YXTopbar/TopBtnBack", "TopBtnBack", null, typeof(UIWidget), typeof(BoxCollider), typeof(TopBtnBack));
        Asset("CommonPrefabs/YXTopbar/TopInputSearchCity", "TopInputSearchCity", go =>
        {
            var input = Child(go, "Input", typeof(UISprite), typeof(BoxCollider), typeof(UIInput));
            input.GetComponent<UIInput>().label = Label(input, "Text");
        }, typeof(UIWidget), typeof(BoxCollider));
        Asset("CommonPrefabs/YXTopbar/RightCityLine", "RightCityLine", go =>
        {
            var bar = go.AddComponent<RightCityOnpress>();
            bar.ShowBox = Child(go, "ShowBox", typeof(UIWidget));
            var show = Label(bar.ShowBox, "Show");
            var grid = Child(go, "Grid", typeof(UIGrid));
            bar.Gird = grid.GetComponent<UIGrid>();
            bar.Gird.arrangement = UIGrid.Arrangement.Vertical;
            bar._RightCityLine = new List<RightCityLine>();
            foreach (var letter in new[] { "#" }.Concat("ABCDEFGHIJKLMNOPQRSTUVWXYZ".Select(c => c.ToString())))
            {
                var line = Child(grid, "Line" + letter, typeof(UILabel));
                line.GetComponent<UILabel>().text = letter;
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

        Harness.Page("Home/SearchCity", typeof(SearchCityScript), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<SearchCityScript>();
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

        Harness.Page("SearchCity/SearchCityInput", typeof(SearchCityInput), YXPageType.SubPage, go =>
        {
            var page = go.GetComponent<SearchCityInput>();
            page.cityList = row;
            page.CityGrid = Asset(null, "CityGrid", grid => grid.GetComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical, typeof(UIGrid));
            page.historycityItem = Asset(null, "HistoryItem", null, typeof(UILabel), typeof(BoxCollider));
            page.historylist = new List<GameObject>();
        });
    }
}
