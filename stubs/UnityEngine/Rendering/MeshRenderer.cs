// Stand-in for UnityEngine.MeshRenderer (engine rendering): draws a MeshFilter's mesh, so here nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
