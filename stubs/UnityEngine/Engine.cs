// Stand-in for the Unity engine: the scene and its frame loop (Engine), maths, physics, input and rendering.
using System.Reflection;
using N = System.Numerics;
namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    static bool Gone(Object o) => o is null || o.destroyed;
    public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
    public static T[] FindObjectsOfType<T>() => OfType<T>(Engine.scene);
    internal static T[] OfType<T>(IEnumerable<GameObject> objects) => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // The stub copies the original's own components field by field, skips its children and
        // always activates the copy. Unity also clones the children and keeps the original's
        // active state.
        var copy = new GameObject { tag = original.tag, layer = original.layer, activeSelf = false };
        (copy.transform.localScale, copy.transform.position, copy.transform.rotation) = (original.transform.localScale, position, rotation);
        foreach (var c in original.components.Skip(1)) copy.Attach((Component)c.MemberwiseClone());
        copy.SetActive(true);
        return copy;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    internal readonly List<Component> components = new();
    public Transform transform { get; }
    public bool activeSelf { get; internal set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public GameObject() { transform = (Transform)Attach(new Transform()); Engine.scene.Add(this); }
    public bool CompareTag(string tag) => this.tag == tag;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

    public Component AddComponent(Type componentType)
    {
        foreach (var r in componentType.GetCustomAttributes<RequireComponent>())
            if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
        return Attach((Component)Activator.CreateInstance(componentType));
    }

    internal Component Attach(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        if (c is MonoBehaviour b && activeInHierarchy) b.Wake();
        return c;
    }

    public void SetActive(bool value)
    {
        bool was = activeInHierarchy;
        activeSelf = value;
        if (!was && activeInHierarchy) foreach (var b in OfType<MonoBehaviour>(Tree())) b.Wake();
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponentsInChildren<T>() => OfType<T>(gameObject.Tree());
}

public class Behaviour : Component { public bool enabled = true; }

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;
    internal void Send(string message, params object[] args) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

    internal void Wake()
    {
        if (!awoken) { awoken = true; Send("Awake"); }
        if (enabled) Send("OnEnable");
    }

    internal void Call(string message)
    {
        if (!enabled) return;
        if (!started) { started = true; Send("Start"); }
        Send(message);
    }
}

public static class Engine
{
    internal static readonly List<GameObject> scene = new(), doomed = new();

    public static void Frame()
    {
        // FixedUpdate runs exactly once per frame here, while Unity runs it zero or more times per
        // frame depending on elapsed time.
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) b.Call("FixedUpdate");
        Physics.Step();
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) b.Call("Update");
        // Destroyed objects are dropped without OnDisable or OnDestroy, both of which Unity calls.
        foreach (var g in doomed.SelectMany(d => d.Tree()).ToArray()) { g.destroyed = true; g.activeSelf = false; scene.Remove(g); g.transform.parent?.children.Remove(g.transform); }
        doomed.Clear();
    }

    public static void Clear() { scene.Clear(); doomed.Clear(); Physics.touching.Clear(); }
}

public enum ForceMode { Acceleration, Impulse }

public class Rigidbody : Component
{
    public Vector3 velocity;
    public float mass = 1;
    internal Quaternion? moveTo;
    public Quaternion rotation => transform.rotation;
    public void MoveRotation(Quaternion rot) => moveTo = rot;
    public void AddForce(Vector3 force, ForceMode mode) => velocity += mode == ForceMode.Impulse ? force * (1 / mass) : force * Time.deltaTime;
    /// <summary>
    /// Sleep here is only a speed under 0.01, while Unity compares mass-normalised kinetic energy
    /// with a sleep threshold.
    /// </summary>
    public bool IsSleeping() => ((N.Vector3)velocity).Length() < 0.01f;
}

// An axis-aligned box centred on the object's world position and sized by its world scale.
public class Collider : Component
{
    public bool isTrigger;
    internal N.Vector3 center => transform.position;
    internal N.Vector3 half => transform.lossyScale / 2;
    internal bool Overlaps(Collider o) => N.Vector3.Abs(center - o.center) - half - o.half is var gap && gap.X < 0 && gap.Y < 0 && gap.Z < 0;
}

public class Collision(GameObject other) { public GameObject gameObject => other; }
public struct Ray(Vector3 origin, Vector3 direction) { public Vector3 origin = origin, direction = N.Vector3.Normalize(direction); }

