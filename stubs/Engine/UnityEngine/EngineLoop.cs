// Stand-in for Unity's player loop (not a Unity API): the host and tests drive frames with EngineLoop.Step.
//
// Driving API:
//   EngineLoop.Step(float deltaTime = 1f/30f)  one frame: pending Start, Update, Invoke/coroutines, LateUpdate,
//                                              WaitForEndOfFrame coroutines, pending Destroy, a level that LoadLevel
//                                              asked for, then Input "down/up" flags clear.
//   EngineLoop.Reset()                          destroys every object, clears Resources, in-memory PlayerPrefs, invokes,
//                                              coroutines, Input and Time (Application/Screen settings are kept).
//   using (EngineLoop.BuildingAssets()) { ... } GameObjects created (or Instantiated) inside the scope are assets (prefabs):
//                                              no messages, not found by Find/FindObjectOfType. Register them with
//                                              Resources.Register(path, go). (A tree under an inactive root also stays asleep.)
// Messages are found by name whatever their access (also inherited private ones); an exception in a message or
// coroutine is logged with Debug.LogException and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> allObjects = new List<GameObject>();
        internal static int buildingAssets;
        internal static string pendingLevel;
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
        static bool inStep, endOfFramePhase;

        sealed class Invocation { public MonoBehaviour owner; public string method; public float due; public float rate; }
        sealed class Scope : IDisposable { bool done; public void Dispose() { if (!done) { done = true; buildingAssets--; } } }

        public static IDisposable BuildingAssets() { buildingAssets++; return new Scope(); }

        /// <summary>
        /// Unlike Unity's player loop, a frame here has no FixedUpdate, physics or rendering phase,
        /// and time moves by the deltaTime passed in rather than by the clock.
        /// </summary>
        public static void Step(float deltaTime = 1f / 30f)
        {
            inStep = true; endOfFramePhase = false;
            try
            {
                Time.Advance(deltaTime);
                RunStarts();
                foreach (var mb in LiveBehaviours())
                {
                    if (!mb.live || mb.destroyed) continue;
                    if (!mb.started) { mb.started = true; Call(mb, "Start"); if (!mb.live || mb.destroyed) continue; }
                    Call(mb, "Update");
                }
                RunInvokes();
                RunRoutines(false);
                foreach (var mb in LiveBehaviours())
                    if (mb.live && mb.started && !mb.destroyed) Call(mb, "LateUpdate");
                endOfFramePhase = true;
                RunRoutines(true);
                RunDestroys();
                if (pendingLevel != null) LoadLevel();
            }
            finally
            {
                Input.EndFrame();
                inStep = false; endOfFramePhase = false;
            }
        }

        public static void Reset()
        {
            EndScene();
            foreach (var g in allObjects.ToArray()) MarkDestroyed(g);
            allObjects.Clear();
            routines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            buildingAssets = 0;
            pendingLevel = null;
            Resources.Clear();
            PlayerPrefs.Forget();
            Input.Clear();
            Time.Clear();
            Application.ClearRecords();
        }

        // ---- activation and messages ----

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            var r = new List<MonoBehaviour>();
            foreach (var g in allObjects.ToArray())
            {
                if (g.isAsset || g.destroyed || !g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.live) r.Add(mb);
            }
            return r;
        }

        static void RunStarts()
        {
            for (int round = 0; round < 100; round++)
            {
                var pending = new List<MonoBehaviour>();
                foreach (var mb in LiveBehaviours()) if (!mb.started) pending.Add(mb);
                if (pending.Count == 0) return;
                foreach (var mb in pending)
                    if (mb.live && !mb.started && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            }
        }

        // Ends every object of the current scene, then asks the host for the new one.
        static void LoadLevel()
        {
            string name = pendingLevel;
            pendingLevel = null;
            EndScene();
            Application.RaiseLevelLoad(name);
        }

        // Destroys every scene object (assets stay).
        static void EndScene()
        {
            // Every live root that is not an asset is destroyed here; in Unity, objects passed to
            // DontDestroyOnLoad survive a level load, but no such mark is checked here.
            foreach (var g in allObjects.ToArray())
                if (!g.destroyed && g.tr.parentT == null && !g.isAsset) DestroyNow(g);
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var r = new List<GameObject>();
            void Walk(GameObject g) { r.Add(g); foreach (var c in g.tr.children.ToArray()) Walk(c.go); }
            Walk(root);
            return r;
        }

        // Brings every MonoBehaviour under root to the state its object's activity asks: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject root)
        {
            foreach (var g in Subtree(root))
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb) Sync(mb);
        }

        internal static void Sync(MonoBehaviour mb)
        {
            var g = mb.go;
            if (g == null || g.isAsset || mb.destroyed || g.destroyed) return;
            bool active = g.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed || g.destroyed) return;
                active = g.activeInHierarchy;
            }
            bool want = active && mb.enabledFlag;
            if (want && !mb.live) { mb.live = true; Call(mb, "OnEnable"); }
            else if (!want && mb.live)
            {
                mb.live = false;
                Call(mb, "OnDisable");
            }
            if (!active) StopRoutines(mb, c => true);
        }

        internal static void SetAsset(GameObject root, bool asset)
        {
            foreach (var g in Subtree(root)) g.isAsset = asset;
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out var cached)) return cached;
                MethodInfo found = null;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && found == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 || (withArg && n == 1)) { found = m; if (withArg == (n == 1)) break; }
                    }
                methodCache[key] = found;
                return found;
            }
        }

        // Calls a message by name; returns false when the component has no such method. Exceptions are logged.
        internal static bool Call(Component target, string name, object arg = null, bool withArg = false)
        {
            var m = FindMethod(target.GetType(), name, withArg);
            if (m == null) return false;
            try
            {
                var args = m.GetParameters().Length == 1 ? new[] { arg } : null;
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb && mb.go != null && mb.go.activeInHierarchy)
                    StartRoutine(mb, e, name);
            }
            catch (TargetInvocationException ex) { LogOnce(target, name, ex.InnerException ?? ex); }
            catch (ArgumentException ex) { LogOnce(target, name, ex); }
            return true;
        }

        // A message that throws every frame (an Update) is logged the first time only, to keep the log readable.
        static readonly HashSet<(int, string, string)> logged = new HashSet<(int, string, string)>();
        /// <summary>
        /// Unity logs a throwing message again every time it throws. Here the set is keyed by
        /// instance ID, message name and exception type name, and Reset does not clear it, so the
        /// same failure on the same object stays silent after a Reset.
        /// </summary>
        static void LogOnce(Component target, string name, Exception ex)
        {
            if (logged.Add((target.GetInstanceID(), name, ex.GetType().Name))) Debug.LogException(ex);
        }

        internal static bool SendToObject(GameObject g, string name, object arg, bool withArg)
        {
            bool any = false;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) any |= Call(c, name, arg, withArg);
            return any;
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in routines.ToArray())
                if (c.owner == (object)owner && match(c)) Finish(c);
        }

        static void Finish(Coroutine c) { c.done = true; routines.Remove(c); }

        static void Advance(Coroutine c)
        {
            // Unity sets no step cap. There, a coroutine that keeps yielding nested enumerators
            // without ever waiting hangs. Here Advance stops after 100000 steps and leaves the
            // coroutine waiting on its previous yielded value.
            for (int guard = 0; guard < 100000; guard++)
            {
                if (c.done) return;
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                if (y is WaitForEndOfFrame) c.waitFrame = inStep && !endOfFramePhase ? Time.frameCount - 1 : Time.frameCount;
                return;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                var o = c.owner;
                if (o.destroyed || o.go == null || o.go.destroyed || !o.go.activeInHierarchy) { Finish(c); continue; }
                object w = c.wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame && Time.frameCount > c.waitFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.frameCount > c.waitFrame && Time.time >= c.waitUntil;
                else if (w is Coroutine other) ready = other.done;
                else if (w is WWW www) ready = www.isDone;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = Time.frameCount > c.waitFrame;
                if (ready) Advance(c);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + Math.Max(0f, time), rate = rate });
        }
        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }
        internal static bool HasInvoke(MonoBehaviour owner, string method)
        {
            return invokes.Exists(i => i.owner == (object)owner && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.due) continue;
                if (i.rate < 0) invokes.Remove(i);
                else i.due += Math.Max(i.rate, 0.0001f);
                if (!Call(i.owner, i.method))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is null) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        static void RunDestroys()
        {
            foreach (var p in pendingDestroy.ToArray())
                if (Time.time >= p.Value) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                var tree = Subtree(g);
                foreach (var x in tree)
                    foreach (var c in x.components.ToArray())
                        if (c is MonoBehaviour mb && mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                foreach (var x in tree)
                    foreach (var c in x.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) { Call(mb, "OnDestroy"); }
                if (g.tr.parentT != null) g.tr.SetParentRaw(null);
                foreach (var x in tree) MarkDestroyed(x);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    StopRoutines(mb, c => true);
                    CancelInvokes(mb, null);
                }
                comp.go?.components.Remove(comp);
                comp.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject g)
        {
            foreach (var c in g.components)
            {
                if (c is MonoBehaviour mb) { StopRoutines(mb, x => true); CancelInvokes(mb, null); }
                c.destroyed = true;
            }
            g.destroyed = true;
            allObjects.Remove(g);
        }

        // ---- lookups ----

        internal static List<Object> FindObjects(Type type)
        {
            var r = new List<Object>();
            foreach (var g in allObjects.ToArray())
            {
                if (g.isAsset || g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) r.Add(g);
                foreach (var c in g.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
            }
            return r;
        }

        // ---- Instantiate ----
        // Copies the GameObject tree with its components. Fields are copied by reflection (all instance fields of the
        // component's own classes, private and inherited ones too): engine Objects inside the copied tree are pointed at
        // their copies, arrays and List<T> are copied element by element, [Serializable] classes of the app are copied
        // deeply; values Unity does not serialize (delegates, dictionaries, other classes) keep what the copy's own
        // constructor gave, as in Unity.
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo == null) return original.ShallowCopy();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(srcGo, map);
            copy.name = srcGo.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component oc && !(oc is Transform)) CopyFields(oc, pair.Value, oc.GetType(), map);
            if (parent != null) copy.tr.SetParentRaw(parent);
            if (position.HasValue) copy.tr.position = position.Value;
            if (rotation.HasValue) copy.tr.rotation = rotation.Value;
            bool asset = buildingAssets > 0 || (parent != null && parent.go.isAsset);
            SetAsset(copy, asset);
            if (!asset) Refresh(copy);
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            g.selfActive = src.selfActive;
            map[src] = g;
            map[src.tr] = g.tr;
            g.tr.lp = src.tr.lp; g.tr.lr = src.tr.lr; g.tr.ls = src.tr.ls;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = g;
                if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.tr.children)
            {
                if (child.destroyed) continue;
                var cc = CopyTree(child.go, map);
                cc.tr.SetParentRaw(g.tr);
            }
            return g;
        }

        static readonly Assembly coreLib = typeof(object).Assembly;

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(src);
                    if (IsCopied(v, f.FieldType)) f.SetValue(dst, MapValue(v, map));
                }
        }

        /// <summary>
        /// The runtime type decides here, so a derived [Serializable] instance held in a field of
        /// its base type is copied whole as the derived type. Unity's plain serialization, without
        /// [SerializeReference], uses the declared field type and drops the derived part.
        /// </summary>
        static bool IsCopied(object v, Type declared) { return Kind(v == null ? declared : v.GetType()); }

        // The kinds of values Unity serializes (and so copies on Instantiate).
        static bool Kind(Type t)
        {
            // Here every value type and every array is copied, and CopyFields writes readonly
            // fields too. Unity serializes custom structs only when they are marked
            // [Serializable], and it does not serialize multidimensional arrays or readonly
            // fields.
            if (t.IsValueType || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return AppSerializable(t);
        }
        static bool AppSerializable(Type t) { return t.IsClass && t.Assembly != coreLib && t.IsDefined(typeof(SerializableAttribute), false); }

        static object MapValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            // Because every copy is recorded in map, two fields sharing one [Serializable] object
            // still share one copy. Unity serializes such objects by value, so after Instantiate
            // each field there holds its own copy.
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(MapValue(a.GetValue(i), map), i);
                return na;
            }
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in src) nl.Add(MapValue(e, map));
                return nl;
            }
            if (AppSerializable(t))
            {
                var o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = o;
                CopyFields(v, o, t, map);
                return o;
            }
            return v;
        }
    }
}
