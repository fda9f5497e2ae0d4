// Stand-in for Unity's UnityEngine.Object: name, fake-null after Destroy, Instantiate (deep copy of a
// GameObject hierarchy whose references into the copied hierarchy point at the copies) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using EngineHost;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		string m_name = "";

		public string name
		{
			get { Component c = this as Component; return c != null ? c.gameObject.name : m_name; }
			set { Component c = this as Component; if (c != null) c.gameObject.name = value; else m_name = value; }
		}

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null)
				return false;
			return this == o;
		}

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, true, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				Player.QueueDestroy(obj, t);
		}

		/// <summary>
		/// Only components are collected, so asking for GameObject gives an empty array here, while
		/// Unity returns the active GameObjects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> r = new List<T>();
			foreach (GameObject go in Player.AllObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T)
							r.Add(c as T);
			return r.ToArray();
		}
	}

	// Instantiate's copier: objects first, then fields (so references can be remapped), then lifecycle.
	static class Cloner
	{
		class RefEq : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, bool pose, Vector3 pos, Quaternion rot)
		{
			if ((object)original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if ((object)src == null && original is Component)
				src = ((Component)original).gameObject;
			if ((object)src == null)
			{
				// Objects that are neither GameObjects nor components are copied member by member,
				// so their reference-type fields share one instance with the original, while Unity
				// copies the serialized data of such objects.
				Object copy = original.ShallowCopy();
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefEq());
			List<Component> comps = new List<Component>();
			GameObject root = CopyObject(src, null, map, comps);
			foreach (Component c in comps)
				CopyFields(c, map[c], map);
			root.name = src.name + "(Clone)";
			Transform t = root.transform;
			t.localPosition = pose ? pos : src.transform.position;
			t.localRotation = pose ? rot : src.transform.rotation;
			Player.Created(root);
			return map[original];
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> comps)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfField = src.activeSelf;
			Transform st = src.transform, t = go.transform;
			map[src] = go;
			map[st] = t;
			t.SetParentRaw(parent);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AttachRaw(n);
				map[c] = n;
				comps.Add(c);
			}
			foreach (Transform child in st.children)
				CopyObject(child.gameObject, t, map, comps);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in FieldsOf(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		static FieldInfo[] FieldsOf(Type type)
		{
			FieldInfo[] r;
			if (fieldCache.TryGetValue(type, out r))
				return r;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized)
						continue;
					if (t.Assembly != engine && (f.IsInitOnly || !Serializable(f.FieldType)
						|| !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))
						continue;
					list.Add(f);
				}
			}
			return fieldCache[type] = list.ToArray();
		}

		static bool Plain(Type t)
		{
			return t.IsSerializable && !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly
				&& !(t.Namespace ?? "").StartsWith("System");
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| typeof(Delegate).IsAssignableFrom(t) || t.IsValueType && t.Assembly == engine || Plain(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
				return null;
			Object o = v as Object;
			if ((object)o != null)
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string)
				return v;
			// Delegates are copied here, and targets inside the cloned hierarchy are swapped for
			// their clones, while Unity does not copy plain delegate fields on Instantiate.
			Delegate d = v as Delegate;
			if (d != null)
			{
				Delegate r = null;
				foreach (Delegate x in d.GetInvocationList())
				{
					Object target = x.Target as Object, m;
					r = Delegate.Combine(r, (object)target != null && map.TryGetValue(target, out m) ? Delegate.CreateDelegate(t, m, x.Method) : x);
				}
				return r;
			}
			Array a = v as Array;
			if (a != null && a.Rank == 1)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v)
					n.Add(CopyValue(x, map, depth));
				return n;
			}
			if (depth > 8 || t.Assembly == engine || !Plain(t))
				return v;
			object copy = v;
			if (!t.IsValueType)
			{
				ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				copy = ctor != null ? ctor.Invoke(null) : FormatterServices.GetUninitializedObject(t);
			}
			foreach (FieldInfo f in FieldsOf(t))
				f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
			return copy;
		}
	}
}
