using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Building blocks of the app's own prefabs (its page, bar and row views, which Unity loads from the app's
/// Resources folder): each is built in code, in its plainest working form, as an asset, and registered in the
/// stand-in Resources under the path the app loads it by. A prefab held only in a field is built the same way
/// with no path.
/// </summary>
public static class Prefab
{
    /// <summary>A page prefab (YXPageInfo and the page script) under PagePrefabs/path.</summary>
    public static GameObject Page(string path, Type script, YXPageType type = YXPageType.SubPage, Action<GameObject> build = null)
    {
        return Asset("PagePrefabs/" + path, go =>
        {
            go.AddComponent<YXPageInfo>().pageType = type;
            go.AddComponent(script);
            build?.Invoke(go);
        });
    }

    /// <summary>A prefab with the components given, named after the path's last part and registered under path.</summary>
    public static GameObject Asset(string path, Action<GameObject> build = null, params Type[] components)
    {
        return Asset(path, path.Split('/').Last(), build, components);
    }

    /// <summary>A prefab named name, registered under path (null: a prefab held only in a field).</summary>
    public static GameObject Asset(string path, string name, Action<GameObject> build, params Type[] components)
    {
        using (EngineLoop.BuildingAssets())
        {
            var go = new GameObject(name, components);
            build?.Invoke(go);
            if (path != null)
            {
                Resources.Register(path, go);
            }
            return go;
        }
    }

    /// <summary>A top-bar child that pages add with AddTopBarChild(name).</summary>
    public static GameObject TopBar(string name, Action<GameObject> build = null, params Type[] components)
    {
        return Asset("CommonPrefabs/YXTopbar/" + name, build, components);
    }

    /// <summary>A bottom-bar child that pages add with AddBottomBarChild(name).</summary>
    public static GameObject BottomBar(string name, Action<GameObject> build = null, params Type[] components)
    {
        return Asset("CommonPrefabs/YXBottombar/" + name, build, components);
    }

    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        return StartScene.Child(parent, name, components);
    }

    public static UILabel Label(GameObject parent, string name, string text = null)
    {
        var label = Child(parent, name, typeof(UILabel)).GetComponent<UILabel>();
        if (text != null)
        {
            label.text = text;
        }
        return label;
    }

    /// <summary>A button: a sprite with a collider, and the components given.</summary>
    public static GameObject Button(GameObject parent, string name, params Type[] more)
    {
        return Child(parent, name, new[] { typeof(BoxCollider), typeof(UISprite) }.Concat(more).ToArray());
    }

    /// <summary>A text field: an input (with collider) whose label is its child "Label".</summary>
    public static UIInput Input(GameObject parent, string name)
    {
        var go = Child(parent, name, typeof(UIWidget), typeof(BoxCollider), typeof(UIInput));
        var input = go.GetComponent<UIInput>();
        input.label = Label(go, "Label");
        return input;
    }

    /// <summary>
    /// A list object (script T with WrapC) in a clipped vertical scroll view "ScrollView" under parent, beside a
    /// "Drag" collider that drags it; direct: the list is parent's own child and scrolls with the page body.
    /// </summary>
    public static T List<T>(GameObject parent, int itemSize, string name = "List", bool direct = false) where T : Component
    {
        if (!direct)
        {
            parent = Child(parent, "ScrollView", typeof(UIPanel), typeof(UIScrollView));
            var panel = parent.GetComponent<UIPanel>();
            panel.clipping = UIPanel.Clipping.SoftClip;
            panel.baseClipRegion = new Vector4(0, -500, 720, 1000);
            parent.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
            Child(parent, "Drag", typeof(BoxCollider), typeof(UIDragScrollView));
        }
        var list = Child(parent, name, typeof(T), typeof(WrapC));
        list.GetComponent<WrapC>().itemSize = itemSize;
        return list.GetComponent<T>();
    }

    /// <summary>A list row prefab: a container with `count` items (collider and widget) built by `item`, `spacing` apart.</summary>
    public static GameObject Row(int count, Action<GameObject> item, int spacing = 170, params Type[] rowComponents)
    {
        using (EngineLoop.BuildingAssets())
        {
            var row = new GameObject("Row", rowComponents);
            for (int i = 0; i < count; i++)
            {
                var go = Child(row, "Item" + i, typeof(BoxCollider), typeof(UIWidget));
                go.transform.localPosition = new Vector3(i * spacing, 0, 0);
                item(go);
            }
            return row;
        }
    }

    /// <summary>The empty-result view the lists add: a sprite with a label and a button "Btn".</summary>
    public static GameObject Empty()
    {
        return Asset(null, "Empty", go =>
        {
            Label(go, "Label");
            Child(go, "Btn", typeof(BoxCollider));
        }, typeof(UISprite));
    }
}
