// Stand-in for the Unity engine's Component, Behaviour, MonoBehaviour and ScriptableObject (not the real engine): scripts attached to game objects, lifecycle state kept for EngineHost, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_Started, m_EnableSent, m_Pending;
		EngineHost.TypeInfo m_Info;

		internal EngineHost.TypeInfo Info => m_Info ??= EngineHost.Info(GetType());

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.m_Transform;
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }

		internal override string GetName() => m_GameObject.name;
		internal override void SetName(string value) => m_GameObject.name = value;

		// Behaviours answer their enabled flag; other components count as enabled.
		internal virtual bool EnabledForMessages => true;

		public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);

		// Legacy shortcuts (Unity 4).
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public Animation animation => GetComponent<Animation>();
		public Collider collider => GetComponent<Collider>();
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		// OnEnable/OnDisable follow the flag while the object is active.
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (value) { if (m_Awoken) EngineHost.Activate(this); }
				else EngineHost.Deactivate(this);
			}
		}

		internal override bool EnabledForMessages => m_Enabled;
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> m_Coroutines;

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

		public void StopCoroutine(IEnumerator routine)
		{
			if (m_Coroutines == null) return;
			foreach (var co in m_Coroutines.ToArray()) if (co.m_Root == routine) EngineHost.StopCoroutine(co);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this) EngineHost.StopCoroutine(routine);
		}

		public void StopAllCoroutines() => EngineHost.StopAllCoroutines(this);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = CreateRaw(type);
			so.Loaded();
			return so;
		}

		internal static ScriptableObject CreateRaw(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);

		// Awake and OnEnable once the fields are set (after CreateInstance, or after Resources filled it).
		internal void Loaded()
		{
			var info = EngineHost.Info(GetType());
			EngineHost.Send(this, info.Awake);
			EngineHost.Send(this, info.OnEnable);
		}
	}
}