public struct RaycastHit { public Vector3 point; }

public struct LayerMask
{
    // The host fills in the layer names, as the project's settings do.
    public static readonly string[] names = new string[32];
    /// <summary>
    /// An unknown name gives IndexOf -1 and adds 1 &lt;&lt; -1, and a repeated name is counted
    /// twice. Unity skips unknown names and ORs the bits.
    /// </summary>
    public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << Array.IndexOf(names, n));
}

public static class Physics
{
    internal static HashSet<(Collider, Collider)> touching = new();

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        (hitInfo, bool hit) = (default, false);
        N.Vector3 origin = ray.origin, inverse = N.Vector3.One / ray.direction;
        foreach (var c in Object.FindObjectsOfType<Collider>().Where(c => (layerMask >> c.gameObject.layer & 1) != 0))
        {
            N.Vector3 a = (c.center - c.half - origin) * inverse, b = (c.center + c.half - origin) * inverse, near = N.Vector3.Min(a, b), far = N.Vector3.Max(a, b);
            // A ray that starts inside a box hits it at distance 0, while Unity reports no hit for
            // a collider the ray starts inside.
            float enter = new[] { 0, near.X, near.Y, near.Z }.Max();
            if (enter <= new[] { far.X, far.Y, far.Z }.Min() && enter <= maxDistance) (maxDistance, hit, hitInfo.point) = (enter, true, ray.origin + ray.direction * enter);
        }
        return hit;
    }

    internal static void Step()
    {
        // Bodies move only by their velocity, with no gravity and no collision response, unlike
        // Unity, where gravity is on by default.
        foreach (var r in Object.FindObjectsOfType<Rigidbody>())
            (r.transform.position, r.transform.rotation, r.moveTo) = (r.transform.position + r.velocity * Time.deltaTime, r.moveTo ?? r.transform.rotation, null);
        var all = Object.FindObjectsOfType<Collider>();
        var now = all.SelectMany((a, i) => all.Skip(i + 1).Where(a.Overlaps).Select(b => (a, b))).ToHashSet();
        // Events go to every overlapping pair, even when neither object has a Rigidbody, while
        // Unity needs a Rigidbody on one side.
        foreach (var (a, b) in now.Except(touching).ToArray()) Send(a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", a, b);
        foreach (var (a, b) in touching.Except(now).ToArray())
            if ((a.isTrigger || b.isTrigger) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Send("OnTriggerExit", a, b);
        touching = now;
    }

    static void Send(string message, Collider a, Collider b)
    {
        foreach (var (to, other) in new[] { (a, b), (b, a) })
            foreach (var m in Object.OfType<MonoBehaviour>([to.gameObject]).Where(m => m.enabled))
                m.Send(message, message == "OnCollisionEnter" ? new Collision(other.gameObject) : other);
    }
}

public class Camera : Behaviour
{
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera"));

    public Ray ScreenPointToRay(Vector3 pos)
    {
        // A screen of 800 by 600 pixels and a vertical field of view of 60 degrees.
        float unit = MathF.Tan(MathF.PI / 6) / 300;
        return new Ray(transform.position, transform.rotation * new Vector3((pos.x - 400) * unit, (pos.y - 300) * unit, 1));
    }
}

public static class Input
{
    public static readonly Dictionary<string, float> axes = new();
    public static Vector3 mousePosition;
    /// <summary>
    /// The stub returns the value the host set, unsmoothed, and 0 for an unknown name. Unity
    /// smooths keyboard axes and throws on an axis that is not set up.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

/// <summary>
/// This stub always returns 0.02, while in Unity deltaTime is the real frame time outside
/// FixedUpdate.
/// </summary>
public static class Time { public static float deltaTime => 0.02f; }

public class Renderer : Component { public bool enabled = true; }
public class MeshRenderer : Renderer { }

public class LineRenderer : Renderer
{
    readonly Vector3[] positions = new Vector3[2];
    public void SetPosition(int index, Vector3 position) => positions[index] = position;
    public Vector3 GetPosition(int index) => positions[index];
}

public class MeshFilter : Component
{
    public Mesh sharedMesh;
    /// <summary>
    /// The stub returns the shared mesh itself, while Unity gives the filter its own copy on first
    /// access.
    /// </summary>
    public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
}

public class Mesh : Object
{
    public Vector3[] vertices = [];
    public void CombineMeshes(CombineInstance[] combine) => vertices = combine.Where(c => c.mesh != null).SelectMany(c => c.mesh.vertices.Select(c.transform.MultiplyPoint3x4)).ToArray();
}

public struct CombineInstance { public Mesh mesh; public Matrix4x4 transform; }
public struct UIVertex { public Vector3 position; public Color32 color; }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent(Type requiredComponent) : Attribute { internal readonly Type type = requiredComponent; }
public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
    public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
    public static Vector3 operator *(Vector3 a, float d) => (N.Vector3)a * d;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => N.Vector3.Lerp(a, b, Math.Clamp(t, 0, 1));
    public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
    public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    internal N.Quaternion q;
    Quaternion(N.Quaternion q) { this.q = q; }
    const float Rad = MathF.PI / 180;
    public static Quaternion identity => new(N.Quaternion.Identity);
    // Unity turns about Z, then X, then Y: the roll, pitch, yaw order of System.Numerics.
    public static Quaternion Euler(float x, float y, float z) => new(N.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad));
    public static Quaternion LookRotation(Vector3 forward) => Euler(-MathF.Asin(N.Vector3.Normalize(forward).Y) / Rad, MathF.Atan2(forward.x, forward.z) / Rad, 0);
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0, 1)));
    public static Quaternion Inverse(Quaternion rotation) => new(N.Quaternion.Inverse(rotation.q));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
    public static Vector3 operator *(Quaternion rotation, Vector3 point) => N.Vector3.Transform(point, rotation.q);
}

