// Stand-in for Unity's engine API: MeshRenderer, which draws a MeshFilter's mesh (here nothing).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
