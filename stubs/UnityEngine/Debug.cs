// Stand-in for the engine's log (UnityEngine): prints each message and hands it to the callback
// registered with Application.RegisterLogCallback.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's LogType also has Assert and Exception, which this stub lacks.
	/// </summary>
	public enum LogType { Error, Warning, Log }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback g_LogCallback;

		public static void RegisterLogCallback(LogCallback handler)
		{
			g_LogCallback = handler;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			log(message, LogType.Log);
		}

		public static void LogWarning(object message)
		{
			log(message, LogType.Warning);
		}

		public static void LogError(object message)
		{
			log(message, LogType.Error);
		}

		static void log(object message, LogType type)
		{
			string condition = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
			if (Application.g_LogCallback != null)
				Application.g_LogCallback(condition, new System.Diagnostics.StackTrace(2).ToString(), type);
		}
	}
}
