// Stand-in for the Unity engine's GameObject (not the real engine): a named, activatable holder of components in a transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true, m_ActiveInHierarchy, m_IsAsset;
		internal string m_Tag = "Untagged";

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			m_Transform = new Transform { m_GameObject = this };
			m_Components.Add(m_Transform);
			if (register) EngineHost.AddObject(this);
		}

		public GameObject gameObject => this;
		public Transform transform => m_Transform;
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => m_ActiveInHierarchy;
		/// <summary>
		/// Any string is accepted as a tag in this stub. Unity throws when the tag is not defined
		/// in the project.
		/// </summary>
		public string tag { get => m_Tag; set => m_Tag = value; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineHost.RefreshActive(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			EngineHost.RegisterComponent(c);
			EngineHost.Activate(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_Components)
				if (c is T t && !c.m_Destroyed) return t;
			return default;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in m_Components)
				if (c is T t && !c.m_Destroyed) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			var all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default;
		}

		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(m_Transform, c => { if (c is T t) list.Add(t); });
			return list.ToArray();
		}

		static void Collect(Transform t, Action<Component> add)
		{
			var go = t.m_GameObject;
			if (!go.ActiveForSearch) return;
			foreach (var c in go.m_Components) if (!c.m_Destroyed) add(c);
			foreach (var child in t.m_Children) Collect(child, add);
		}

		// Prefab templates are never active in the scene; searching them follows their own active flags.
		internal bool ActiveForSearch
		{
			get
			{
				if (!m_IsAsset) return m_ActiveInHierarchy;
				for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public void SendMessage(string methodName) => EngineHost.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => EngineHost.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => EngineHost.SendMessage(this, methodName, value, true, options);
		public void SendMessage(string methodName, SendMessageOptions options) => EngineHost.SendMessage(this, methodName, null, false, options);

		// Legacy shortcuts (Unity 4).
		public Camera camera => GetComponent<Camera>();
		public Animation animation => GetComponent<Animation>();
	}
}
