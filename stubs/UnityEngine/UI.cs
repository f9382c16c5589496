// Stand-in for the Unity engine: the UI mesh effect and its vertices.
namespace UnityEngine.UI;

public abstract class BaseMeshEffect : MonoBehaviour
{
    public bool IsActive() => enabled && gameObject.activeInHierarchy;
    public abstract void ModifyMesh(VertexHelper vh);
}

public class VertexHelper
{
    readonly List<UIVertex> vertices = new();
    public int currentVertCount => vertices.Count;
    public void AddUIVertexQuad(UIVertex[] verts) => vertices.AddRange(verts);
    public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = vertices[i];
    public void SetUIVertex(UIVertex vertex, int i) => vertices[i] = vertex;
    public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(vertices.Chunk(4).SelectMany(q => new[] { q[0], q[1], q[2], q[2], q[3], q[0] })); }
}
