/// <summary>
/// Tests for the places an AccessoryPart covers.
/// </summary>
public static class AccessoryPartUtil
{
	/// <summary>
	/// Each test masks the value with one part's bit, so a value combining several parts reports
	/// true for every part it includes, and zero reports false for all of them.
	/// </summary>
	public static bool IsHeadContain(AccessoryPart part)
	{
		return (part & AccessoryPart.HEAD) != 0;
	}

	public static bool IsEyeContain(AccessoryPart part)
	{
		return (part & AccessoryPart.EYE) != 0;
	}

	public static bool IsMouthContain(AccessoryPart part)
	{
		return (part & AccessoryPart.MOUTH) != 0;
	}

	public static bool IsBodyUpContain(AccessoryPart part)
	{
		return (part & AccessoryPart.BODY_UP) != 0;
	}

	public static bool IsBodyDownContain(AccessoryPart part)
	{
		return (part & AccessoryPart.BODY_DOWN) != 0;
	}
}
