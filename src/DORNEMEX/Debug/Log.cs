using System;
using System.Collections.Generic;
using DORNEMEX.Types;

namespace DORNEMEX.Debug
{
	/// <summary>
	/// The game's log: formats its entries and hands them to the engine log.
	/// </summary>
	public class Log : LazySingleton<Log>
	{
		public void LogBegin()
		{
			UnityEngine.Debug.Log("Log begin " + DateTime.Now.ToString("u"));
		}

		public void LogEnd()
		{
			UnityEngine.Debug.Log("Log end " + DateTime.Now.ToString("u"));
		}

		public static void LogReportFormat(string fmt, params object[] args)
		{
			UnityEngine.Debug.Log(string.Format(fmt, args));
		}

		public static void LogWarningFormat(string fmt, params object[] args)
		{
			UnityEngine.Debug.LogWarning(string.Format(fmt, args));
		}

		public static void LogErrorFormat(string fmt, params object[] args)
		{
			UnityEngine.Debug.LogError(string.Format(fmt, args));
		}

		public static void LogErrorFormat(UnityEngine.Object context, string fmt, params object[] args)
		{
			UnityEngine.Debug.LogError(string.Format(fmt, args), context);
		}
	}

	/// <summary>
	/// Named values of a structured log entry.
	/// </summary>
	public class LogFields : Dictionary<string, object>
	{
	}
}
