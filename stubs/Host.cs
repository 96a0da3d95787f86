// Stand-in for the Unity engine: the frame loop, the object life cycle, Instantiate and Destroy,
// coroutines, invokes and tweens. Host itself is not Unity's: it is the small API through which a
// program or a test does the engine's part (build scenes, run frames, feed input, read the log).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public static class Host
{
    public static readonly List<string> Log = new List<string>();
    public static IEnumerable<string> Errors => Log.Where(l => l.StartsWith("Error: "));
    public static readonly List<string> Played = new List<string>();
    public static bool QuitRequested { get; internal set; }
    public static int FrameCount { get; private set; }

    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Collider> colliders = new List<Collider>();
    internal static readonly List<Camera> cameras = new List<Camera>();
    internal static readonly List<EventSystems.EventSystem> eventSystems = new List<EventSystems.EventSystem>();
    internal static readonly List<DG.Tweening.Tween> tweens = new List<DG.Tweening.Tween>();
    internal static readonly List<Invocation> invokes = new List<Invocation>();
    static readonly List<Routine> routines = new List<Routine>();
    static readonly List<Object> pendingDestroy = new List<Object>();
    static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
    static AsyncOperation pendingOp;
    static int pendingScene;
    internal static bool building;
    static List<Component> buildCreated;

    // ---- host API ----

    public static void AddScene(int buildIndex, Action build) => scenes[buildIndex] = build;

    public static void LoadScene(int buildIndex)
    {
        if (!scenes.TryGetValue(buildIndex, out Action build))
            throw new ArgumentException("No scene registered with build index " + buildIndex);
        foreach (GameObject g in objects.ToArray())
            if (g.transform.parentT is null && !g.template && !g.dontDestroy) DestroyTree(g);
        Compact();
        var created = buildCreated = new List<Component>();
        building = true;
        try { build(); }
        finally { building = false; buildCreated = null; }
        foreach (Component c in created)
            if (!c.destroyed) Normalize(c, 0);
        AwakePending();
        FlushDestroys();
    }

    public static GameObject MakeTemplate(GameObject root)
    {
        root.template = true;
        root.transform.SetParent(null);
        return root;
    }

    public static void Frame()
    {
        Input.BeginFrame();
        AwakePending();
        MonoBehaviour[] snap = behaviours.ToArray();
        foreach (MonoBehaviour b in snap)
            if (b.awoken && !b.started && !b.destroyed && b.enabled && LiveActive(b.go))
            {
                b.started = true;
                CallMessage(b, b.msgs.Start, null);
            }
        foreach (MonoBehaviour b in snap)
            if (b.fixedUpdate != null && Runnable(b)) Call(b.fixedUpdate);
        Physics.CheckTriggers();
        foreach (MonoBehaviour b in snap)
            if (b.update != null && Runnable(b)) Call(b.update);
        StepRoutines();
        StepInvokes();
        StepTweens();
        foreach (MonoBehaviour b in snap)
            if (b.lateUpdate != null && Runnable(b)) Call(b.lateUpdate);
        FlushDestroys();
        // progress and isDone go straight from their start values to done after the load; Unity's
        // asynchronous load raises progress gradually over the frames it takes.
        if (pendingOp != null)
        {
            AsyncOperation op = pendingOp;
            pendingOp = null;
            LoadScene(pendingScene);
            op.progress = 1;
            op.isDone = true;
        }
        Time.now += Time.deltaTime;
        FrameCount++;
        Input.EndFrame();
    }

    public static void Run(float seconds)
    {
        int frames = (int)Math.Round(seconds * 60.0);
        for (int i = 0; i < frames; i++) Frame();
    }

    public static void SetPointer(Vector2 position, bool down, bool held)
    {
        Input.nextPos = position;
        Input.nextDown = down;
        Input.nextHeld = held;
    }

    public static void SetKeyDown(KeyCode key) => Input.nextKeys.Add(key);

    public static void Press(GameObject uiElement)
    {
        Input.nextPressed = uiElement;
        Input.nextPos = uiElement.transform.position;
        Input.nextDown = true;
    }

    public static void SendApplicationPause(bool pause)
    {
        foreach (MonoBehaviour b in behaviours.ToArray())
            if (b.msgs.OnApplicationPause != null && !b.destroyed && LiveActive(b.go))
                CallMessage(b, b.msgs.OnApplicationPause, new object[] { pause });
    }

    // The editor's gizmo pass: OnDrawGizmos to every active MonoBehaviour, after clearing Gizmos.Spheres.
    public static void DrawGizmos()
    {
        Gizmos.Spheres.Clear();
        foreach (MonoBehaviour b in behaviours.ToArray())
            if (b.msgs.OnDrawGizmos != null && !b.destroyed && LiveActive(b.go))
                CallMessage(b, b.msgs.OnDrawGizmos, null);
    }

    public static void Reset()
    {
        foreach (GameObject g in objects)
        {
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
        }
        objects.Clear(); behaviours.Clear(); colliders.Clear(); cameras.Clear(); eventSystems.Clear();
        routines.Clear(); invokes.Clear(); tweens.Clear(); pendingDestroy.Clear(); scenes.Clear();
        Log.Clear(); Played.Clear(); Gizmos.Spheres.Clear(); Physics.overlapping.Clear();
        pendingOp = null; building = false; buildCreated = null;
        Input.Reset();
        Time.timeScale = 1;
        Time.now = 0;
        FrameCount = 0;
        PlayerPrefs.Unload();
        QuitRequested = false;
        Screen.width = 1080; Screen.height = 1920; Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Application.targetFrameRate = -1;
        Application.backgroundLoadingPriority = ThreadPriority.Normal;
    }

    // ---- life cycle ----

    internal sealed class Messages
    {
        internal MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnTriggerEnter, OnApplicationPause, OnDrawGizmos;
    }
    static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();

    internal static MethodInfo FindMethod(Type t, string name, Type[] args)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(name, flags, null, args, null);
            if (m != null) return m;
        }
        return null;
    }

    static Action MakeAction(MethodInfo m, MonoBehaviour target)
    {
        if (m == null) return null;
        if (m.ReturnType == typeof(void)) return (Action)m.CreateDelegate(typeof(Action), target);
        return () => m.Invoke(target, null);
    }

    internal static void Attach(GameObject g, Component c)
    {
        c.go = g;
        g.components.Add(c);
        switch (c)
        {
            case MonoBehaviour mb:
                Type t = mb.GetType();
                if (!messageCache.TryGetValue(t, out Messages m))
                {
                    Type[] none = Type.EmptyTypes;
                    messageCache[t] = m = new Messages
                    {
                        Awake = FindMethod(t, "Awake", none),
                        Start = FindMethod(t, "Start", none),
                        Update = FindMethod(t, "Update", none),
                        LateUpdate = FindMethod(t, "LateUpdate", none),
                        FixedUpdate = FindMethod(t, "FixedUpdate", none),
                        OnTriggerEnter = FindMethod(t, "OnTriggerEnter", new[] { typeof(Collider) }),
                        OnApplicationPause = FindMethod(t, "OnApplicationPause", new[] { typeof(bool) }),
                        OnDrawGizmos = FindMethod(t, "OnDrawGizmos", none),
                    };
                }
                mb.msgs = m;
                mb.update = MakeAction(m.Update, mb);
                mb.lateUpdate = MakeAction(m.LateUpdate, mb);
                mb.fixedUpdate = MakeAction(m.FixedUpdate, mb);
                behaviours.Add(mb);
                break;
            case Collider col: colliders.Add(col); break;
            case Camera cam: cameras.Add(cam); break;
            case EventSystems.EventSystem es: eventSystems.Add(es); break;
        }
        buildCreated?.Add(c);
    }

    // Active in the hierarchy, not destroyed, and not part of a prefab template.
    internal static bool LiveActive(GameObject g)
    {
        if (g.destroyed) return false;
        for (Transform t = g.transform; ; t = t.parentT)
        {
            if (!t.go.active) return false;
            if (t.parentT is null) return !t.go.template;
        }
    }

    static bool Runnable(MonoBehaviour b) => b.started && !b.destroyed && b.enabled && LiveActive(b.go);

    internal static void DoAwake(MonoBehaviour b)
    {
        b.awoken = true;
        CallMessage(b, b.msgs.Awake, null);
    }

    static void AwakePending()
    {
        foreach (MonoBehaviour b in behaviours.ToArray())
            if (!b.awoken && !b.destroyed && LiveActive(b.go)) DoAwake(b);
    }

    internal static void AwakeUnder(GameObject g)
    {
        if (building || !LiveActive(g)) return;
        var list = new List<MonoBehaviour>();
        CollectBehaviours(g.transform, list);
        foreach (MonoBehaviour b in list)
            if (!b.awoken && !b.destroyed && LiveActive(b.go)) DoAwake(b);
    }

    static void CollectBehaviours(Transform t, List<MonoBehaviour> list)
    {
        foreach (Component c in t.go.components)
            if (c is MonoBehaviour mb) list.Add(mb);
        foreach (Transform ch in t.children) CollectBehaviours(ch, list);
    }

    internal static object CallMessage(MonoBehaviour b, MethodInfo m, object[] args)
    {
        if (m == null) return null;
        try
        {
            object r = m.Invoke(b, args);
            if (r is IEnumerator e && m.Name == "Start") StartRoutine(b, e);
            return r;
        }
        catch (Exception e) { LogException(e); return null; }
    }

    static void Call(Action a)
    {
        try { a(); }
        catch (Exception e) { LogException(e); }
    }

    // Logged as Unity logs an uncaught exception: its type and message, plus where it came from.
    static void LogException(Exception e)
    {
        if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
        string at = "";
        foreach (var f in new System.Diagnostics.StackTrace(e).GetFrames())
        {
            MethodBase m = f.GetMethod();
            if (m?.DeclaringType != null && m.DeclaringType.Assembly != typeof(Host).Assembly)
            {
                at = " (at " + m.DeclaringType.Name + "." + m.Name + ")";
                break;
            }
        }
        Debug.LogError(e.GetType().Name + ": " + e.Message + at);
    }

    internal static IEnumerable<T> FindAll<T>() where T : Object
    {
        foreach (GameObject g in objects)
        {
            if (g.destroyQueued || !LiveActive(g)) continue;
            if (g is T tg) { yield return tg; continue; }
            foreach (Component c in g.components)
                if (c is T tc && !c.destroyQueued) yield return tc;
        }
    }

    // ---- destroy ----

    internal static void QueueDestroy(Object o)
    {
        if (o is null || o.destroyed || o.destroyQueued) return;
        if (o is Transform)
        {
            Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            return;
        }
        if (o is GameObject g) MarkQueued(g.transform);
        o.destroyQueued = true;
        pendingDestroy.Add(o);
    }

    static void MarkQueued(Transform t)
    {
        t.go.destroyQueued = true;
        foreach (Component c in t.go.components) c.destroyQueued = true;
        foreach (Transform ch in t.children) MarkQueued(ch);
    }

    static void DestroyTree(GameObject g)
    {
        g.destroyed = g.destroyQueued = true;
        foreach (Component c in g.components) c.destroyed = true;
        foreach (Transform ch in g.transform.children) DestroyTree(ch.go);
    }

    internal static void FlushDestroys()
    {
        if (pendingDestroy.Count == 0) return;
        Object[] list = pendingDestroy.ToArray();
        pendingDestroy.Clear();
        var parents = new HashSet<Transform>(ReferenceEqualityComparer.Instance);
        foreach (Object o in list)
        {
            if (o.destroyed) continue;
            if (o is GameObject g)
            {
                if (g.transform.parentT is not null) parents.Add(g.transform.parentT);
                DestroyTree(g);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }
        foreach (Transform p in parents) p.children.RemoveAll(t => t.destroyed);
        Compact();
    }

    static void Compact()
    {
        objects.RemoveAll(g => g.destroyed);
        behaviours.RemoveAll(b => b.destroyed);
        colliders.RemoveAll(c => c.destroyed);
        cameras.RemoveAll(c => c.destroyed);
        eventSystems.RemoveAll(e => e.destroyed);
    }

    // ---- coroutines, invokes, tweens ----

    sealed class Routine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly Coroutine handle = new Coroutine();
        internal double resumeAt;
        internal Coroutine waitFor;
        internal AsyncOperation waitOp;
        internal int lastFrame;
    }

    internal sealed class Invocation
    {
        internal MonoBehaviour owner;
        internal MethodInfo method;
        internal double at;
    }

    internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
    {
        if (e == null) { Debug.LogError("Coroutine continue failure: routine is null"); return null; }
        if (owner.destroyed || !LiveActive(owner.go))
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
            return null;
        }
        var r = new Routine { owner = owner };
        r.stack.Push(e);
        Step(r);
        if (!r.handle.done) routines.Add(r);
        return r.handle;
    }

    // Runs the coroutine up to its next yield; a yielded IEnumerator runs nested at once.
    static void Step(Routine r)
    {
        r.lastFrame = FrameCount;
        r.waitFor = null;
        r.waitOp = null;
        r.resumeAt = 0;
        while (r.stack.Count > 0)
        {
            IEnumerator top = r.stack.Peek();
            bool more;
            try { more = top.MoveNext(); }
            catch (Exception e) { LogException(e); break; }
            if (!more) { r.stack.Pop(); continue; }
            object y = top.Current;
            if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
            if (y is WaitForSeconds w) r.resumeAt = Time.now + w.seconds;
            else if (y is Coroutine c) r.waitFor = c;
            else if (y is AsyncOperation op) r.waitOp = op;
            return;
        }
        r.stack.Clear();
        r.handle.done = true;
    }

    static void StepRoutines()
    {
        if (routines.Count == 0) return;
        foreach (Routine r in routines.ToArray())
        {
            if (r.handle.done) continue;
            if (r.owner.destroyed || !LiveActive(r.owner.go)) { r.handle.done = true; continue; }
            if (r.lastFrame == FrameCount || Time.now < r.resumeAt - 1e-6) continue;
            if (r.waitFor != null && !r.waitFor.done) continue;
            if (r.waitOp != null && !r.waitOp.isDone) continue;
            Step(r);
        }
        routines.RemoveAll(r => r.handle.done);
    }

    // Unity stops the coroutines of a GameObject that is deactivated.
    internal static void StopCoroutinesUnder(GameObject g)
    {
        foreach (Routine r in routines)
            for (Transform t = r.owner.go.transform; t is not null; t = t.parentT)
                if (ReferenceEquals(t, g.transform)) { r.handle.done = true; break; }
    }

    static void StepInvokes()
    {
        if (invokes.Count == 0) return;
        foreach (Invocation inv in invokes.ToArray())
        {
            if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
            if (Time.now < inv.at - 1e-6) continue;
            invokes.Remove(inv);
            CallMessage(inv.owner, inv.method, null);
        }
    }

    static void StepTweens()
    {
        foreach (DG.Tweening.Tween t in tweens.ToArray())
        {
            bool done;
            try { done = t.Step(Time.deltaTime); }
            catch (Exception e) { LogException(e); done = true; }
            if (done) tweens.Remove(t);
        }
    }

    internal static AsyncOperation LoadAsync(int buildIndex)
    {
        var op = new AsyncOperation();
        if (!scenes.ContainsKey(buildIndex))
            Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings");
        else { pendingOp = op; pendingScene = buildIndex; }
        return op;
    }

    // ---- serialized fields: Instantiate's copy and the serializer's empty defaults ----

    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

    static FieldInfo[] SerializedFields(Type type)
    {
        if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
        var list = new List<FieldInfo>();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(flags))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializableType(f.FieldType))
                    list.Add(f);
        return fieldCache[type] = list.ToArray();
    }

    static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

    static bool IsSerializableType(Type t)
    {
        // Any struct counts as serializable here, so Instantiate copies its fields and Normalize
        // walks them; Unity's serializer skips fields of custom structs that lack [Serializable].
        if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
        Type e = t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null) : IsList(t) ? t.GetGenericArguments()[0] : null;
        if (e != null) return !e.IsArray && !IsList(e) && IsSerializableType(e);
        return IsSerializableClass(t);
    }

    static bool IsSerializableClass(Type t) =>
        t.IsClass && !t.IsAbstract && !t.IsArray && !t.IsGenericType && t != typeof(string)
        && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
        && t.IsDefined(typeof(SerializableAttribute), false);

    // Null strings, arrays and lists in serialized fields become empty, as after Unity's serializer.
    internal static void Normalize(object obj, int depth)
    {
        if (depth > 8) return;
        foreach (FieldInfo f in SerializedFields(obj.GetType()))
        {
            object v = f.GetValue(obj);
            Type ft = f.FieldType;
            if (v == null)
            {
                // Only strings, arrays and lists are filled in; a null field of a [Serializable]
                // class type stays null, though Unity's serializer gives such a field a new
                // instance.
                if (ft == typeof(string)) f.SetValue(obj, "");
                else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                else if (IsList(ft)) f.SetValue(obj, Activator.CreateInstance(ft));
            }
            else if (v is IList items && !(v is Object))
            {
                foreach (object item in items)
                    if (item != null && IsSerializableClass(item.GetType())) Normalize(item, depth + 1);
            }
            else if (IsSerializableClass(ft)) Normalize(v, depth + 1);
        }
    }

    internal static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object
    {
        if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject src = original as GameObject ?? (original as Component)?.gameObject;
        if (src is null) throw new NotSupportedException("This stand-in instantiates GameObjects and Components only.");
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        var pairs = new List<(Component src, Component dst)>();
        GameObject root = CloneTree(src, null, map, pairs);
        root.name = src.name + "(Clone)";
        root.transform.lp = position ?? src.transform.position;
        root.transform.lr = position.HasValue ? rotation.normalized : src.transform.rotation;
        foreach (var (s, d) in pairs)
            foreach (FieldInfo f in SerializedFields(s.GetType()))
                f.SetValue(d, CopyValue(f.GetValue(s), map, 0));
        foreach (var (_, d) in pairs) Normalize(d, 0);
        if (!building)
            foreach (var (_, d) in pairs)
                if (d is MonoBehaviour mb && !mb.awoken && !mb.destroyed && LiveActive(mb.go)) DoAwake(mb);
        return original is GameObject ? (T)(Object)root : (T)map[original];
    }

    static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
    {
        var g = new GameObject(s.name) { tag = s.tag, active = s.active };
        map[s] = g;
        map[s.transform] = g.transform;
        g.transform.lp = s.transform.lp;
        g.transform.lr = s.transform.lr;
        g.transform.ls = s.transform.ls;
        if (parent is not null) { g.transform.parentT = parent; parent.children.Add(g.transform); }
        foreach (Component c in s.components.ToArray())
        {
            if (c is Transform || c.destroyed) continue;
            var d = (Component)Activator.CreateInstance(c.GetType(), true);
            Attach(g, d);
            map[c] = d;
            pairs.Add((c, d));
        }
        foreach (Transform ch in s.transform.children.ToArray())
            if (!ch.destroyed) CloneTree(ch.go, g.transform, map, pairs);
        return g;
    }

    // Objects inside the copied hierarchy map to their copies; arrays, lists and
    // [Serializable] class instances are copied deeply.
    static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
    {
        switch (v)
        {
            case null: return null;
            case Object o: return map.TryGetValue(o, out Object m) ? m : o;
            case string: return v;
            case Array a:
                Type et = a.GetType().GetElementType();
                if (et.IsValueType) return a.Clone();
                Array r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            case IList l when IsList(v.GetType()):
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in l) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
        }
        Type t = v.GetType();
        if (t.IsValueType || depth > 8 || !IsSerializableClass(t)) return v;
        object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        foreach (FieldInfo f in SerializedFields(t)) f.SetValue(c, CopyValue(f.GetValue(v), map, depth + 1));
        return c;
    }
}
