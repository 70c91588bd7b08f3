// Stand-in for Unity's UnityEngine.Debug: prints to standard output and tells Application.logMessageReceived.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Has no Assert member, unlike Unity's LogType.
	/// </summary>
	public enum LogType { Error, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception e)
		{
			string trace = e.StackTrace ?? "";
			Write(LogType.Exception, e.GetType().Name + ": " + e.Message, trace, " " + trace.Split('\n')[0].Trim());
		}
		/// <summary>
		/// Draws nothing here; Unity shows the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		static void Write(LogType type, object message, string stackTrace = "", string where = "")
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine((type == LogType.Log ? "" : "[" + type.ToString().ToLowerInvariant() + "] ") + text + where);
			try {
				if (Application.logMessageReceived != null) Application.logMessageReceived(text, stackTrace, type);
			} catch (Exception e) {
				Console.WriteLine("[exception] in logMessageReceived: " + e.Message);
			}
		}
	}
}
