// Stand-in for Unity's engine API: Debug, messages printed to the console (errors to standard error).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(Text(message));
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("Warning: " + Text(message));
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + Text(message));
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine(exception);
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
