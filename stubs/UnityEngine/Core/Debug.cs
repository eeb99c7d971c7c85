// Stand-in for UnityEngine's Debug (no engine here): log lines go to EngineHost.LogSink and Application.logMessageReceived; lines and rays draw nothing.
using System;

namespace UnityEngine
{
	public class Debug
	{
		static void Write(LogType type, string prefix, string message, string stackTrace)
		{
			if (EngineHost.LogSink != null)
			{
				EngineHost.LogSink(prefix + message);
			}
			Application.Logged(message, stackTrace, type);
		}

		public static void Log(object message)
		{
			Write(LogType.Log, "", Text(message), "");
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, "Warning: ", Text(message), "");
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, "Error: ", Text(message), "");
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			string condition = exception.GetType().Name + ": " + exception.Message;
			if (EngineHost.LogSink != null)
			{
				EngineHost.LogSink("Exception: " + condition + "\n" + exception.StackTrace);
			}
			Application.Logged(condition, exception.StackTrace, LogType.Exception);
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}
	}
}
