// Stand-in for the game engine (UnityEngine): the frame loop, object lifecycle, coroutines, Invoke,
// Instantiate and deferred Destroy, and the host side that the start and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        class Routine
        {
            public MonoBehaviour owner; public IEnumerator body; public string name; public Coroutine handle;
            public int frame; public object wait; public double until;
        }

        /// <summary>
        /// Every frame lasts exactly this long in real time, and the fixed step uses the same
        /// length. In Unity, frame times vary and the fixed step is a setting of its own.
        /// </summary>
        public const float FrameTime = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Component> tickers = new List<Component>();
        static List<Routine> routines = new List<Routine>();
        static List<Object> doomed = new List<Object>();
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static bool loading;
        static double fixedAcc;
        internal static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        internal static string dataPath = ".";
        internal static int width = 720, height = 1280, frameCount;
        internal static float time, realTime, deltaTime, timeScale = 1;
        internal static Vector2 pointer;
        internal static bool pointerDown, pressed, released, moved;

        /// <summary>Script exceptions, logged as the engine does, and kept here for the host.</summary>
        public static List<string> Errors = new List<string>();
        public static Dictionary<string, Func<string, string>> Hosts = new Dictionary<string, Func<string, string>>();
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToArray(); } }

        static readonly Dictionary<FieldInfo, object> initial = new Dictionary<FieldInfo, object>();

        /// <summary>
        /// A fresh start: the static fields of the game's types go back to the values they had at the
        /// first start (collections made anew), as in a new process.
        /// </summary>
        public static void Reset(string dataPath, RuntimePlatform platform, int width = 720, int height = 1280)
        {
            Debug.Close();
            if (initial.Count == 0)
                foreach (Type t in typeof(Engine).Assembly.GetTypes())
                {
                    if (t.IsGenericTypeDefinition || t.Name.Contains("<")) continue;
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) initial[f] = f.GetValue(null);
                }
            foreach (var pair in initial)
            {
                object v = pair.Value;
                if (v is ICollection && v.GetType().GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(v.GetType());
                pair.Key.SetValue(null, v);
            }
            // Random gets the same seed on every Reset, so runs repeat their draws. Unity seeds
            // its generator differently on each start.
            Random.rng = new System.Random(7);
            Engine.dataPath = System.IO.Path.GetFullPath(dataPath);
            System.IO.Directory.CreateDirectory(Engine.dataPath);
            Engine.platform = platform;
            Engine.width = width;
            Engine.height = height;
            PlayerPrefs.Load();
        }

        /// <summary>While true, Awake/OnEnable/Start are held; clearing it wakes the scene.</summary>
        public static bool Loading
        {
            get { return loading; }
            set
            {
                loading = value;
                if (!value)
                    foreach (GameObject go in objects.ToArray())
                        if (go.activeInHierarchy) Wake(go, false);
            }
        }

        public static void RegisterPrefab(string resourcePath, GameObject prefab)
        {
            MarkAsset(prefab.transform);
            assets[resourcePath] = prefab;
        }

        static void MarkAsset(Transform t)
        {
            t.m_GameObject.isAsset = true;
            objects.Remove(t.m_GameObject);
            foreach (Component c in t.m_GameObject.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
            foreach (Transform c in t.children) MarkAsset(c);
        }

        internal static Object Asset(string path) { Object o; return assets.TryGetValue(path, out o) ? o : null; }
        internal static void AddAsset(string path, Object o) { assets[path] = o; }

        public static void Press(Vector2 pos) { pointer = pos; pointerDown = pressed = true; }
        public static void Move(Vector2 pos) { pointer = pos; moved = true; }
        public static void Release() { pointerDown = false; released = true; }

        /// <summary>
        /// The click goes straight to the object's click handlers, with no raycast, so covered or
        /// non-target objects still get it. Unity's event system sends a click only to the topmost
        /// raycast target under the pointer.
        /// </summary>
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            PointerEventData data = new PointerEventData { position = pointer };
            foreach (Component c in go.components.ToArray())
                if (c is IPointerClickHandler h && (!(c is Behaviour b) || b.enabled)) Guard(() => h.OnPointerClick(data));
            return true;
        }

        /// <summary>Physics is not simulated: the host says when a trigger is touched.</summary>
        public static void Trigger(GameObject target, Collider other)
        {
            foreach (Component c in target.components.ToArray())
                if (c is MonoBehaviour mb && mb.live) Send(mb, "OnTriggerEnter", other);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
        }

        public static void Step()
        {
            frameCount++;
            realTime += FrameTime;
            deltaTime = FrameTime * timeScale;
            time += deltaTime;
            Input.NextFrame();
            Starts();
            fixedAcc += deltaTime;
            float frameDelta = deltaTime;
            while (fixedAcc >= FrameTime - 1e-6)
            {
                fixedAcc -= FrameTime;
                deltaTime = FrameTime;
                Starts();
                Broadcast("FixedUpdate");
            }
            deltaTime = frameDelta;
            Starts();
            Broadcast("Update");
            Resume(false);
            foreach (Invocation inv in invokes.Where(i => i.at <= time + 1e-5f).ToArray())
            {
                invokes.Remove(inv);
                if (inv.owner != null) Send(inv.owner, inv.method);
            }
            foreach (Component c in tickers.ToArray()) if (c.live && !c.destroyed) c.OnTick();
            Starts();
            Broadcast("LateUpdate");
            Resume(true);
            DestroyNow();
            pressed = released = moved = false;
        }

        static void Starts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.live && !mb.started && !mb.destroyed) { mb.started = true; Send(mb, "Start"); }
            }
        }

        static void Broadcast(string message)
        {
            behaviours.RemoveAll(b => b.destroyed);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) Send(mb, message);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name, args), out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
            if (m != null) Guard(() => m.Invoke(mb, args.Length == 0 ? null : args));
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Errors.Add(inner.ToString());
                Debug.LogError(inner);
            }
        }

        /// <summary>Awake then OnEnable for each component of an object that is now active, then its children.</summary>
        static void Wake(GameObject go, bool children)
        {
            foreach (Component c in go.components.ToArray()) Wake(c);
            if (children)
                foreach (Transform t in go.transform.children.ToArray())
                    if (t.m_GameObject.activeInHierarchy) Wake(t.m_GameObject, true);
        }

        static void Wake(Component c)
        {
            if (c.destroyed || !c.m_GameObject.activeInHierarchy) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (!c.awoken)
            {
                c.awoken = true;
                if (mb != null) Send(mb, "Awake");
            }
            if (!c.live && (!(c is Behaviour b) || b.enabled) && c.m_GameObject.activeInHierarchy)
            {
                c.live = true;
                if (mb != null) Send(mb, "OnEnable"); else c.OnActivate();
            }
        }

        static void Sleep(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Sleep(c);
            foreach (Transform t in go.transform.children.ToArray())
                if (t.m_GameObject.m_Active) Sleep(t.m_GameObject);
        }

        static void Sleep(Component c)
        {
            if (!c.live) return;
            c.live = false;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                Send(mb, "OnDisable");
            }
            else c.OnDeactivate();
        }

        internal static void ActivationChanged(GameObject go, bool before)
        {
            if (loading || go.isAsset) return;
            bool after = go.activeInHierarchy;
            if (!before && after) Wake(go, true);
            else if (before && !after) Sleep(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (loading || !b.awoken || !b.m_GameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.live)
            {
                b.live = false;
                if (b is MonoBehaviour mb) Send(mb, "OnDisable"); else b.OnDeactivate();
            }
        }

        internal static void Added(Component c)
        {
            if (!loading && c.m_GameObject.activeInHierarchy) Wake(c);
        }

        // Coroutines: the first step runs at once; each wait is checked once a frame.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            Routine r = new Routine { owner = owner, body = body, name = name, handle = new Coroutine() };
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                r.handle.done = true;
                return r.handle;
            }
            routines.Add(r);
            Advance(r);
            return r.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Routine r in routines.Where(x => x.owner == (object)owner && (name == null || x.name == name)).ToArray()) Finish(r);
        }

        static void Finish(Routine r) { routines.Remove(r); r.handle.done = true; }

        static void Advance(Routine r)
        {
            bool more = false;
            Guard(() => more = r.body.MoveNext());
            if (!more || !routines.Contains(r)) { Finish(r); return; }
            routines.Remove(r);
            routines.Add(r);
            r.frame = frameCount;
            r.wait = r.body.Current;
            if (r.wait is WaitForSecondsRealtime wr) r.until = realTime + wr.seconds - 1e-6;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r) || r.owner == null) { if (r.owner == null) Finish(r); continue; }
                object w = r.wait;
                bool go;
                if (w is WaitForEndOfFrame) go = endOfFrame;
                else if (endOfFrame || r.frame == frameCount) go = false;
                else if (w is WaitForSecondsRealtime) go = realTime >= r.until;
                else if (w is CustomYieldInstruction cy) go = !cy.keepWaiting;
                else if (w is Coroutine co) go = co.done;
                else go = true;
                if (go) Advance(r);
            }
        }

        internal static void DestroyLater(Object o)
        {
            if (o != null && !doomed.Contains(o)) doomed.Add(o);
        }

        static void DestroyNow()
        {
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                if (o.destroyed) continue;
                GameObject go = o as GameObject;
                if (go == null)
                {
                    Component c = (Component)o;
                    Sleep(c);
                    if (c.awoken && c is MonoBehaviour cmb) Send(cmb, "OnDestroy");
                    c.destroyed = true;
                    c.m_GameObject.components.Remove(c);
                    continue;
                }
                if (go.activeInHierarchy) Sleep(go);
                Doom(go.transform);
                if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
            }
            objects.RemoveAll(g => g.destroyed);
        }

        static void Doom(Transform t)
        {
            foreach (Transform c in t.children.ToArray()) Doom(c);
            foreach (Component c in t.m_GameObject.components.ToArray())
                if (c.awoken && c is MonoBehaviour mb) Send(mb, "OnDestroy");
            foreach (Component c in t.m_GameObject.components) c.destroyed = true;
            t.m_GameObject.destroyed = true;
            invokes.RemoveAll(i => i.owner.m_GameObject == (object)t.m_GameObject);
        }

        // Instantiate: a copy of the hierarchy; fields copied as the engine serializes them, and
        // references into the copied hierarchy pointed at their copies.
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).m_GameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = Copy(source.transform, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            else { copy.transform.position = source.transform.position; copy.transform.rotation = source.transform.rotation; }
            loading = wasLoading;
            if (!loading && copy.activeInHierarchy) Wake(copy, true);
            return map[original];
        }

        static GameObject Copy(Transform t, Dictionary<Object, Object> map)
        {
            GameObject src = t.m_GameObject;
            GameObject go = new GameObject(src.name, t is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.m_Active = src.m_Active;
            go.tag = src.tag;
            map[src] = go;
            map[t] = go.transform;
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in t.children)
                if (!child.destroyed) Copy(child, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly) continue;
                    // Delegate and UnityEvent fields are left at the copy's own values. Unity's
                    // Instantiate copies a UnityEvent's persistent listeners.
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null && map.ContainsKey(o)) return map[o];
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Other objects are shared with the original rather than copied. Unity's Instantiate
            // gives the copy its own instances of serializable plain classes.
            return value;
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float time { get { return Engine.time; } }
        /// <summary>
        /// This is the summed frame time, not the wall clock. Each Step adds FrameTime to it,
        /// whatever the time scale.
        /// </summary>
        public static float realtimeSinceStartup { get { return Engine.realTime; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
    }

    public static class Screen
    {
        /// <summary>
        /// This is the size passed to Reset, not a window's. It stays fixed until the next Reset.
        /// </summary>
        public static int width { get { return Engine.width; } }
        public static int height { get { return Engine.height; } }
    }

    /// <summary>
    /// Only four platforms exist here. Their numbers match Unity's, but Unity's enum has many more
    /// members.
    /// </summary>
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Engine.platform; } }
        /// <summary>
        /// This is the folder given to Reset, made into a full path. Unity picks its own folder for
        /// each app.
        /// </summary>
        public static string persistentDataPath { get { return Engine.dataPath; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    /// <summary>
    /// Only position and phase are kept. Unity's Touch also carries a finger id, movement delta,
    /// tap count and more.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Pointer state of this frame; on the device platforms the first touch also moves the mouse.</summary>
    public static class Input
    {
        static bool down, pressed, touching;
        static Touch touch;
        static Vector2 position;

        internal static void NextFrame()
        {
            down = Engine.pointerDown;
            pressed = Engine.pressed;
            position = Engine.pointer;
            bool device = Engine.platform == RuntimePlatform.Android || Engine.platform == RuntimePlatform.IPhonePlayer;
            touching = device && (down || Engine.released);
            touch = new Touch
            {
                position = position,
                phase = Engine.pressed ? TouchPhase.Began : Engine.released ? TouchPhase.Ended : Engine.moved ? TouchPhase.Moved : TouchPhase.Stationary
            };
        }

        public static Vector3 mousePosition { get { return position; } }
        /// <summary>
        /// Only button 0 is ever reported down. Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && down; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
        public static int touchCount { get { return touching ? 1 : 0; } }
        /// <summary>
        /// There is at most one touch, and it is returned whatever index is asked for. Unity keeps
        /// one touch per finger.
        /// </summary>
        public static Touch GetTouch(int index) { return touch; }
    }
}
