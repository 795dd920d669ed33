// Stand-in for the ex2D sprite plug-in: exAtlas, a texture atlas asset with its named elements
// (and the DynamicAtlas extension's dynamic flag).
using System;
using UnityEngine;

public class exAtlas : ScriptableObject
{
	[Serializable]
	public class Element
	{
		public string name;
		public Rect coords;		// UV rectangle in the atlas texture
		public Rect trimRect;	// pixel rectangle of the image; its size is a sprite's own size
	}

	public Element[] elements = new Element[0];
	public Material material;
	public bool dynamic;	// filled at run time by the DynamicAtlas extension

	/// <summary>
	/// The index of the element named name, or -1 when there is none.
	/// </summary>
	public int GetIndexByName(string name)
	{
		if (elements != null)
		{
			for (int i = 0; i < elements.Length; i++)
			{
				if (elements[i] != null && elements[i].name == name)
				{
					return i;
				}
			}
		}
		return -1;
	}
}
