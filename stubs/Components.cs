// Stand-in for the Unity engine: meshes, materials, colliders, rays and triggers on axis-aligned
// world boxes, the camera's projection and frustum, gizmos, lines, sound and animation state.
// Nothing is drawn or heard; each keeps what it was given so a program can read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Mesh : Object
{
    Vector3[] verts = new Vector3[0];
    internal int version;
    public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = value ?? new Vector3[0]; version++; } }
    internal Vector3[] rawVertices => verts;
    public int[] triangles = new int[0];
    public Vector2[] uv = new Vector2[0];
}

public class Material : Object
{
    readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
    public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
}

public class Sprite : Object { }

/// <summary>
/// mesh is a plain field here, so reading it gives back the very Mesh that was assigned; in Unity,
/// MeshFilter.mesh hands out a copy of a shared mesh on first access, so edits through it don't
/// reach other users of that mesh.
/// </summary>
public class MeshFilter : Component { public Mesh mesh; }

/// <summary>
/// material is a plain field here, so reading it returns the assigned Material itself; Unity's
/// Renderer.material makes a copy for this renderer on first access.
/// </summary>
public class MeshRenderer : Component { public Material material; }

public class Rigidbody : Component { public bool isKinematic; }

public class Collider : Component
{
    public bool isTrigger;

    // The world-space axis-aligned box around the collider's shape.
    public Bounds bounds { get { WorldBounds(out Bounds b); return b; } }

    public Rigidbody attachedRigidbody
    {
        get
        {
            for (Transform t = transform; t is not null; t = t.parentT)
            {
                Rigidbody rb = t.go.GetComponent<Rigidbody>();
                if (rb != null) return rb;
            }
            return null;
        }
    }

    internal virtual bool LocalBox(out Bounds b) { b = default; return false; }

    /// <summary>
    /// Encloses the eight transformed corners of the local box, so a rotated collider is treated as
    /// the larger axis-aligned box around it, while Unity tests the oriented box or the mesh
    /// itself. A collider with no shape gives an empty box at its position and returns false.
    /// </summary>
    internal bool WorldBounds(out Bounds b)
    {
        if (!LocalBox(out Bounds lb)) { b = new Bounds(transform.position, Vector3.zero); return false; }
        Vector3 lo = lb.min, hi = lb.max;
        Transform t = transform;
        b = new Bounds(t.TransformPoint(lo), Vector3.zero);
        for (int i = 1; i < 8; i++)
            b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
        return true;
    }
}

public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;
    internal override bool LocalBox(out Bounds b) { b = new Bounds(center, size); return true; }
}

public class MeshCollider : Collider
{
    public Mesh sharedMesh;
    Mesh cachedMesh;
    int cachedVersion;
    Bounds cachedBox;

    internal override bool LocalBox(out Bounds b)
    {
        b = default;
        if (sharedMesh == null || sharedMesh.rawVertices.Length == 0) return false;
        if (!ReferenceEquals(cachedMesh, sharedMesh) || cachedVersion != sharedMesh.version)
        {
            Vector3[] v = sharedMesh.rawVertices;
            cachedBox = new Bounds(v[0], Vector3.zero);
            foreach (Vector3 p in v) cachedBox.Encapsulate(p);
            cachedMesh = sharedMesh;
            cachedVersion = sharedMesh.version;
        }
        b = cachedBox;
        return true;
    }
}

public struct RaycastHit
{
    public Collider collider;
    public Vector3 point, normal;
    public float distance;
    public Transform transform => collider == null ? null : (collider.attachedRigidbody?.transform ?? collider.transform);
}

public static class Physics
{
    internal static HashSet<long> overlapping = new HashSet<long>();

    // Nearest hit on the active colliders' world boxes; a box holding the origin is not hit.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
    {
        hitInfo = default;
        Vector3 d = direction.normalized;
        if (d == Vector3.zero) return false;
        bool found = false;
        foreach (Collider c in Host.colliders)
        {
            if (c.destroyed || !Host.LiveActive(c.go) || !c.WorldBounds(out Bounds b) || b.Contains(origin)) continue;
            if (RayBox(origin, d, b, out float t, out Vector3 n) && t <= maxDistance)
            {
                maxDistance = t;
                found = true;
                hitInfo = new RaycastHit { collider = c, distance = t, point = origin + d * t, normal = n };
            }
        }
        return found;
    }

    static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

