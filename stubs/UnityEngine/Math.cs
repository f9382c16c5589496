// Stand-in for the Unity engine: vectors, rotations, matrices and colours, handed on to System.Numerics.
using N = System.Numerics;
namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
    public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
    public static Vector3 operator *(Vector3 a, float d) => (N.Vector3)a * d;
    public static Vector3 operator /(Vector3 a, float d) => (N.Vector3)a / d;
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
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static implicit operator Color32(Color c) => new((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255));
    public static Color32 Lerp(Color32 a, Color32 b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        return new((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), (byte)(a.a + (b.a - a.a) * t));
    }
    public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
}

public class Transform : Component
{
    public Vector3 localPosition, localScale = new(1, 1, 1);
    public Quaternion localRotation = Quaternion.identity;
    public Transform parent { get; private set; }
    internal readonly List<Transform> children = new();
    public Vector3 position { get => parent == null ? localPosition : parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); set => localPosition = parent == null ? value : parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
    public Quaternion rotation { get => parent == null ? localRotation : parent.rotation * localRotation; set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
    public Vector3 forward => rotation * Vector3.forward;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    internal Vector3 lossyScale => parent == null ? localScale : N.Vector3.Multiply(parent.lossyScale, localScale);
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
