using System.Collections.Generic;
using UnityEngine;
using static Prefab;

/// <summary>
/// The app's prefabs that pages of several modules add: the common top-bar and bottom-bar children, the lists'
/// loading hint, the banner, the drop-down list, the body's pull hints and the missing art (blank placeholders).
/// </summary>
public static class CommonPrefabs
{
    public static void Register()
    {
        // back button: its script on the child "Icon", which several pages look up
        TopBar("TopBtnBack", go => Child(go, "Icon", typeof(UISprite), typeof(BoxCollider), typeof(TopBtnBack)), typeof(UIWidget));
        TopBar("TopTitle", null, typeof(UILabel), typeof(TopTitle));
        TopBar("TopShare", go => Child(go, "Icon", typeof(UISprite), typeof(BoxCollider), typeof(TopShare)), typeof(UIWidget));
        TopBar("TopBtnMenu", null, typeof(UIWidget), typeof(BoxCollider), typeof(TopBtnMenu));
        TopBar("TopBtnCity", go =>
        {
            go.AddComponent<TopBtnCity>().lab = Label(go, "City");
            Child(go, "Icon", typeof(UISprite), typeof(BoxCollider));
        }, typeof(UIWidget));
        BottomBar("BottomMenuBar", MenuBar, typeof(UIWidget));
        BottomBar("ActivityBottomBar", go =>
        {
            var bar = go.AddComponent<ActivityBottomBar>();
            bar.LeftBtn = Button(go, "LeftBtn");
            bar.RightBtn = Button(go, "RightBtn");
            bar.CenterBtn = Button(go, "CenterBtn");
            bar.CenterBtn.SetActive(false);
        }, typeof(UIWidget));
        Asset("CommonPrefabs/LoadingItems", go => Label(go, "Label"), typeof(UIWidget));
        Banner();
        Asset("PagePrefabs/DropdownListControl", go =>
        {
            var drop = go.AddComponent<DropdownListControl>();
            drop.selectedText = Label(go, "SelectedText");
            drop.selectedText.gameObject.AddComponent<BoxCollider>();
            drop.dropdownArrow = Child(go, "Arrow", typeof(UISprite));
            drop.listItemContainer = Child(go, "Items");
            drop.itemPrefab = Child(null, "Item", typeof(UISprite), typeof(BoxCollider));
            drop.itemPrefab.GetComponent<UISprite>().height = 40;
            Label(drop.itemPrefab, "Label");
        }, typeof(BoxCollider));
        // the hints YXBodyScrollView shows while the page body is pulled past its ends
        foreach (var hint in new[] { "CannotDragDown", "CannotDragUp", "UpdateWhenRelease", "UpdateDragUp" })
        {
            Asset("CommonPrefabs/" + hint, go => Label(go, "Label"), typeof(UIWidget));
        }
        // missing art: blank placeholders
        foreach (var texture in new[] { "3", "Textures/loadingSmall", "Textures/loadingBig", "Textures/Activity/pic_default",
            "Textures/Activity/text_default", "Textures/Activity/video_default", "Textures/tempData/机会搜索/数据-01",
            "Textures/tempData/机会搜索/数据-02", "Textures/tempData/机会搜索/数据-03", "Textures/tempData/机会搜索/数据-04",
            "Textures/tempData/机构搜索/数据03" })
        {
            Resources.Register(texture, new Texture2D(8, 8));
        }
    }

    /// <summary>A button: a sprite with a collider and its label "name".</summary>
    static GameObject Button(GameObject parent, string name)
    {
        var go = Child(parent, name, typeof(UISprite), typeof(BoxCollider));
        Label(go, "name");
        return go;
    }

    /// <summary>
    /// The bottom menu: Home, Helper, Activity, Mine, each with "Select" (child 0, shown when chosen) and "UnSelect"
    /// (child 1, the one tapped); labelList pairs each item's normal and selected labels.
    /// </summary>
    static void MenuBar(GameObject go)
    {
        var bar = go.AddComponent<BottomMenuBar>();
        bar.labelList = new List<UILabel>();
        var items = new List<GameObject>();
        foreach (var name in new[] { "Home", "Helper", "Activity", "Mine" })
        {
            var item = Child(go, name);
            var select = Child(item, "Select", typeof(UISprite));
            var unselect = Child(item, "UnSelect", typeof(UISprite), typeof(BoxCollider));
            bar.labelList.Add(Label(unselect, "Label"));
            bar.labelList.Add(Label(select, "Label"));
            select.SetActive(false);
            items.Add(item);
        }
        bar.goHome = items[0];
        bar.goHelper = items[1];
        bar.goActivity = items[2];
        bar.goMine = items[3];
    }

    /// <summary>CommonPrefabs/Banner/Banner 1: a red dot, a sideways clipped scroll view of 720-wide pages centred on a child, one template page and dot.</summary>
    static void Banner()
    {
        Asset("CommonPrefabs/Banner/Banner 1", go =>
        {
            // child 0 holds the small red dot that the news list hides
            Child(Child(go, "Focus"), "RedDot", typeof(UISprite));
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
            var select = go.AddComponent<BannerSelectState>();
            select.Container = container.GetComponent<UICenterOnChild>();
            select.texList = new List<GameObject> { page };
            select.stateList = new List<GameObject> { Child(state, "Dot", typeof(UISprite)) };
            select.State = state;
            select.bannerObject = go;
            var banner = go.AddComponent<BannerScript>();
            banner.bannerScrollViewer = view;
            banner.bannerContainer = container;
        }, typeof(UIWidget));
    }
}
