/// <summary>
/// Text helpers of the screens.
/// </summary>
public static class UIUtility
{
	/// <summary>
	/// A length of time in seconds as text. With units it reads like "1h30m", "45m" or "20s" (the
	/// zero parts left out); without, as a clock: "01:02:05", "02:05" or "00:45".
	/// </summary>
	public static string ConvertTime(int seconds, bool unit = true)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		int hour = seconds / 3600;
		int minute = (seconds / 60) % 60;
		int second = seconds % 60;

		if (!unit)
		{
			if (hour > 0)
			{
				return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
			}
			return string.Format("{0:D2}:{1:D2}", minute, second);
		}

		string text = string.Empty;
		if (hour > 0)
		{
			text += hour + "h";
		}
		if (minute > 0)
		{
			text += minute + "m";
		}
		if (second > 0 || text.Length == 0)
		{
			text += second + "s";
		}
		return text;
	}
}
