/*
 * Formats messages with string.Format and sends them to Unity's console by level: Error goes to
 * LogError, Warning to LogWarning, and Debug and Info to plain Log, with an optional context
 * object.
 */
using UnityEngine;

namespace Sylevik.Debugging
{
	/// <summary>
	/// Writes to Unity's log by level.
	/// </summary>
	public static class Log
	{
		public enum Level { Debug, Info, Warning, Error }

		public static void _Log(string message, Level level, Object context)
		{
			if (level == Level.Error) UnityEngine.Debug.LogError(message, context);
			else if (level == Level.Warning) UnityEngine.Debug.LogWarning(message, context);
			else UnityEngine.Debug.Log(message, context);
		}

		public static void Debug(string format, params object[] args)
		{
			// No context is passed, so the console entry points at no object.
			_Log(string.Format(format, args), Level.Debug, null);
		}

		public static void Error(string format, params object[] args)
		{
			_Log(string.Format(format, args), Level.Error, null);
		}
	}
}
