using System.Collections.Generic;

/// <summary>
/// Helpers for the parameters of a request.
/// </summary>
public static class HTTP
{
	/// <summary>
	/// Pairs up names and values given one after the other: { "a", "1", "b", "2" }.
	/// </summary>
	public static Dictionary<string, string> MakePostParams2(string[] namesAndValues)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
		{
			param[namesAndValues[i]] = namesAndValues[i + 1] ?? string.Empty;
		}
		return param;
	}
}
