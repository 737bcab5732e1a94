// Stands in for the Unity engine: UnityEngine.Component and Behaviour.

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject?.transform;
		public override string name { get => gameObject?.name; set { if (gameObject != null) gameObject.name = value; } }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();


		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			// In this stub, destroying a Transform destroys its whole GameObject. Unity refuses
			// instead, logging an error and leaving the object in place.
			if (this is Transform) { gameObject.DestroyNow(); return; }
			if (this is MonoBehaviour mb) mb.Teardown();
			gameObject?.Detach(this);
			base.DestroyNow();
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		public bool enabled
		{
			get => m_enabled;
			set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour mb) mb.Refresh(); }
		}
		public bool isActiveAndEnabled => m_enabled && !m_destroyed && gameObject != null && gameObject.activeInHierarchy;
	}
}
