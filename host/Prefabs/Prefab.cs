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

    /// <summary>A prefab with the components given, named after the path's last part and registered under path (null: not registered).</summary>
    public static GameObject Asset(string path, Action<GameObject> build = null, params Type[] components)
    {
        return Asset(path, path.Split('/').Last(), build, components);
    }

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
}
