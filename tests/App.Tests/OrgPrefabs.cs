using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Harness;

/// <summary>
/// Prefabs of the search and organisation jobs' tests: the bar children those pages add and the rows of
/// their lists, each with the children and components their scripts look up.
/// </summary>
public static class OrgPrefabs
{

    public static GameObject TopBar(string name, Action<GameObject> build = null, params Type[] components)
    {
        return Asset("CommonPrefabs/YXTopbar/" + name, build, components);
    }

    public static GameObject BottomBar(string name, Action<GameObject> build = null, params Type[] components)
    {
        return Asset("CommonPrefabs/YXBottombar/" + name, build, components);
    }

    /// <summary>Back button, title, share button, and the list's bottom loading hint.</summary>
    public static void Common()
    {
        TopBar("TopBtnBack", null, typeof(UIWidget), typeof(BoxCollider), typeof(TopBtnBack));
        TopBar("TopTitle", null, typeof(UILabel), typeof(TopTitle));
        TopBar("TopShare", go => Child(go, "Btn", typeof(UISprite), typeof(BoxCollider), typeof(TopShare)));
        Asset("CommonPrefabs/LoadingItems", go => Label(go, "Text"), typeof(UIWidget));
    }

    /// <summary>City button, bottom menu, keyword box (with its search button) and the type tabs of the search page.</summary>
    public static void SearchBars()
    {
        TopBar("TopBtnCity", go =>
        {
            go.GetComponent<TopBtnCity>().lab = Label(go, "Label");
            Child(go, "Icon", typeof(BoxCollider));
        }, typeof(TopBtnCity));
        BottomBar("BottomMenuBar", go =>
        {
            var bar = go.GetComponent<BottomMenuBar>();
            bar.labelList = new List<UILabel>();
            var items = new List<GameObject>();
            foreach (var name in new[] { "Home", "Helper", "Activity", "Mine" })
            {
                var item = Child(go, name);
                bar.labelList.Add(Label(Child(item, "UnSelect", typeof(UISprite)), "Label"));
                bar.labelList.Add(Label(Child(item, "Select", typeof(UISprite), typeof(BoxCollider)), "Label"));
                items.Add(item);
            }
            bar.goHome = items[0]; bar.goHelper = items[1]; bar.goActivity = items[2]; bar.goMine = items[3];
        }, typeof(UIWidget), typeof(BottomMenuBar));
        TopBar("TopInputSearch", go =>
        {
            var search = go.GetComponent<TopInputSearch>();
            var input = Child(go, "Input", typeof(UIWidget), typeof(BoxCollider), typeof(UIInput));
            search.KeyWord = Label(input, "KeyWord");
            input.GetComponent<UIInput>().label = search.KeyWord;
            search.Msg = Child(go, "Msg", typeof(UILabel));
            search.label = Label(search.Msg, "Label");
            Child(go, "Search", typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(search, "Srarch"));
        }, typeof(UIWidget), typeof(TopInputSearch));
        TopBar("SearchTopBar2.0", go =>
        {
            var bar = go.GetComponent<SearchTopBar2>();
            bar.menuButtons = new List<GameObject>();
            foreach (var name in new[] { "Org", "Course", "Discount" })
            {
                var button = Child(go, name, typeof(BoxCollider), typeof(UILabel));
                Child(button, "Selected", typeof(UISprite));
                bar.menuButtons.Add(button);
            }
        }, typeof(UIWidget), typeof(SearchTopBar2));
    }

    /// <summary>A clipped vertical scroll view under parent holding the list object (list type T and WrapC).</summary>
    public static T List<T>(GameObject parent, int itemSize) where T : Component
    {
        var view = Child(parent, "ScrollView", typeof(UIPanel), typeof(UIScrollView));
        var panel = view.GetComponent<UIPanel>();
        panel.clipping = UIPanel.Clipping.SoftClip;
        panel.baseClipRegion = new Vector4(0, -500, 720, 1000);
        view.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        var list = Child(view, "List", typeof(T), typeof(WrapC));
        list.GetComponent<WrapC>().itemSize = itemSize;
        return list.GetComponent<T>();
    }

    /// <summary>
    /// A search result row (a container with one item) for the type: the labels SearchItemDataScript fills, the
    /// three badges, a picture, and a collider that taps the row and drags the list.
    /// </summary>
    public static GameObject SearchRow(SearchTypeEnum type, params string[] labels)
    {
        using (EngineLoop.BuildingAssets())
        {
            var row = new GameObject("Row" + type);
            var item = Child(row, "Item", typeof(UIWidget), typeof(BoxCollider), typeof(UIDragScrollView));
            item.GetComponent<UIWidget>().height = 183;
            item.GetComponent<UIWidget>().width = 700;
            var script = item.AddComponent<SearchItemDataScript>();
            script.itemType = type;
            script.renzheng = Child(item, "Renzheng", typeof(UISprite));
            script.youhui = Child(item, "Youhui", typeof(UISprite));
            script.pinji = Child(item, "Pinji", typeof(UISprite));
            Child(item, "Texture", typeof(UITexture));
            foreach (var label in labels.Concat(new[] { "LabelNumSee", "LabelDistance" }))
            {
                Label(item, label);
            }
            return row;
        }
    }

    /// <summary>The texts of the named label on the active items of type T under parent, top row first.</summary>
    public static List<string> Shown<T>(Component parent, string label) where T : Component
    {
        return parent.GetComponentsInChildren<T>().Where(c => c.gameObject.activeInHierarchy)
            .OrderByDescending(c => c.transform.position.y)
            .Select(c => c.transform.Find(label).GetComponent<UILabel>().text).ToList();
    }

}
