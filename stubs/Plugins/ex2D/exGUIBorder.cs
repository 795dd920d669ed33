// Stand-in for the ex2D sprite plug-in: exGUIBorder, a nine-slice border asset naming the atlas
// image it cuts.
using UnityEngine;

public class exGUIBorder : ScriptableObject
{
	public string textureName;
}
