using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a material's texture loaded only while something uses it: the first Retain loads it
/// (the texture of the material's name under Resources) when the material has none, the last
/// Release lets it go.
/// </summary>
public static class TextureManager
{
	private static readonly Dictionary<Material, int> s_Counts = new Dictionary<Material, int>();

	public static void Retain(Material material)
	{
		if (material == null)
		{
			return;
		}
		int count;
		s_Counts.TryGetValue(material, out count);
		s_Counts[material] = count + 1;
		if (count == 0 && material.mainTexture == null)
		{
			material.mainTexture = Resources.Load<Texture>(material.name);
		}
	}

	public static void Release(Material material)
	{
		int count;
		if (material == null || !s_Counts.TryGetValue(material, out count))
		{
			return;
		}
		if (count > 1)
		{
			s_Counts[material] = count - 1;
			return;
		}
		s_Counts.Remove(material);
		material.mainTexture = null;
		Resources.UnloadUnusedAssets();
	}
}
