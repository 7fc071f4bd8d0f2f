using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Harness;

/// <summary>
/// Prefabs of the "mine" jobs' tests (lists, album, fans, messages): the top-bar children those pages add and
/// the pieces of a UIList page, each with the children and components their scripts look up.
/// </summary>
public static class MinePrefabs
{
    /// <summary>Registers a top-bar child under CommonPrefabs/YXTopbar/name.</summary>
    public static GameObject TopBar(string name, Action<GameObject> build = null, params Type[] components)
    {
        return Harness.Asset("CommonPrefabs/YXTopbar/" + name, build, components);
    }

    /// <summary>Title and back button, which every page adds, and the lists' "loading more" hint.</summary>
    public static void TitleAndBack()
    {
        using (EngineLoop.BuildingAssets())
        {
            var loading = new GameObject("LoadingItems", typeof(UIWidget));
            Harness.Child(loading, "Label", typeof(UILabel));
            Resources.Register("CommonPrefabs/LoadingItems", loading);
        }
        TopBar("TopTitle", null, typeof(UILabel), typeof(TopTitle));
        TopBar("TopBtnBack", null, typeof(BoxCollider), typeof(TopBtnBack));
    }

    /// <summary>A two-tab strip (参加 / 收藏): each tab's child 0 is its selected marker.</summary>
    public static void TopTabControl()
    {
        TopBar("MyTopTabControl", go =>
        {
            var tabs = go.AddComponent<MyTopTabControl>();
            tabs.topButtons = new List<GameObject>();
            foreach (var name in new[] { "Join", "Collect" })
            {
                var tab = Harness.Child(go, name, typeof(BoxCollider), typeof(UILabel));
                Harness.Child(tab, "Selected", typeof(UISprite));
                tabs.topButtons.Add(tab);
            }
        });
    }

    /// <summary>A scroll view (clipped panel) under parent holding a list object with the given UIList type and WrapC.</summary>
    public static T List<T>(GameObject parent, string name = "List", int itemSize = 100) where T : UIList
    {
        var view = Harness.Child(parent, "ScrollView", typeof(UIPanel), typeof(UIScrollView));
        view.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        Harness.Child(view, "Drag", typeof(BoxCollider), typeof(UIDragScrollView));
        var panel = view.GetComponent<UIPanel>();
        panel.clipping = UIPanel.Clipping.SoftClip;
        panel.baseClipRegion = new Vector4(0, -500, 720, 1000);
        var list = Harness.Child(view, name, typeof(T), typeof(WrapC));
        list.GetComponent<WrapC>().itemSize = itemSize;
        return list.GetComponent<T>();
    }

    /// <summary>Drags the list's scroll view up by `distance` (a finger moving up: later rows come into view).</summary>
    public static void DragUp(UIList list, float distance)
    {
        var drag = list.transform.parent.Find("Drag").gameObject;
        for (float done = 0; done < distance; done += 100)
        {
            UICamera.Drag(drag, new Vector2(0, 100), 2);
            Harness.Frames(0.1f);
        }
    }

    /// <summary>A list row: a container holding `count` item objects built by `item`.</summary>
    public static GameObject Row(int count, Action<GameObject> item)
    {
        using (EngineLoop.BuildingAssets())
        {
            var row = new GameObject("Row");
            for (int i = 0; i < count; i++)
            {
                var go = Harness.Child(row, "Item" + i, typeof(BoxCollider), typeof(UIWidget));
                go.transform.localPosition = new Vector3(i * 300, 0, 0);
                item(go);
            }
            return row;
        }
    }

    /// <summary>The list's empty-state view: a widget with a "Btn" child.</summary>
    public static GameObject Empty()
    {
        using (EngineLoop.BuildingAssets())
        {
            var go = new GameObject("Empty", typeof(UIWidget));
            Harness.Child(go, "Btn", typeof(BoxCollider));
            return go;
        }
    }

}
