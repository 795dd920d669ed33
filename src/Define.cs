/// <summary>
/// Shared constants.
/// </summary>
public static class Define
{
	public const int ONE_MINUTE_PER_SEC = 60;
}
