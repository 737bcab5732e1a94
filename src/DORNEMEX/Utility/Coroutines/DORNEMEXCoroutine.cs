using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using DORNEMEX.Types;

namespace DORNEMEX.Utility.Coroutines
{
	/// <summary>
	/// The component AppManager creates; every DORNEMEXCoroutine runs on it.
	/// </summary>
	public class DORNEMEXCoroutineMaster : MonoPersistentSingleton<DORNEMEXCoroutineMaster>
	{
	}

	/// <summary>
	/// Starts coroutines on the coroutine master, so plain classes can run them. It remembers
	/// which of them are still running, so a NestedCoroutineIterator can wait on one.
	/// </summary>
	public static class DORNEMEXCoroutine
	{
		private class Running
		{
			public bool value = true;
		}

		private static readonly ConditionalWeakTable<Coroutine, Running> s_running = new ConditionalWeakTable<Coroutine, Running>();

		public static Coroutine StartCoroutine(IEnumerator routine)
		{
			var running = new Running();
			Coroutine crt = DORNEMEXCoroutineMaster.Instance.StartCoroutine(track(routine, running));
			if (crt != null)
				s_running.AddOrUpdate(crt, running);
			return crt;
		}

		private static IEnumerator track(IEnumerator routine, Running running)
		{
			while (routine.MoveNext())
				yield return routine.Current;
			running.value = false;
		}

		/// <summary>
		/// False also for a coroutine not started here, whose end can't be known.
		/// </summary>
		internal static bool IsRunning(Coroutine crt)
		{
			Running running;
			return s_running.TryGetValue(crt, out running) && running.value;
		}
	}

	/// <summary>
	/// Type argument for coroutines that give no result.
	/// </summary>
	public class DORNEMEXCoroutineNoReturnVal
	{
	}

	/// <summary>
	/// A coroutine with a result: the last yielded value of type T is the result.
	/// </summary>
	public class DORNEMEXCoroutine<T>
	{
		private ProductiveCoroutine<T> m_run;
		public Coroutine theCoroutine { get; private set; }
		public T returnValue { get { return m_run.Value(); } }
		public bool hasReturnValue { get { return m_run.HasValue(); } }

		/// <summary>
		/// The name only labels the coroutine for the caller's reading.
		/// </summary>
		public static DORNEMEXCoroutine<T> Start(string name, IEnumerator routine)
		{
			var crt = new DORNEMEXCoroutine<T>();
			crt.m_run = new ProductiveCoroutine<T>(routine);
			crt.theCoroutine = DORNEMEXCoroutine.StartCoroutine(crt.m_run);
			return crt;
		}
	}
}
