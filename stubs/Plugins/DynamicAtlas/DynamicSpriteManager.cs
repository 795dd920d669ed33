// Stand-in for the ex2D DynamicAtlas extension: DynamicSpriteManager, which answers whether a
// sprite's texture has been copied into its dynamic atlas (at once, once loaded).
namespace DynamicAtlas
{
	public static class DynamicSpriteManager
	{
		public static bool NotifyBlitComplete(exSprite sprite)
		{
			return sprite != null && sprite.IsLoadComplete();
		}

		/// <summary>
		/// As above, for the texture of that name.
		/// </summary>
		public static bool NotifyBlitComplete(exSprite sprite, string textureName)
		{
			return NotifyBlitComplete(sprite) && sprite.GetNowTextureName() == textureName;
		}
	}
}
