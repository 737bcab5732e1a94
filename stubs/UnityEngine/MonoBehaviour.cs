// Stands in for the Unity engine: UnityEngine.MonoBehaviour (Awake/OnEnable/Start/OnDisable/OnDestroy, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started, m_onEnabled;

		internal void ResetState() { m_awoken = m_started = m_onEnabled = false; }

		// Calls Awake/OnEnable/OnDisable as the object's active and enabled state asks.
		internal void Refresh()
		{
			if (m_destroyed || gameObject == null || !gameObject.activeInHierarchy)
			{
				if (m_onEnabled) { m_onEnabled = false; Call("OnDisable"); EngineLoop.StopCoroutines(this, null); }
				return;
			}
			if (!m_awoken) { m_awoken = true; Call("Awake"); if (m_destroyed) return; }
			bool want = enabled && gameObject.activeInHierarchy;
			if (want && !m_onEnabled) { m_onEnabled = true; Call("OnEnable"); }
			else if (!want && m_onEnabled) { m_onEnabled = false; Call("OnDisable"); }
		}

		internal void Teardown()
		{
			if (m_onEnabled) { m_onEnabled = false; Call("OnDisable"); }
			EngineLoop.StopCoroutines(this, null);
			if (m_awoken) Call("OnDestroy");
			EngineLoop.s_behaviours.Remove(this);
		}

		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo Find(Type type, string name)
		{
			lock (s_methods)
			{
				if (s_methods.TryGetValue((type, name), out MethodInfo m)) return m;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
					m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						x => x.Name == name && x.GetParameters().Length == 0);
				s_methods[(type, name)] = m;
				return m;
			}
		}
		internal object Call(string method)
		{
			MethodInfo m = Find(GetType(), method);
			if (m == null) return null;
			try { return m.Invoke(this, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, this); return null; }
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.Start(this, routine);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(this, c => c.routine == routine);
		public void StopAllCoroutines() => EngineLoop.StopCoroutines(this, null);


	}
}
