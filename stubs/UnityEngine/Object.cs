// Stands in for the Unity engine: UnityEngine.Object (lifetime, == null for destroyed objects, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		int m_id = System.Threading.Interlocked.Increment(ref s_nextId);
		internal bool m_destroyed;
		string m_name;

		public virtual string name { get => m_name; set => m_name = value; }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => m_id;
		public override int GetHashCode() => m_id;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && m_destroyed;
		public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

		static bool Dead(Object o) => (object)o == null || o.m_destroyed;
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b)
		{
			bool da = Dead(a), db = Dead(b);
			if (da || db) return da && db;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj) { if (!Dead(obj)) EngineLoop.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		/// <summary>
		/// The second argument is ignored; Unity refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyinorriLio) { if (!Dead(obj)) obj.DestroyNow(); }
		public static void DestroyObject(Object obj) => Destroy(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of a child object, whereas Unity only applies this to root objects
			// and warns for others.
			if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
		}

		internal virtual void DestroyNow() { m_destroyed = true; }

		public static Object Instantiate(Object original) => Instantiate(original, null, false);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject || original is Component)
			{
				GameObject src = original as GameObject ?? ((Component)original).gameObject;
				GameObject copy = src.Clone(parent, instantiateInWorldSpace);
				return original is GameObject ? copy : (Object)copy.components[src.components.IndexOf((Component)original)];
			}
			Object o = original.CloneShallow();
			o.name = original.name + "(Clone)";
			return o;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			Object o = Instantiate(original, parent, false);
			Transform t = (o as GameObject)?.transform ?? (o as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation, null);

		internal Object CloneShallow() { Object o = (Object)MemberwiseClone(); o.m_id = System.Threading.Interlocked.Increment(ref s_nextId); return o; }

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.s_all)
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	[Flags]
	public enum HideFlags { DontSaveInEditor = 4, DontSaveInBuild = 16 }
}
