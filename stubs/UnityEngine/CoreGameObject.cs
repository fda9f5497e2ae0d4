// Stand-in for Unity's UnityEngine.GameObject, Component and Behaviour: active state, tag, layer,
// components (AddComponent/GetComponent...), FindWithTag; Unity 4's rigidbody/renderer shortcuts.
using System;
using System.Collections.Generic;
using EngineHost;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool isPrefab;
		readonly Transform m_transform;
		string m_tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			AttachRaw(m_transform);
			Player.objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity throws when the tag is not
		/// defined.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		/// <summary>
		/// Any int is stored as the layer here, while Unity accepts only layers 0 to 31 and logs an
		/// error otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfField; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.gameObject.activeSelfField)
						return false;
				return true;
			}
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SetActive(bool value)
		{
			if (value == activeSelfField)
				return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			if (was != activeInHierarchy)
				Player.ActiveChanged(this, !was);
		}

		public bool CompareTag(string t) { return m_tag == t; }

		internal void AttachRaw(Component c)
		{
			c.m_gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			AttachRaw(c);
			Player.Added(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
			{
				T r = c as T;
				if (r != null)
					return r;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> r = new List<T>();
			foreach (Component c in components)
				if (c is T)
					r.Add((T)c);
			return r.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> r = new List<T>();
			if (includeInactive || activeInHierarchy)
				Collect(m_transform, includeInactive, r);
			return r.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> r) where T : Component
		{
			foreach (Component c in t.gameObject.components)
				if (c is T)
					r.Add((T)c);
			foreach (Transform child in t.children)
				if (includeInactive || child.gameObject.activeSelfField)
					Collect(child, includeInactive, r);
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Player.objects)
				if (!go.isPrefab && !go.destroyed && go.m_tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;
		[NonSerialized] internal bool attached;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public Rigidbody rigidbody { get { return m_gameObject.GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return m_gameObject.GetComponent<Renderer>(); } }

		// Seams for the physics part: called when attached to / removed from a live, non-template object.
		internal virtual void Internal_OnAttach() { }
		internal virtual void Internal_OnDetach() { }

		public bool CompareTag(string t) { return m_gameObject.CompareTag(t); }
		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				EnabledChanged();
			}
		}

		internal virtual void EnabledChanged() { }
	}
}
