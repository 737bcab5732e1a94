using System;

namespace DORNEMEX.Types
{
	/// <summary>
	/// Plain (non-component) singleton: the constructor registers the instance; a second live
	/// instance is refused before its constructor body runs. Destroy frees the slot for a new one.
	/// </summary>
	public class BaseSingleton<T> where T : class
	{
		public enum BaseSingletonFlags
		{
			NONE,
		}

		protected static T m_instance;

		public static T Instance
		{
			get { return m_instance; }
		}

		public static bool isInstantiated
		{
			get { return m_instance != null; }
		}

		protected BaseSingleton(BaseSingletonFlags flags)
		{
			if (m_instance != null)
				throw new InvalidOperationException(typeof(T).Name + " is already instantiated");
			m_instance = this as T;
		}

		public void Destroy()
		{
			DestroyImpl();
		}

		/// <summary>
		/// Overrides free their own resources, then call this, which frees the slot.
		/// </summary>
		protected virtual void DestroyImpl()
		{
			if (ReferenceEquals(m_instance, this))
				m_instance = null;
		}

		protected static void DontDestroyOnLoad(UnityEngine.Object target)
		{
			UnityEngine.Object.DontDestroyOnLoad(target);
		}

		protected static void Destroy(UnityEngine.Object obj)
		{
			UnityEngine.Object.Destroy(obj);
		}
	}

	public class Singleton<T> : BaseSingleton<T> where T : class
	{
		protected Singleton() : base(BaseSingletonFlags.NONE) { }
		protected Singleton(BaseSingletonFlags flags) : base(flags) { }
	}

	/// <summary>
	/// Made on first use of Instance when nobody has constructed it yet.
	/// </summary>
	public class LazySingleton<T> : Singleton<T> where T : class, new()
	{
		protected LazySingleton() { }
		protected LazySingleton(BaseSingletonFlags flags) : base(flags) { }

		public static new T Instance
		{
			get
			{
				if (m_instance == null)
					new T();
				return m_instance;
			}
		}
	}
}