    static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float tmin, out Vector3 normal)
    {
        tmin = 0;
        normal = Vector3.zero;
        float tmax = float.MaxValue;
        Vector3 lo = b.min, hi = b.max;
        for (int i = 0; i < 3; i++)
        {
            float oa = Axis(o, i), da = Axis(d, i);
            if (Math.Abs(da) < 1e-9f)
            {
                if (oa < Axis(lo, i) || oa > Axis(hi, i)) return false;
                continue;
            }
            float t1 = (Axis(lo, i) - oa) / da, t2 = (Axis(hi, i) - oa) / da;
            if (t1 > t2) (t1, t2) = (t2, t1);
            if (t1 > tmin)
            {
                tmin = t1;
                float s = da > 0 ? -1 : 1;
                normal = new Vector3(i == 0 ? s : 0, i == 1 ? s : 0, i == 2 ? s : 0);
            }
            tmax = Math.Min(tmax, t2);
            if (tmin > tmax) return false;
        }
        return true;
    }

    static bool Related(Transform a, Transform b)
    {
        for (Transform t = a; t is not null; t = t.parentT) if (ReferenceEquals(t, b)) return true;
        for (Transform t = b; t is not null; t = t.parentT) if (ReferenceEquals(t, a)) return true;
        return false;
    }

    // OnTriggerEnter for pairs of active colliders (at least one a trigger, neither inside the
    // other's hierarchy) whose world boxes have started to overlap. Sweep along x.
    internal static void CheckTriggers()
    {
        var live = new List<(Collider c, Bounds b)>();
        bool anyTrigger = false;
        foreach (Collider c in Host.colliders)
            if (!c.destroyed && Host.LiveActive(c.go) && c.WorldBounds(out Bounds b))
            {
                live.Add((c, b));
                anyTrigger |= c.isTrigger;
            }
        var now = new HashSet<long>();
        var enters = new List<(Collider, Collider)>();
        if (anyTrigger)
        {
            live.Sort((p, q) => p.b.min.x.CompareTo(q.b.min.x));
            for (int i = 0; i < live.Count; i++)
            {
                var (a, ab) = live[i];
                float maxX = ab.max.x;
                for (int j = i + 1; j < live.Count && live[j].b.min.x <= maxX; j++)
                {
                    var (c, cb) = live[j];
                    // No Rigidbody is needed here; Unity sends trigger messages only when at least
                    // one of the two colliders has a Rigidbody, and it also sends OnTriggerStay
                    // and OnTriggerExit, which this stub never does.
                    if (!a.isTrigger && !c.isTrigger) continue;
                    if (!ab.Intersects(cb) || Related(a.transform, c.transform)) continue;
                    long key = a.id < c.id ? ((long)a.id << 32) | (uint)c.id : ((long)c.id << 32) | (uint)a.id;
                    now.Add(key);
                    if (!overlapping.Contains(key)) enters.Add((a, c));
                }
            }
        }
        overlapping = now;
        foreach (var (a, c) in enters)
        {
            SendTrigger(a, c);
            SendTrigger(c, a);
        }
    }

    // To the collider's own object and, as in Unity, to its rigidbody's object if another.
    static void SendTrigger(Collider self, Collider other)
    {
        if (self.destroyed) return;
        SendTo(self.go, other);
        Rigidbody rb = self.attachedRigidbody;
        if (rb != null && !ReferenceEquals(rb.go, self.go)) SendTo(rb.go, other);
    }

    static void SendTo(GameObject g, Collider other)
    {
        foreach (Component c in g.components.ToArray())
            if (c is MonoBehaviour mb && mb.msgs.OnTriggerEnter != null && !mb.destroyed)
                Host.CallMessage(mb, mb.msgs.OnTriggerEnter, new object[] { other });
    }
}

public class Camera : Behaviour
{
    public float fieldOfView = 60f;
    public float nearClipPlane = 0.3f;
    public float farClipPlane = 1000f;
    /// <summary>
    /// Read-only, and always the screen's width over its height; Unity's Camera.aspect can also be
    /// set.
    /// </summary>
    public float aspect => (float)Screen.width / Screen.height;

    // The enabled camera on the first active object tagged MainCamera.
    public static Camera main
    {
        get
        {
            foreach (Camera c in Host.cameras)
                if (!c.destroyed && c.enabled && c.go.tag == "MainCamera" && Host.LiveActive(c.go)) return c;
            return null;
        }
    }

    // Perspective projection onto the screen in pixels; z is the distance along the view.
    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        float tanV = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2), tanH = tanV * aspect;
        return new Vector3((l.x / (l.z * tanH) + 1) * 0.5f * Screen.width, (l.y / (l.z * tanV) + 1) * 0.5f * Screen.height, l.z);
    }
}

public static class GeometryUtility
{
    // Left, right, bottom, top, near, far; normals point into the view.
    public static Plane[] CalculateFrustumPlanes(Camera camera)
    {
        Transform t = camera.transform;
        Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
        float tanV = MathF.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2), tanH = tanV * camera.aspect;
        return new[]
        {
            new Plane(r + f * tanH, p), new Plane(-r + f * tanH, p),
            new Plane(u + f * tanV, p), new Plane(-u + f * tanV, p),
            new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane),
        };
    }

    public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
    {
        Vector3 e = bounds.extents;
        foreach (Plane pl in planes)
        {
            Vector3 n = pl.normal;
            float reach = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
            if (pl.GetDistanceToPoint(bounds.center) + reach < 0) return false;
        }
        return true;
    }
}

public static class Gizmos
{
    // What DrawSphere was given (Host.DrawGizmos clears it first).
    public static readonly List<(Vector3 center, float radius)> Spheres = new List<(Vector3 center, float radius)>();
    public static void DrawSphere(Vector3 center, float radius) => Spheres.Add((center, radius));
}

public class LineRenderer : Component
{
    public bool useWorldSpace = true;
    public float startWidth = 1f, endWidth = 1f;
    [SerializeField] Vector3[] positions = new Vector3[0];

    public int positionCount { get => positions.Length; set => Array.Resize(ref positions, Math.Max(0, value)); }
    public void SetPositions(Vector3[] newPositions) =>
        Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length));
    public int GetPositions(Vector3[] result)
    {
        int n = Math.Min(result.Length, positions.Length);
        Array.Copy(positions, result, n);
        return n;
    }
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1f, pitch = 1f;
    public bool loop, mute;

    // Each play is added to Host.Played by clip name; a muted source's as "name (muted)".
    public void Play()
    {
        if (clip != null) Record(clip);
    }
    public void PlayOneShot(AudioClip oneShot)
    {
        if (oneShot != null) Record(oneShot);
    }
    void Record(AudioClip c)
    {
        Host.Played.Add(mute ? c.name + " (muted)" : c.name);
    }
}

public class Animator : Behaviour
{
    readonly Dictionary<string, int> ints = new Dictionary<string, int>();
    // The state last passed to Play (not Unity's: there is no state machine here).
    public string currentState { get; private set; }
    public void Play(string stateName) => currentState = stateName;
    public void SetInteger(string name, int value) => ints[name] = value;
    public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
}
