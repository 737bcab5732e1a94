// Stands in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent).
using System;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	// Listeners of these events are set in scenes, and no scene is loaded here: Invoke calls none.
	[Serializable]
	public abstract class UnityEvent<T0, T1>
	{
		public void Invoke(T0 arg0, T1 arg1) { }
	}
}
