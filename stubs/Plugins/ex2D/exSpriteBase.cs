// Stand-in for the ex2D sprite plug-in: exSpriteBase, what every sprite kind shares (scale,
// shear, colour, flipping). Nothing is drawn.
using UnityEngine;

public class exSpriteBase : exPlane
{
	public Vector2 scale = Vector2.one;
	public Vector2 shear = Vector2.zero;
	public Color color = Color.white;

	public void HFlip()
	{
		scale.x = -scale.x;
	}

	protected override Vector2 drawnSize
	{
		get { return new Vector2(width * Mathf.Abs(scale.x), height * Mathf.Abs(scale.y)); }
	}
}
