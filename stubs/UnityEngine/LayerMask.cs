// Stand-in for Unity's engine API: LayerMask, the layer names: Unity's built-in ones, and each other
// name given the next free user layer (8 to 31) when first asked for.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		const int FirstUserLayer = 8;
		const int LayerCount = 32;

		static readonly string[] s_Names = new string[LayerCount];

		static LayerMask()
		{
			s_Names[0] = "Default";
			s_Names[1] = "TransparentFX";
			s_Names[2] = "Ignore Raycast";
			s_Names[4] = "Water";
			s_Names[5] = "UI";
		}

		// -1 when all user layers are taken.
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			lock (s_Names)
			{
				int index = Array.IndexOf(s_Names, layerName);
				if (index >= 0)
					return index;
				for (int layer = FirstUserLayer; layer < LayerCount; layer++)
				{
					if (s_Names[layer] == null)
					{
						s_Names[layer] = layerName;
						return layer;
					}
				}
				return -1;
			}
		}
	}
}
