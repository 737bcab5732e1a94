// Stands in for the Unity engine: coroutines and the yield instructions (WaitForSeconds, AsyncOperation...).
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_until;
		public WaitForSecondsRealtime(float time) { m_until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < m_until;
	}
	// A running coroutine: stepped by EngineLoop.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float resumeAt;
		internal int lastFrame;
		internal bool done;

		internal void Stop() { done = true; EngineLoop.s_coroutines.Remove(this); }

		// True when the thing yielded on lets the coroutine go on.
		internal bool Ready(EngineLoop.Phase phase)
		{
			switch (wait)
			{
				case WaitForEndOfFrame _: return phase == EngineLoop.Phase.EndOfFrame;
				case WaitForSeconds _: return phase == EngineLoop.Phase.Update && Time.time >= resumeAt;
				case Coroutine c: return phase == EngineLoop.Phase.Update && c.done;
				case AsyncOperation op: return phase == EngineLoop.Phase.Update && op.isDone;
				case CustomYieldInstruction y: return phase == EngineLoop.Phase.Update && !y.keepWaiting;
				default: return phase == EngineLoop.Phase.Update;
			}
		}

		// Runs the routine to its next yield.
		internal void Step()
		{
			lastFrame = Time.frameCount;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e, owner); more = false; }
			if (!more || done) { Stop(); return; }
			wait = routine.Current;
			if (wait is WaitForSeconds w) resumeAt = Time.time + w.m_Seconds;
			else if (wait is IEnumerator e && !(wait is CustomYieldInstruction))
				wait = EngineLoop.Start(owner, e);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		internal Action m_finish;
		public bool isDone => m_done;

		internal AsyncOperation(Action finish, bool done = false) { m_finish = finish; if (done) Complete(); else EngineLoop.s_pendingOps.Add(this); }
		internal void Complete()
		{
			m_done = true;
			m_finish?.Invoke();
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal ResourceRequest() : base(null) { }
		/// <summary>
		/// In this stub asset is always null. Unity's gives the loaded asset, or null when nothing
		/// was found at the path.
		/// </summary>
		public Object asset => null;
	}
}
