// Stand-in for the Unity engine: bodies, box colliders, contacts, rays, the camera, input and time.
using N = System.Numerics;
namespace UnityEngine;

public enum ForceMode { Acceleration, Impulse }

public class Rigidbody : Component
{
    public Vector3 velocity;
    public float mass = 1;
    internal Quaternion? moveTo;
    public Quaternion rotation => transform.rotation;
    public void MoveRotation(Quaternion rot) => moveTo = rot;
    public void AddForce(Vector3 force, ForceMode mode) => velocity += mode == ForceMode.Impulse ? force / mass : force * Time.deltaTime;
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
    // The layer names of the project's settings; the host fills them in.
    public static readonly string[] names = new string[32];
    public static int GetMask(params string[] layerNames) => layerNames.Select(n => Array.IndexOf(names, n)).Where(i => i >= 0).Sum(i => 1 << i);
}

public static class Physics
{
    internal static HashSet<(Collider, Collider)> touching = new();

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = default;
        bool hit = false;
        N.Vector3 origin = ray.origin, inverse = N.Vector3.One / ray.direction;
        foreach (var c in Object.FindObjectsOfType<Collider>().Where(c => (layerMask >> c.gameObject.layer & 1) != 0))
        {
            var (a, b) = ((c.center - c.half - origin) * inverse, (c.center + c.half - origin) * inverse);
            var (near, far) = (N.Vector3.Min(a, b), N.Vector3.Max(a, b));
            float enter = MathF.Max(0, MathF.Max(near.X, MathF.Max(near.Y, near.Z))), exit = MathF.Min(far.X, MathF.Min(far.Y, far.Z));
            if (enter > exit || enter > maxDistance) continue;
            maxDistance = enter;
            hitInfo.point = ray.origin + ray.direction * enter;
            hit = true;
        }
        return hit;
    }

    // Moves the bodies, then sends the messages of the pairs that begin or stop to overlap.
    internal static void Step()
    {
        foreach (var r in Object.FindObjectsOfType<Rigidbody>())
        {
            r.transform.position += r.velocity * Time.deltaTime;
            if (r.moveTo is Quaternion q) r.transform.rotation = q;
            r.moveTo = null;
        }
        var all = Object.FindObjectsOfType<Collider>();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < all.Length; i++)
            for (int j = i + 1; j < all.Length; j++)
                if (all[i].Overlaps(all[j])) now.Add((all[i], all[j]));
        foreach (var (a, b) in now.Except(touching).ToArray()) Send(a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", a, b);
        foreach (var (a, b) in touching.Except(now).ToArray())
            if ((a.isTrigger || b.isTrigger) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Send("OnTriggerExit", a, b);
        touching = now;
    }

    static void Send(string message, Collider a, Collider b)
    {
        bool trigger = message != "OnCollisionEnter";
        a.gameObject.Send(message, trigger ? b : new Collision(b.gameObject));
        b.gameObject.Send(message, trigger ? a : new Collision(a.gameObject));
    }
}

public class Camera : Behaviour
{
    public float fieldOfView = 60;
    public int pixelWidth = 800, pixelHeight = 600;
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera"));

    public Ray ScreenPointToRay(Vector3 pos)
    {
        float unit = MathF.Tan(fieldOfView * MathF.PI / 360) * 2 / pixelHeight;
        return new Ray(transform.position, transform.rotation * new Vector3((pos.x - pixelWidth / 2f) * unit, (pos.y - pixelHeight / 2f) * unit, 1));
    }
}

public static class Input
{
    // The axes and the mouse as the host sets them.
    public static readonly Dictionary<string, float> axes = new();
    public static Vector3 mousePosition;
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

public static class Time { public static float deltaTime => 0.02f; }
