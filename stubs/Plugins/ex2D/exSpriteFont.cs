// Stand-in for the ex2D sprite plug-in: exSpriteFont, text in a bitmap font with a top-to-bottom
// colour gradient. Nothing is drawn.
using UnityEngine;

public class exSpriteFont : exSpriteBase
{
	public string text = "";
	public Color topColor = Color.white;
	public Color botColor = Color.white;
}
