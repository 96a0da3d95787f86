// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, the yield instructions and the inspector attributes, written from what the game's
// scripts call. The life cycle itself runs in Host.cs. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Object
{
    static int nextId;
    internal readonly int id = ++nextId;
    internal bool destroyed, destroyQueued;
    string objectName = "";

    public virtual string name { get => objectName; set => objectName = value; }

    static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
    // A destroyed object compares equal to null, as in Unity.
    public static bool operator ==(Object a, Object b)
    {
        bool an = IsNull(a), bn = IsNull(b);
        return an || bn ? an && bn : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);
    public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
    public override int GetHashCode() => id;
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static void Destroy(Object obj) => Host.QueueDestroy(obj);
    public static void DontDestroyOnLoad(Object target)
    {
        GameObject go = target as GameObject ?? (target as Component)?.gameObject;
        if (go is null) return;
        if (go.transform.parentT is not null)
            Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        else go.dontDestroy = true;
    }
    public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
        Host.Clone(original, position, rotation);

    public static T FindObjectOfType<T>() where T : Object
    {
        foreach (T t in Host.FindAll<T>()) return t;
        return null;
    }
    public static T[] FindObjectsOfType<T>() where T : Object => new List<T>(Host.FindAll<T>()).ToArray();
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true, template, dontDestroy;
    /// <summary>
    /// Any string is accepted as a tag in this stub, where Unity throws a UnityException when the
    /// tag is not defined in the project.
    /// </summary>
    public string tag = "Untagged";
    public Transform transform { get; }

    public GameObject() : this("New Game Object") { }
    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform();
        Host.Attach(this, transform);
        Host.objects.Add(this);
    }

    public bool activeSelf => active;
    public bool activeInHierarchy
    {
        get
        {
            for (Transform t = transform; t is not null; t = t.parentT)
                if (!t.gameObject.active) return false;
            return true;
        }
    }

    public void SetActive(bool value)
    {
        if (active == value) return;
        bool was = activeInHierarchy;
        active = value;
        bool now = activeInHierarchy;
        if (was && !now) Host.StopCoroutinesUnder(this);
        if (!was && now) Host.AwakeUnder(this);
    }

    public T GetComponent<T>()
    {
        foreach (Component c in components)
            if (c is T t && !c.destroyed) return t;
        return default;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        Host.Attach(this, c);
        Host.Normalize(c, 0);
        if (c is MonoBehaviour mb && !Host.building && Host.LiveActive(this)) Host.DoAwake(mb);
        return c;
    }

    /// <summary>
    /// A tag that is not defined gives null here, and an empty array from FindGameObjectsWithTag,
    /// where Unity throws a UnityException for it.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag)
    {
        foreach (GameObject g in Host.objects)
            if (g.tag == tag && !g.destroyQueued && Host.LiveActive(g)) return g;
        return null;
    }
    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        var list = new List<GameObject>();
        foreach (GameObject g in Host.objects)
            if (g.tag == tag && !g.destroyQueued && Host.LiveActive(g)) list.Add(g);
        return list.ToArray();
    }
}

public class Component : Object
{
    internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public string tag { get => go.tag; set => go.tag = value; }
    public override string name { get => go.name; set => go.name = value; }
    public T GetComponent<T>() => go.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;
    internal Host.Messages msgs;
    internal Action update, lateUpdate, fixedUpdate;

    public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);

    public void Invoke(string methodName, float time)
    {
        var m = Host.FindMethod(GetType(), methodName, Type.EmptyTypes);
        if (m == null) Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
        else Host.invokes.Add(new Host.Invocation { owner = this, method = m, at = Time.now + time });
    }
}

public class Transform : Component
{
    internal Transform parentT;
    internal readonly List<Transform> children = new List<Transform>();
    internal Vector3 lp, ls = Vector3.one;
    internal Quaternion lr = Quaternion.identity;

    public Vector3 localPosition { get => lp; set => lp = value; }
    public Quaternion localRotation { get => lr; set => lr = value.normalized; }
    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

    public Vector3 position
    {
        get => parentT is null ? lp : parentT.TransformPoint(lp);
        set => lp = parentT is null ? value : parentT.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => parentT is null ? lr : (parentT.rotation * lr).normalized;
        set => lr = parentT is null ? value.normalized : (Quaternion.Inverse(parentT.rotation) * value).normalized;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);

    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;

    public Transform parent { get => parentT; set => SetParent(value, true); }
    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (ReferenceEquals(p, parentT)) return;
        for (Transform t = p; t is not null; t = t.parentT)
            if (ReferenceEquals(t, this)) return;
        Vector3 wp = position, ws = lossyScale;
        Quaternion wr = rotation;
        bool was = go.activeInHierarchy;
        parentT?.children.Remove(this);
        parentT = p;
        p?.children.Add(this);
        if (worldPositionStays)
        {
            position = wp;
            rotation = wr;
            Vector3 ps = p is null ? Vector3.one : p.lossyScale;
            ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
        }
        bool now = go.activeInHierarchy;
        if (was && !now) Host.StopCoroutinesUnder(go);
        if (!was && now) Host.AwakeUnder(go);
    }
    static float Div(float a, float b) => b == 0 ? 0 : a / b;

    public int childCount => children.Count;
    public Transform GetChild(int index)
    {
        if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
        return children[index];
    }

    public void LookAt(Transform target) => LookAt(target.position);
    public void LookAt(Vector3 worldPosition)
    {
        Vector3 d = worldPosition - position;
        if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
    }

    public Vector3 TransformPoint(Vector3 p)
    {
        // Holders at the origin with no rotation or scale are common; skip the maths for them.
        bool plain = lr.x == 0 && lr.y == 0 && lr.z == 0 && ls.x == 1 && ls.y == 1 && ls.z == 1;
        Vector3 r = plain ? new Vector3(p.x + lp.x, p.y + lp.y, p.z + lp.z) : lr * Vector3.Scale(ls, p) + lp;
        return parentT is null ? r : parentT.TransformPoint(r);
    }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (parentT is not null) p = parentT.InverseTransformPoint(p);
        p = Quaternion.Inverse(lr) * (p - lp);
        return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
    }
}

public class UnityException : Exception
{
    public UnityException(string message) : base(message) { }
}

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal bool done;
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class HeaderAttribute : Attribute
{
    public readonly string header;
    public HeaderAttribute(string header) { this.header = header; }
}

[AttributeUsage(AttributeTargets.Field)]
public class RangeAttribute : Attribute
{
    public readonly float min, max;
    public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
}

[AttributeUsage(AttributeTargets.Field)]
public class HideInInspector : Attribute { }

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Class)]
public class ExecuteInEditMode : Attribute { }
