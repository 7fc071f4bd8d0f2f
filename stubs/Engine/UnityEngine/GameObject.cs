// Stand-in for Unity's UnityEngine.GameObject: a named node holding a Transform and components.
// A GameObject created inside `using (EngineLoop.BuildingAssets())` (or registered with Resources.Register) is an asset:
// its components get no messages and GameObject.Find / FindObjectOfType do not see it; Instantiate of it gives a live copy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform tr;
        internal bool isAsset;
        internal bool selfActive = true;
        string objectTag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, EngineLoop.buildingAssets > 0) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            EngineLoop.allObjects.Add(this);
        }

        public Transform transform { get { Check(); return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here. Unity throws a UnityException when the tag is not defined
        /// in the tag manager, and its FindGameObjectsWithTag also throws for an undefined tag.
        /// </summary>
        public string tag { get { return objectTag; } set { objectTag = value; } }
        /// <summary>
        /// Any int is stored here; Unity accepts layers 0 to 31 only and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy { get { return selfActive && (tr.parentT == null || tr.parentT.go.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool CompareTag(string t) { return objectTag == t; }

        public void SetActive(bool value)
        {
            Check();
            if (selfActive == value) return;
            selfActive = value;
            EngineLoop.Refresh(this);
        }

        void Check()
        {
            if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Check();
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            EngineLoop.Refresh(this);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            Check();
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        /// <summary>
        /// This overload, like GetComponents, skips the destroyed check. Unity throws
        /// MissingReferenceException when a destroyed GameObject is used this way.
        /// </summary>
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { return GetComponentsList(typeof(T)).ConvertAll(c => (T)(object)c).ToArray(); }
        public Component[] GetComponents(Type type) { return GetComponentsList(type).ToArray(); }
        List<Component> GetComponentsList(Type type)
        {
            var r = new List<Component>();
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
            return r;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var all = InChildren(type, includeInactive, true);
            return all.Count > 0 ? all[0] : null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return InChildren(typeof(T), includeInactive, false).ConvertAll(c => (T)(object)c).ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren(false, result); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return InChildren(type, includeInactive, false).ToArray(); }

        List<Component> InChildren(Type type, bool includeInactive, bool firstOnly)
        {
            Check();
            var r = new List<Component>();
            Collect(this, type, includeInactive, firstOnly, r);
            return r;
        }
        static void Collect(GameObject g, Type type, bool includeInactive, bool firstOnly, List<Component> r)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (var c in g.components)
                if (!c.destroyed && type.IsInstanceOfType(c)) { r.Add(c); if (firstOnly) return; }
            foreach (var child in g.tr.children.ToArray())
            {
                Collect(child.go, type, includeInactive, firstOnly, r);
                if (firstOnly && r.Count > 0) return;
            }
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        /// <summary>
        /// Components on inactive objects are returned here too. Unity's GetComponentInParent
        /// without includeInactive looks only at active GameObjects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (var t = transform; t != null; t = t.parentT)
            {
                var c = t.go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            for (var t = transform; t != null; t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy) r.AddRange(t.go.GetComponents<T>());
            return r.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!EngineLoop.SendToObject(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var g in EngineLoop.Subtree(this)) any |= EngineLoop.SendToObject(g, methodName, value, true);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (var t = tr; t != null; t = t.parentT) any |= EngineLoop.SendToObject(t.go, methodName, value, true);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        // Finds an active live object by name, or by path "A/B" (a leading '/' means A is a root).
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (var g in EngineLoop.allObjects.ToArray())
                    if (!g.isAsset && !g.destroyed && g.name == name && g.activeInHierarchy) return g;
                return null;
            }
            bool rooted = name.StartsWith("/");
            var path = name.Trim('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? null : path.Substring(slash + 1);
            foreach (var g in EngineLoop.allObjects.ToArray())
            {
                if (g.isAsset || g.destroyed || g.name != first || (rooted && g.tr.parentT != null)) continue;
                var t = rest == null ? g.tr : g.tr.Find(rest);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (var g in EngineLoop.allObjects.ToArray())
                if (!g.isAsset && !g.destroyed && g.objectTag == tag && g.activeInHierarchy) r.Add(g);
            return r.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
