// Stand-in for the Unity engine (no Unity here): the player loop the host drives. Engine is not a
// Unity class; it is the host's handle on the stand-in (scene registry, frames, reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<(Object obj, float due)> timedDestroys = new List<(Object, float)>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<GameObject> deferred = new List<GameObject>();
        static int deferDepth;
        static int pendingLevel = -1;
        static float fixedAccumulator;

        /// <summary>Real seconds in one frame: every frame is 1/60 s of simulated time.</summary>
        public const float FrameSeconds = 1f / 60f;
        public static bool QuitRequested { get; internal set; }
        internal static int LoadedLevel { get; private set; } = -1;
        internal static string LoadedLevelName { get { return LoadedLevel < 0 ? "" : scenes[LoadedLevel].name; } }
        internal static bool Deferring { get { return deferDepth > 0; } }

        class Invocation { public MonoBehaviour target; public string method; public float due, repeat; }

        /// <summary>Registers the builder of a scene; its index is the order of registration.</summary>
        public static void RegisterScene(string name, Action build) { scenes.Add((name, build)); }
        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.name == name); }
        internal static void RequestLevel(int index) { if (index >= 0 && index < scenes.Count) pendingLevel = index; }

        /// <summary>Marks a GameObject as an asset (a prefab): it never runs and is only cloned.</summary>
        public static GameObject Prefab(GameObject go) { go.isAsset = true; return go; }
        internal static GameObject Asset(string name) { return objects.FirstOrDefault(o => o.isAsset && !o.destroyed && o.name == name && o.transform.parent == null); }

        /// <summary>Forgets every object, clock, key, timer, connection and screen size, and reads PlayerPrefs from its file again.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) Release(go);
            objects.Clear(); pendingDestroys.Clear(); timedDestroys.Clear(); invokes.Clear(); scenes.Clear();
            deferred.Clear(); deferDepth = 0; pendingLevel = -1; LoadedLevel = -1; fixedAccumulator = 0;
            QuitRequested = false;
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            Network.Reset();
            Screen.Reset();
            Random.seed = 0;
            PlayerPrefs.Reload();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (Deferring) deferred.Add(go);
        }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed && !o.isAsset).ToList(); }

        internal static void BeginDefer() { deferDepth++; }
        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            var created = deferred.ToList();
            deferred.Clear();
            foreach (GameObject go in created)
                if (!go.destroyed && go.activeInHierarchy) Awaken(go);
        }

        static void Awaken(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
                {
                    if (!mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake"); }
                    if (mb.enabled && !mb.destroyed && go.activeInHierarchy) Messages.Call(mb, "OnEnable");
                }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour && !Deferring && objects.Contains(c.gameObject) && c.gameObject.activeInHierarchy)
            {
                var mb = (MonoBehaviour)c;
                mb.awoken = true;
                Messages.Call(mb, "Awake");
                if (mb.enabled && !mb.destroyed) Messages.Call(mb, "OnEnable");
            }
        }

        internal static void ActivationChanged(Transform root, List<GameObject> activeBefore)
        {
            if (Deferring) return;
            foreach (Transform t in root.Walk())
            {
                GameObject go = t.gameObject;
                bool was = activeBefore.Contains(go), now = go.activeInHierarchy;
                if (!was && now) Awaken(go);
                else if (was && !now)
                {
                    Coroutines.Stop(go);
                    foreach (Component c in go.components.ToList())
                        if (c is MonoBehaviour mb && mb.awoken && mb.enabled) Messages.Call(mb, "OnDisable");
                }
            }
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (!obj || obj.pendingDestroy && !immediate) return;
            if (immediate) DoDestroy(obj);
            else { obj.pendingDestroy = true; pendingDestroys.Add(obj); }
        }
        internal static void DestroyLater(Object obj, float t) { if (obj) timedDestroys.Add((obj, Time.time + t)); }

        /// <summary>
        /// A Transform passed on its own is passed over without any message, while Unity logs an
        /// error when a Transform is destroyed.
        /// </summary>
        static void DoDestroy(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = go.transform.Walk().Select(t => t.gameObject).ToList();
                foreach (GameObject g in tree)
                {
                    bool active = g.activeInHierarchy;
                    foreach (Component c in g.components.ToList()) Teardown(c, active);
                }
                go.transform.SetParentKeepLocal(null);
                foreach (GameObject g in tree) Release(g);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Teardown(c, c.gameObject.activeInHierarchy);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void Teardown(Component c, bool active)
        {
            if (!(c is MonoBehaviour mb) || !mb.awoken || mb.destroyed) return;
            if (active && mb.enabled) Messages.Call(mb, "OnDisable");
            Messages.Call(mb, "OnDestroy");
            Coroutines.Stop(mb, co => true);
            invokes.RemoveAll(i => i.target == mb);
        }

        static void Release(GameObject g)
        {
            foreach (Component c in g.components) c.destroyed = true;
            g.destroyed = true;
            objects.Remove(g);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { target = mb, method = method, due = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method) { return invokes.Any(i => i.target == mb && i.method == method); }

        static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    list.AddRange(go.components.OfType<MonoBehaviour>().Where(m => m.enabled && !m.destroyed));
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Running())
                if (mb && mb.enabled && mb.gameObject.activeInHierarchy) Messages.Call(mb, message);
        }

        static void StartPending()
        {
            foreach (MonoBehaviour mb in Running())
                if (!mb.started && mb.awoken && mb && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Messages.Call(mb, "Start");
                }
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.Advance(FrameSeconds);
            Input.NextFrame();
            Network.Pump();
            StartPending();
            if (Time.fixedDeltaTime > 0)
            {
                fixedAccumulator += Time.deltaTime;
                while (fixedAccumulator >= Time.fixedDeltaTime)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Broadcast("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                }
            }
            StartPending();
            Broadcast("Update");
            Coroutines.Tick();
            foreach (Invocation inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                if (inv.repeat > 0) inv.due += inv.repeat; else invokes.Remove(inv);
                if (inv.target) Messages.Call(inv.target, inv.method);
            }
            Broadcast("LateUpdate");
            Renderer.UpdateVisibility();
            foreach (var td in timedDestroys.Where(d => d.due <= Time.time).ToList())
            {
                timedDestroys.Remove(td);
                Destroy(td.obj, false);
            }
            foreach (Object o in pendingDestroys.ToList()) DoDestroy(o);
            pendingDestroys.Clear();
            if (pendingLevel >= 0) LoadPendingLevel();
        }

        static void LoadPendingLevel()
        {
            int index = pendingLevel;
            pendingLevel = -1;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList()) DoDestroy(go);
            LoadedLevel = index;
            Time.LevelLoaded();
            BeginDefer();
            scenes[index].build();
            EndDefer();
            foreach (MonoBehaviour mb in Running()) Messages.Call(mb, "OnLevelWasLoaded", index);
            AsyncOperation.CompleteAll();
        }

        internal static Object Clone(Object original, Action<Transform> place = null)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            BeginDefer();
            try
            {
                foreach (Transform t in src.transform.Walk())
                {
                    var go = new GameObject(t == src.transform ? src.name + "(Clone)" : t.name);
                    go.active = t.gameObject.active; go.tag = t.gameObject.tag; go.layer = t.gameObject.layer;
                    map[t.gameObject] = go; map[t] = go.transform;
                    if (t != src.transform) go.transform.SetParentKeepLocal((Transform)map[t.parent]);
                    go.transform.localPosition = t.localPosition; go.transform.localRotation = t.localRotation;
                    go.transform.localScale = t.localScale;
                    foreach (Component c in t.gameObject.components)
                        if (!(c is Transform) && !c.destroyed) map[c] = go.AddComponent(c.GetType());
                }
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) Serialization.CopyFields(c, (Component)pair.Value, map);
                var root = ((GameObject)map[src]).transform;
                root.position = src.transform.position; root.rotation = src.transform.rotation;
                place?.Invoke(root);
            }
            finally { EndDefer(); }
            return map[original];
        }
    }

    /// <summary>Finds and calls Unity's message methods by name through reflection.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return cache[(type, name)] = found;
        }

        internal static object Invoke(Component target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
            try { return m.Invoke(target, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        /// <summary>Calls the message if the component has it; a coroutine message is started as one.</summary>
        internal static bool Call(Component target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return false;
            if (Invoke(target, name, arg) is IEnumerator routine && target is MonoBehaviour mb) Coroutines.Start(mb, routine, name);
            return true;
        }
    }
}
