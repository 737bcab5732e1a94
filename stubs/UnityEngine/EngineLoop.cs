// Stands in for the Unity engine's player loop: one Step() is one frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal enum Phase { Update, EndOfFrame }
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<AsyncOperation> s_pendingOps = new List<AsyncOperation>();
		static readonly List<Object> s_destroys = new List<Object>();
		static float s_fixedAcc;

		public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }

		public static void Step()
		{
			Time.Advance();
			foreach (AsyncOperation op in s_pendingOps.ToArray()) { s_pendingOps.Remove(op); op.Complete(); }
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_started && mb.isActiveAndEnabled)
				{
					mb.m_started = true;
					if (mb.Call("Start") is IEnumerator e && mb.isActiveAndEnabled) Start(mb, e);
				}
			float frameDelta = Time.deltaTime;
			// No cap on catch-up steps, unlike Unity's Time.maximumDeltaTime, so a large timeScale
			// runs many FixedUpdate calls in one frame.
			for (s_fixedAcc += frameDelta; s_fixedAcc >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f; s_fixedAcc -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
			}
			Time.deltaTime = frameDelta;
			CallAll("Update");
			RunCoroutines(Phase.Update);
			CallAll("LateUpdate");
			RunCoroutines(Phase.EndOfFrame);
			Object[] due = s_destroys.ToArray();
			s_destroys.Clear();
			foreach (Object d in due) if (d) d.DestroyNow();
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_started && mb.isActiveAndEnabled) mb.Call(method);
		}

		static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
				if (phase == Phase.Update && c.lastFrame >= Time.frameCount) continue;
				if (c.Ready(phase)) c.Step();
			}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			s_coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
				if (c.owner == (object)owner && (match == null || match(c))) c.Stop();
		}

		internal static void QueueDestroy(Object obj) => s_destroys.Add(obj);
	}
}
