// Stand-in for UnityEngine.Debug: log lines go to Runtime.Log; warnings and errors are prefixed.
using System;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		static void Write(string prefix, object message)
		{
			var log = Runtime.Log;
			if (log != null) log(prefix + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		// "Type: message" and the game's stack frames (down to the engine's reflective call)
		public static void LogException(Exception exception)
		{
			var text = new StringBuilder(exception.GetType().Name + ": " + exception.Message);
			foreach (var raw in (exception.StackTrace ?? "").Split('\n'))
			{
				var line = raw.Trim();
				if (line.StartsWith("at System.Reflection.") || line.StartsWith("at InvokeStub_") || line.StartsWith("at UnityEngine.StandIn.")) break;
				int at = line.IndexOf(" in "), file = line.LastIndexOf('/');
				if (line.Length > 0) text.Append("\n  ").Append(at > 0 ? line.Substring(0, at) + " (" + line.Substring(file + 1) + ")" : line);
			}
			Write("Error: ", text);
		}
	}
}
