// Stand-in for UnityEngine.GameObject (the engine is not here): name, tag, active state, hierarchy, components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;
		Transform m_transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, typeof(Transform)) { }
		internal GameObject(string name, Type transformType)
		{
			this.name = name;
			m_transform = (Transform)Activator.CreateInstance(transformType, true);
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.s_objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return m_activeSelf && !m_destroyed && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			if (!was && activeInHierarchy) Engine.WakeTree(this);
			else if (was && !activeInHierarchy) Engine.SleepTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type) == null) AddComponent(rc.m_Type);
			if (type == typeof(RectTransform) || type.IsSubclassOf(typeof(RectTransform)))
			{
				if (!(m_transform is RectTransform)) ReplaceTransform(new RectTransform());
				return m_transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			Serialization.InitFields(c, 0);
			m_components.Add(c);
			c.OnAttached();
			Engine.Wake(c);
			return c;
		}

		void ReplaceTransform(Transform t)
		{
			Transform old = m_transform;
			t.m_gameObject = this;
			t.m_parent = old.m_parent; t.m_children = old.m_children;
			t.m_localPosition = old.m_localPosition; t.m_localRotation = old.m_localRotation; t.m_localScale = old.m_localScale;
			if (t.m_parent != null) t.m_parent.m_children[t.m_parent.m_children.IndexOf(old)] = t;
			foreach (Transform child in t.m_children) child.m_parent = t;
			m_components[m_components.IndexOf(old)] = t;
			m_transform = t;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (c is T t && !c.m_destroyed) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_components)
				if (c is T t && !c.m_destroyed) list.Add(t);
			foreach (Transform child in go.m_transform.m_children) Collect(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Loaded())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.Loaded())
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.Loaded())
				if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshRenderer>();
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
			else if (type == PrimitiveType.Capsule) go.AddComponent<CapsuleCollider>();
			else go.AddComponent<BoxCollider>();
			return go;
		}
	}
}
