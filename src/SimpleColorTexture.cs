/*
 * Caches 1x1 solid-color textures by color, and copies of a base material by color, so repeated
 * requests reuse one object; the shown code never removes entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleColorTexture
{
	static Dictionary<Color,Texture2D> textureCache = new Dictionary<Color, Texture2D>();
	static Dictionary<string, Dictionary<Color,Material> > materialCache =
		new Dictionary<string, Dictionary<Color, Material>>();

	/// <summary>
	/// Gets the texture.
	/// </summary>
	/// <returns>The texture.</returns>
	/// <param name="color">Color.</param>
	public static Texture2D GetTexture( Color color )
	{
		Texture2D tex;
		if(textureCache.TryGetValue( color, out tex ) == false)
		{
			// Point filtering and repeat wrap spread the single pixel as a flat color over any
			// UVs.
			tex = new Texture2D(1, 1, TextureFormat.ARGB32, false );
			tex.filterMode = FilterMode.Point;
			tex.wrapMode = TextureWrapMode.Repeat;
			tex.SetPixel(0,0,color);
			tex.Apply();
			textureCache.Add( color, tex );
		}
		return tex;
	}

	public static Material GetMaterial( Material root, Color color )
	{
		Dictionary<Color,Material> table;
		// Tables are keyed by the base material's name, so different materials that share a name
		// share copies.
		if(materialCache.TryGetValue( root.name, out table ) == false )
		{
			table = new Dictionary<Color, Material>();
			materialCache.Add( root.name, table );
		}

		Material mat;
		if( table.TryGetValue( color, out mat ) == false )
		{
			mat = new Material( root );
			mat.mainTexture = GetTexture( color );
			table.Add( color, mat );
		}
		return mat;
	}
}
