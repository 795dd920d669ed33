using System;
using System.Collections.Generic;
using Nyanko;

/// <summary>
/// The play logs sent to the server: one JSON object per entry, sent in arrays.
/// </summary>
public static class LogController
{
	private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	[Serializable]
	private class LogData
	{
		public int type;
		public int id;
		public int value;
		public string path;
		public Dictionary<string, string> option;
		public long time;
	}

	/// <summary>
	/// One entry: its kind (type), what it is about (id, value), the screen path and further
	/// values (option, may be null).
	/// </summary>
	public static string GenerateLogDataJson(int type, int id, int value, string path, Dictionary<string, string> option)
	{
		LogData data = new LogData();
		data.type = type;
		data.id = id;
		data.value = value;
		data.path = path ?? string.Empty;
		data.option = option;
		data.time = (long)(DateTime.UtcNow - EPOCH).TotalSeconds;
		return JSONSerializer.Serialize(data);
	}
}
