// Stand-in for the Unity engine's physics (not the real engine): box colliders whose world boxes begin to overlap send OnTriggerEnter to both objects, once per frame after LateUpdate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

		internal virtual bool WorldBounds(out Vector3 min, out Vector3 max) { min = max = default; return false; }

		static HashSet<long> s_Touching = new HashSet<long>(), s_Next = new HashSet<long>();
		static readonly List<(Collider c, Vector3 min, Vector3 max, bool receives)> s_Boxes = new List<(Collider, Vector3, Vector3, bool)>();

		// Pairs of enabled colliders on active objects that overlap now but did not in the last step.
		// Only pairs where one object has an OnTriggerEnter receiver are looked at: the others have no one to tell.
		internal static void Step()
		{
			s_Boxes.Clear();
			foreach (var c in EngineHost.s_Colliders)
				if (!c.m_Destroyed && c.m_Enabled && c.m_GameObject.m_ActiveInHierarchy && c.WorldBounds(out var min, out var max))
				{
					bool receives = false;
					foreach (var other in c.m_GameObject.m_Components) receives |= other.Info.OnTriggerEnter != null;
					s_Boxes.Add((c, min, max, receives));
				}
			var touching = s_Next;
			touching.Clear();
			List<(Collider a, Collider b)> enters = null;
			for (int i = 0; i < s_Boxes.Count; i++)
			{
				var a = s_Boxes[i];
				if (!a.receives) continue;
				for (int j = 0; j < s_Boxes.Count; j++)
				{
					var b = s_Boxes[j];
					if (j == i || (b.receives && j < i) || a.c.m_GameObject == b.c.m_GameObject) continue;
					if (!(a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z)) continue;
					var (first, second) = a.c.GetInstanceID() < b.c.GetInstanceID() ? (a.c, b.c) : (b.c, a.c);
					long key = ((long)first.GetInstanceID() << 32) | (uint)second.GetInstanceID();
					touching.Add(key);
					if (!s_Touching.Contains(key)) (enters ??= new List<(Collider, Collider)>()).Add((first, second));
				}
			}
			s_Next = s_Touching;
			s_Touching = touching;
			if (enters == null) return;
			enters.Sort((x, y) => x.a.GetInstanceID() != y.a.GetInstanceID() ? x.a.GetInstanceID().CompareTo(y.a.GetInstanceID()) : x.b.GetInstanceID().CompareTo(y.b.GetInstanceID()));
			foreach (var (a, b) in enters)
			{
				SendTrigger(a.m_GameObject, b);
				SendTrigger(b.m_GameObject, a);
			}
		}

		static void SendTrigger(GameObject go, Collider other)
		{
			if (go.m_Destroyed || !go.m_ActiveInHierarchy || other.m_Destroyed) return;
			var args = new object[] { other };
			foreach (var c in go.m_Components.ToArray())
				if (!c.m_Destroyed) EngineHost.Send(c, c.Info.OnTriggerEnter, args);
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get => m_Center; }
		public Vector3 size { get => m_Size; set => m_Size = value; }

		readonly Vector3[] m_Corners = new Vector3[8];

		// World axis-aligned box around the 8 transformed corners of center ± size/2.
		internal override bool WorldBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 h = m_Size * 0.5f;
			for (int i = 0; i < 8; i++)
				m_Corners[i] = new Vector3(m_Center.x + ((i & 1) == 0 ? -h.x : h.x), m_Center.y + ((i & 2) == 0 ? -h.y : h.y), m_Center.z + ((i & 4) == 0 ? -h.z : h.z));
			transform.TransformPoints(m_Corners);
			min = max = m_Corners[0];
			for (int i = 1; i < 8; i++)
			{
				var p = m_Corners[i];
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			return true;
		}
	}
}
