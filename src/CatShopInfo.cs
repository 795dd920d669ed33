using System;

/// <summary>
/// The second island's cat shop as saved: the colour it is painted in.
/// </summary>
[Serializable]
public class CatShopInfo
{
	public enum KIND
	{
		RED = 0,
		GREEN,
		BLUE,
		PINK,
	}

	public KIND catShopColor = KIND.RED;
}
