// Stands in for Unity's Debug (log lines go to Debug.output) and UnityException.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		// Where log lines go; the host or a test may redirect it.
		public static TextWriter output = Console.Out;

		public static void Log(object message) { output.WriteLine(message); }
		public static void LogWarning(object message) { output.WriteLine("Warning: " + message); }
		public static void LogError(object message) { output.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { output.WriteLine("Exception: " + exception); }

		// Logs a failed assertion; never throws.
		public static void Assert(bool condition, string message = null)
		{
			if (!condition) LogError("Assertion failed" + (message == null ? "" : ": " + message));
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
