// Stand-in for the ex2D DynamicAtlas extension: ResourceLoader's load priorities. Loads here
// complete at once, so a priority is only kept on the sprite.
namespace DynamicAtlas
{
	public static class ResourceLoader
	{
		// Most urgent first.
		public enum PRIORITY
		{
			HIGHEST,
			HIGH,
			CHARA,
			SECOND,
			THIRD,
			M4,
			NORMAL,
			LV2,
			LV3,
			LOW,
			REAL_LOW,
		}
	}
}
