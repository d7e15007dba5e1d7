// Stand-in for the Unity engine's legacy animation (not the real engine): clips of float curves that set a component's field or property each frame while they play.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
			new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

		// Piecewise linear between the keys, clamped to the first and last key.
		public float Evaluate(float t)
		{
			// Unity interpolates between keys with their tangents, so only straight curves such as
			// Linear give the same values here.
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (t <= b.time) return b.time > a.time ? a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time) : b.value;
			}
			return keys[keys.Length - 1].value;
		}
	}

	public class AnimationClip : Object
	{
		class Binding
		{
			public string path, property;
			public Type type;
			public AnimationCurve curve;
		}

		readonly List<Binding> m_Bindings = new List<Binding>();

		public float length { get; private set; }

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			m_Bindings.RemoveAll(b => b.path == relativePath && b.type == type && b.property == propertyName);
			if (curve != null) m_Bindings.Add(new Binding { path = relativePath, type = type, property = propertyName, curve = curve });
			length = 0f;
			foreach (var b in m_Bindings)
				if (b.curve.keys.Length > 0) length = Math.Max(length, b.curve.keys[b.curve.keys.Length - 1].time);
		}

		internal void Sample(GameObject root, float time)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (var b in m_Bindings)
			{
				Transform t = string.IsNullOrEmpty(b.path) ? root.transform : root.transform.Find(b.path);
				Component target = t == null ? null : t.GetComponent(b.type);
				if (target == null) continue;
				float v = b.curve.Evaluate(time);
				Type type = target.GetType();
				// Unity binds serialized property paths such as m_LocalPosition.x, while this
				// finds only a field or property with exactly this name.
				FieldInfo f = type.GetField(b.property, flags);
				if (f != null) f.SetValue(target, v);
				else type.GetProperty(b.property, flags)?.SetValue(target, v);
			}
		}
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;

		public float length => clip.length;
	}

	public class Animation : Behaviour
	{
		[SerializeField] List<AnimationState> m_States = new List<AnimationState>();
		AnimationState m_Playing;

		public AnimationState this[string name] => m_States.Find(s => s.name == name);

		public bool isPlaying => m_Playing != null;

		public void AddClip(AnimationClip clip, string newName)
		{
			m_States.RemoveAll(s => s.name == newName);
			m_States.Add(new AnimationState { name = newName, clip = clip });
		}

		// Restarts the named clip and stops any other.
		public bool Play(string animation)
		{
			m_Playing = this[animation];
			if (m_Playing == null) return false;
			m_Playing.time = 0f;
			return true;
		}

		void Update()
		{
			var s = m_Playing;
			if (s == null) return;
			s.time += Time.deltaTime * s.speed;
			// There is no wrap mode here, so every clip plays once. Unity's AnimationState can
			// also loop, ping-pong or clamp.
			bool done = s.speed >= 0f ? s.time >= s.length : s.time <= 0f;
			if (done) s.time = s.speed >= 0f ? s.length : 0f;
			s.clip.Sample(gameObject, s.time);
			if (done) { m_Playing = null; s.time = 0f; }
		}
	}
}
