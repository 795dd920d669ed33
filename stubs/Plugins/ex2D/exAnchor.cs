// Stand-in for the ex2D sprite plug-in: the ex2D namespace that scripts import, with the anchor
// placement shared by every plane.
using UnityEngine;

namespace ex2D
{
	public static class exAnchor
	{
		/// <summary>
		/// Where the anchor point lies in a plane, as a fraction of its size from the left and
		/// bottom edges: TopLeft is (0, 1), MidCenter (0.5, 0.5), BotRight (1, 0).
		/// </summary>
		public static Vector2 Pivot(exPlane.Anchor anchor)
		{
			int column = (int)anchor % 3;
			int row = (int)anchor / 3;
			return new Vector2(column * 0.5f, 1.0f - row * 0.5f);
		}
	}
}