// Unity's matrices work on column vectors, System.Numerics' on rows, so products swap.
public struct Matrix4x4
{
    internal N.Matrix4x4 m;
    internal Matrix4x4(N.Matrix4x4 m) { this.m = m; }
    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new(b.m * a.m);
    public Vector3 MultiplyPoint3x4(Vector3 point) => N.Vector3.Transform(point, m);
}

public struct Color
{
    public float r, g, b, a;
    public static Color white => new() { r = 1, g = 1, b = 1, a = 1 };
    public static Color black => new() { a = 1 };
}

public struct Color32
{
    public byte r, g, b, a;
    static Color32 From(N.Vector4 v) => new() { r = (byte)v.X, g = (byte)v.Y, b = (byte)v.Z, a = (byte)v.W };
    public static implicit operator Color32(Color c) => From(new N.Vector4(c.r, c.g, c.b, c.a) * 255);
    public static Color32 Lerp(Color32 a, Color32 b, float t) => From(N.Vector4.Lerp(new(a.r, a.g, a.b, a.a), new(b.r, b.g, b.b, b.a), Math.Clamp(t, 0, 1)));
    public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
}

public class Transform : Component
{
    public Vector3 localPosition, localScale = new(1, 1, 1);
    public Quaternion localRotation = Quaternion.identity;
    public Transform parent { get; private set; }
    internal readonly List<Transform> children = new();
    public Vector3 position { get => localToWorldMatrix.MultiplyPoint3x4(default); set => localPosition = parent == null ? value : parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
    public Quaternion rotation { get => Up * localRotation; set => localRotation = Quaternion.Inverse(Up) * value; }
    Quaternion Up => parent?.rotation ?? Quaternion.identity;
    public Vector3 forward => rotation * Vector3.forward;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    internal N.Vector3 lossyScale => parent == null ? localScale : N.Vector3.Multiply(parent.lossyScale, localScale);
    public Matrix4x4 localToWorldMatrix => new(N.Matrix4x4.CreateScale(localScale) * N.Matrix4x4.CreateFromQuaternion(localRotation.q) * N.Matrix4x4.CreateTranslation(localPosition) * (parent?.localToWorldMatrix.m ?? N.Matrix4x4.Identity));
    public Matrix4x4 worldToLocalMatrix => new(N.Matrix4x4.Invert(localToWorldMatrix.m, out var inverse) ? inverse : default);

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        var (pos, rot) = (position, rotation);
        this.parent?.children.Remove(this);
        (this.parent = parent)?.children.Add(this);
        if (worldPositionStays) (position, rotation) = (pos, rot);
    }
}
