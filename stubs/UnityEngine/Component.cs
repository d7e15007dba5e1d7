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

		internal override string GetName() => m_GameObject.name;
		internal override void SetName(string value) => m_GameObject.name = value;

		// Behaviours answer their enabled flag; other components count as enabled.
		internal virtual bool EnabledForMessages => true;

		public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();

		public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);

		// Legacy shortcuts (Unity 4).
		public Renderer renderer => GetComponent<Renderer>();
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
	}

	public class ScriptableObject : Object
	{
		internal static ScriptableObject CreateRaw(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);

		// Awake and OnEnable once the fields are set (after Instantiate copied them, or after Resources filled them).
		internal void Loaded()
		{
			var info = EngineHost.Info(GetType());
			EngineHost.Send(this, info.Awake);
			EngineHost.Send(this, info.OnEnable);
		}
	}
}
