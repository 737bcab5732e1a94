using UnityEngine;

namespace DORNEMEX.Types
{
	/// <summary>
	/// Component singleton: Awake registers the first instance; a later one destroys its own
	/// GameObject. Instance is seen through the interface I.
	/// </summary>
	public class BaseMonoSingleton<T, I> : MonoBehaviour where I : class
	{
		protected static I m_instance;

		public static I Instance
		{
			get { return m_instance; }
		}

		public static bool isInstantiated
		{
			get { return m_instance != null; }
		}

		protected virtual bool persistent
		{
			get { return false; }
		}

		protected virtual void Awake()
		{
			if (m_instance != null && !ReferenceEquals(m_instance, this))
			{
				Destroy(gameObject);
				return;
			}
			m_instance = this as I;
			if (persistent)
				DontDestroyOnLoad(gameObject);
		}

		protected virtual void OnDestroy()
		{
			if (ReferenceEquals(m_instance, this))
				m_instance = null;
		}
	}

	public class MonoSingleton<T> : BaseMonoSingleton<T, T> where T : class
	{
	}

	public class MonoPersistentSingleton<T> : MonoSingleton<T> where T : class
	{
		protected override bool persistent
		{
			get { return true; }
		}
	}

	public class MonoPersistentInterfaceSingleton<T, I> : BaseMonoSingleton<T, I> where I : class
	{
		protected override bool persistent
		{
			get { return true; }
		}
	}

	/// <summary>
	/// Instance makes a GameObject holding T on first use when none exists.
	/// </summary>
	public class MonoLazySingleton<T> : MonoSingleton<T> where T : MonoBehaviour
	{
		public static new T Instance
		{
			get
			{
				if (m_instance == null)
					new GameObject(typeof(T).Name).AddComponent<T>();
				return m_instance;
			}
		}

		public static bool IsInstantiated
		{
			get { return m_instance != null; }
		}
	}

	public class MonoPersistentLazySingleton<T> : MonoLazySingleton<T> where T : MonoBehaviour
	{
		protected override bool persistent
		{
			get { return true; }
		}
	}
}
