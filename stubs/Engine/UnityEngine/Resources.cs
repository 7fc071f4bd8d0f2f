// Stand-in for Unity's Resources: no assets exist; Load returns what the host or a test registered under that path.
// Register(path, asset) is stand-in API; a registered GameObject tree becomes an asset (see EngineLoop.BuildingAssets).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject g) EngineLoop.SetAsset(g, true);
            assets[path] = asset;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (path == null || !assets.TryGetValue(path, out var a) || a == null) return null;
            if (type.IsInstanceOfType(a)) return a;
            if (a is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var r = new List<T>();
            foreach (var p in assets)
                if (p.Key == path || p.Key.StartsWith(path.TrimEnd('/') + "/")) { var o = Load(p.Key, typeof(T)); if (o != null) r.Add((T)o); }
            return r.ToArray();
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        public static void UnloadAsset(Object assetToUnload) { }

        internal static void Clear() { assets.Clear(); }
    }
}
