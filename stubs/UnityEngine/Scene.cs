// Stand-in for the Unity engine: objects, components, messages and the frame loop.
using System.Reflection;
namespace UnityEngine;
#pragma warning disable CS0660, CS0661

public class Object
{
    public string name;
    internal bool destroyed;
    static bool Gone(Object o) => o is null || o.destroyed;
    public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
    public static T[] FindObjectsOfType<T>() => Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = false };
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
    public GameObject gameObject => this;
    public bool activeSelf { get; internal set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public GameObject(string name) { this.name = name; transform = (Transform)Attach(new Transform()); Engine.scene.Add(this); }
    public bool CompareTag(string tag) => this.tag == tag;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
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
        if (c is MonoBehaviour b)
        {
            b.awoken = b.started = false;
            if (activeInHierarchy) b.Wake();
        }
        return c;
    }

    public void SetActive(bool value)
    {
        bool was = activeInHierarchy;
        activeSelf = value;
        if (!was && activeInHierarchy) foreach (var b in GetComponentsInChildren<MonoBehaviour>()) b.Wake();
    }

    internal void Send(string message, object arg)
    {
        foreach (var b in components.OfType<MonoBehaviour>().ToArray()) if (b.enabled && activeInHierarchy) b.Send(message, arg);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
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
        if (!enabled || !gameObject.activeInHierarchy) return;
        if (!started) { started = true; Send("Start"); }
        Send(message);
    }
}

// The host's frame loop over the one scene.
public static class Engine
{
    internal static readonly List<GameObject> scene = new(), doomed = new();

    // One frame: Start where due, FixedUpdate, the physics step, Update, then the destroys.
    public static void Frame()
    {
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) b.Call("FixedUpdate");
        Physics.Step();
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) b.Call("Update");
        foreach (var g in doomed.SelectMany(d => d.Tree()).ToArray()) { g.destroyed = true; g.activeSelf = false; scene.Remove(g); }
        foreach (var g in doomed) g.transform.parent?.children.Remove(g.transform);
        doomed.Clear();
    }

    public static void Clear() { scene.Clear(); doomed.Clear(); Physics.touching.Clear(); Input.axes.Clear(); }
}
