// Stands in for the Unity engine: UnityEngine.GameObject (holds components, active state, searches).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool m_dontDestroy;
		bool m_active = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			s_all.Add(this);
			Transform t = types != null && Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			Attach(t);
			if (types != null)
				foreach (Type ty in types)
					if (ty != typeof(Transform) && ty != typeof(RectTransform)) AddComponent(ty);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => m_active;
		public bool activeInHierarchy => m_active && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			RefreshHierarchy();
		}

		internal void RefreshHierarchy()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb) mb.Refresh();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.RefreshHierarchy();
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			if (c is Transform t) transform = t;
			components.Add(c);
			if (c is MonoBehaviour mb) { EngineLoop.s_behaviours.Add(mb); mb.Refresh(); }
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(transform is RectTransform))
			{
				RectTransform rt = new RectTransform();
				rt.CopyFrom(transform);
				components[components.IndexOf(transform)] = rt;
				rt.gameObject = this;
				transform = rt;
				return rt;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}

		internal void Detach(Component c) { components.Remove(c); }

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() => Cast<T>(GetComponents(typeof(T)));
		public Component[] GetComponents(Type type) => components.FindAll(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray();

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component[] all = GetComponentsInChildren(type, includeInactive);
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found);
			return found.ToArray();
		}
		void Collect(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(GetComponents(type));
			foreach (Transform child in transform.children) child.gameObject.Collect(type, includeInactive, found);
		}

		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) { Component c = t.gameObject.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T[] GetComponentsInParent<T>()
		{
			List<T> found = new List<T>();
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
			return found.ToArray();
		}

		internal static T[] Cast<T>(Component[] cs) => Array.ConvertAll(cs, c => (T)(object)c);

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				foreach (GameObject root in s_all.ToArray())
					if (!root.m_destroyed && root.activeInHierarchy && root.transform.parent == null && root.name == (slash < 0 ? path : path.Substring(0, slash)))
					{
						Transform t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in s_all) if (!go.m_destroyed && go.activeInHierarchy && go.name == name) return go;
			return null;
		}
		/// <summary>
		/// An undefined tag only gives an empty array in this stub. Unity throws an exception for a
		/// tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => s_all.FindAll(g => !g.m_destroyed && g.activeInHierarchy && g.tag == tag).ToArray();

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// The mesh here is empty and carries only the primitive's name. Unity's primitives get
			// a mesh with the shape's vertices and triangles.
			GameObject go = new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer));
			go.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
			switch (type)
			{
				case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
				case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
				case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
				default: go.AddComponent<MeshCollider>(); break;
			}
			return go;
		}

		internal GameObject Clone(Transform parent, bool worldStays)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(map);
			copy.name = name + "(Clone)";
			// Only fields holding an Object or an Object[] are pointed at the copies. Unity also
			// redirects references held in serialized lists and nested serializable classes.
			foreach (Object o in map.Values)
				if (o is Component c && !(c is Transform))
					foreach (FieldInfo f in AllFields(c.GetType()))
						if (f.GetValue(c) is Object r && map.TryGetValue(r, out Object rr)) f.SetValue(c, rr);
						else if (f.GetValue(c) is Object[] a)
						{
							a = (Object[])a.Clone();
							for (int i = 0; i < a.Length; i++) if (a[i] is Object e && map.TryGetValue(e, out Object ee)) a[i] = ee;
							f.SetValue(c, a);
						}
			if (parent != null) copy.transform.SetParent(parent, worldStays);
			copy.RefreshAll();
			return copy;
		}
		GameObject CloneTree(Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : null) { tag = tag, layer = layer, m_active = m_active };
			map[this] = go;
			go.transform.CopyFrom(transform);
			if (transform is RectTransform r && go.transform is RectTransform cr) { cr.anchorMin = r.anchorMin; cr.anchorMax = r.anchorMax; cr.pivot = r.pivot; cr.sizeDelta = r.sizeDelta; }
			go.components.Clear();
			foreach (Component c in components)
			{
				Component cc = c is Transform ? go.transform : (Component)c.CloneShallow();
				map[c] = cc;
				cc.gameObject = go;
				if (cc is Transform t) go.transform = t;
				if (cc is MonoBehaviour mb) mb.ResetState();
				go.components.Add(cc);
			}
			foreach (Transform child in transform.children) go.transform.Adopt(child.gameObject.CloneTree(map).transform);
			return go;
		}
		void RefreshAll()
		{
			foreach (Component c in components) if (c is MonoBehaviour mb) { EngineLoop.s_behaviours.Add(mb); mb.Refresh(); }
			foreach (Transform child in transform.children) child.gameObject.RefreshAll();
		}
		internal static IEnumerable<FieldInfo> AllFields(Type t)
		{
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			transform.SetParent(null, false);
			s_all.Remove(this);
			base.DestroyNow();
			transform.m_destroyed = true;
		}
	}

	/// <summary>
	/// Cylinder, Plane and Quad are left out here. In Unity they are values 2, 4 and 5, and Cube
	/// keeps 3 as it does here.
	/// </summary>
	public enum PrimitiveType { Sphere, Capsule, Cube = 3 }
}
