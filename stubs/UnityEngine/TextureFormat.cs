// Stand-in for Unity's engine API: TextureFormat, how a texture stores its pixels.
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}
}
