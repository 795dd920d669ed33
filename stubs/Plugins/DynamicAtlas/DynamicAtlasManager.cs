// Stand-in for the ex2D DynamicAtlas extension: DynamicAtlasManager's setting for compressed
// atlases (kept; nothing is drawn).
namespace DynamicAtlas
{
	public static class DynamicAtlasManager
	{
		public static bool IsCompressAtlas { get; set; }
	}
}
