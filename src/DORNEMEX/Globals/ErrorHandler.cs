using UnityEngine;
using System.Diagnostics;
using DORNEMEX.Types;

namespace DORNEMEX.Globals
{
	public class ErrorHandler : MonoPersistentSingleton<ErrorHandler>
	{
		private static bool m_has_error = false;

		private void Abend()
		{
			Application.Quit();
		}

		/// <summary>
		/// Registered with the threaded log event, so this may run off the main thread; it only
		/// sets a flag and the quit happens later in Update.
		/// </summary>
		private static void OnLog(string message, string stack_trace, LogType log_type)
		{
			if (log_type == LogType.Exception || log_type == LogType.Error)
			{
				m_has_error = true;
			}
		}

		/// <summary>
		/// Without the ENABLE_ERROR_HANDLER symbol these calls are dropped, so errors never trigger
		/// a quit.
		/// </summary>
		[Conditional("ENABLE_ERROR_HANDLER")]
		private void OnEnable()
		{
#if ENABLE_ERROR_HANDLER
			Application.logMessageReceivedThreaded += OnLog;
#endif
		}

		[Conditional("ENABLE_ERROR_HANDLER")]
		private void OnDisable()
		{
			Application.logMessageReceivedThreaded -= OnLog;
		}

		[Conditional("ENABLE_ERROR_HANDLER")]
		private void Update()
		{
			// Once set, the flag is never cleared, so any logged error or exception ends the
			// application.
			if (m_has_error)
			{
				Abend();
			}
		}
	}
}
