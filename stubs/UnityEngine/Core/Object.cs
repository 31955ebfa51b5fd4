// Stand-in for UnityEngine.Object (the engine is not here): names, Unity's null rule, Destroy, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name;
		internal bool m_destroyed;
		internal bool m_destroyPending;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Destroyed at the end of the frame, as the engine does.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj.m_destroyPending) return;
			obj.m_destroyPending = true;
			Engine.s_destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// This stub marks the root of the target's hierarchy, even when the target is a child.
			// Unity applies DontDestroyOnLoad only to root objects or to components on them.
			if (go != null) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.Loaded())
			{
				if (!go.activeInHierarchy) continue;
				if (go is T g) return g;
				foreach (Component c in go.m_components)
					if (c is T t && !c.m_destroyed) return t;
			}
			return null;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// This stub has no null check, so a null original throws a NullReferenceException
			// here; Unity throws an ArgumentException saying the object to instantiate is null.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			if (source.transform.parent == null) clone.transform.localScale = source.transform.localScale;
			Engine.WakeTree(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, source.transform.GetType());
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_activeSelf = source.m_activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			Transform st = source.transform, t = go.transform;
			if (parent != null) t.m_parent = parent;
			if (parent != null) parent.m_children.Add(t);
			t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
			if (st is RectTransform srt) { RectTransform rt = (RectTransform)t; rt.anchoredPosition = srt.anchoredPosition; rt.sizeDelta = srt.sizeDelta; rt.pivot = srt.pivot; }
			foreach (Component c in source.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = go;
				go.m_components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.m_children) CloneTree(child.gameObject, t, map);
			return go;
		}

		// Copies what the engine's serializer copies: public or [SerializeField] fields (all fields of the
		// stand-in components), deep for arrays, lists and [Serializable] classes; references into the
		// cloned hierarchy point at their clones.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			bool stub = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!stub && !Serialization.IsSerialized(f)) continue;
					object v = CopyValue(f.GetValue(from), f.FieldType, map, stub, 0);
					if (v != Serialization.Skip) f.SetValue(to, v);
				}
			}
		}

		static object CopyValue(object v, Type type, Dictionary<Object, Object> map, bool stub, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type vt = v.GetType();
			if (vt.IsPrimitive || vt.IsEnum || v is string || vt.IsValueType || v is Delegate) return v;
			// This stub cuts nesting at depth 8. A field left out keeps the clone's own value, and
			// an array or list entry becomes null. Unity's serializer stops at a depth limit of
			// 10.
			if (depth > 7) return Serialization.Skip;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Unskip(CopyValue(a.GetValue(i), vt.GetElementType(), map, stub, depth + 1)), i);
				return na;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)v) nl.Add(Unskip(CopyValue(e, vt.GetGenericArguments()[0], map, stub, depth + 1)));
				return nl;
			}
			if (vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(vt))
			{
				object n = Activator.CreateInstance(vt, true);
				for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object c = CopyValue(f.GetValue(v), f.FieldType, map, stub, depth + 1);
						if (c != Serialization.Skip) f.SetValue(n, c);
					}
				return n;
			}
			return stub ? v : Serialization.Skip;
		}

		static object Unskip(object v) { return v == Serialization.Skip ? null : v; }
	}

	// The engine serializer's rules, used to initialise fields on AddComponent and to copy them on Instantiate.
	internal static class Serialization
	{
		internal static readonly object Skip = new object();

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		internal static void InitFields(object target, int depth)
		{
			if (depth > 7) return;
			for (Type t = target.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				if (t.Assembly == typeof(Object).Assembly && target is Component) break;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f) || f.GetValue(target) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(target, "");
					else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
					else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
						&& ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					{
						object v = Activator.CreateInstance(ft, true);
						f.SetValue(target, v);
						InitFields(v, depth + 1);
					}
				}
			}
		}
	}
}
