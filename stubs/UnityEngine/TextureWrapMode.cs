// Stand-in for Unity's engine API: TextureWrapMode, what a texture shows outside its edges.
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
	}
}
