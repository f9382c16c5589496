// Stand-in for the Unity engine: renderers, meshes, UI vertices and the scripts' attributes.
namespace UnityEngine
{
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
}

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public bool IsActive() => enabled && gameObject.activeInHierarchy;
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new();
        readonly List<int> indices = new();
        public int currentVertCount => vertices.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = vertices[i];
        public void SetUIVertex(UIVertex vertex, int i) => vertices[i] = vertex;
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(indices.Select(i => vertices[i])); }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            indices.AddRange(new[] { 0, 1, 2, 2, 3, 0 }.Select(i => i + vertices.Count));
            vertices.AddRange(verts);
        }
    }
}
