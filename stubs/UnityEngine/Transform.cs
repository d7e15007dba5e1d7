// Stand-in for the Unity engine's Transform (not the real engine): parent/children hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		// The world position, rotation and scale stay as they were.
		public Transform parent
		{
			get => m_Parent;
			set
			{
				if (value == m_Parent) return;
				for (var p = value; p != null; p = p.m_Parent)
					if (p == this) { Debug.LogError("Cannot make " + name + " a child of itself or of its own child."); return; }
				Vector3 wp = position, ws = lossyScale;
				Quaternion wr = rotation;
				m_Parent?.m_Children.Remove(this);
				m_Parent = value;
				value?.m_Children.Add(this);
				position = wp;
				rotation = wr;
				Vector3 f = ParentFactors();
				m_LocalScale = new Vector3(f.x != 0f ? ws.x / f.x : m_LocalScale.x, f.y != 0f ? ws.y / f.y : m_LocalScale.y, f.z != 0f ? ws.z / f.z : m_LocalScale.z);
				EngineHost.ParentChanged(this);
			}
		}

		public int childCount => m_Children.Count;
		public Transform GetChild(int index) => m_Children[index];

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 localEulerAngles => m_LocalRotation.eulerAngles;

		public Vector3 position
		{
			get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 eulerAngles => rotation.eulerAngles;

		// Along each of the object's own axes, so a rotated child of a non-uniformly scaled parent gets
		// the parent's scale along the direction that axis really points.
		public Vector3 lossyScale => Mul(ParentFactors(), m_LocalScale);

		// How much the parents stretch a unit vector along each local axis.
		Vector3 ParentFactors()
		{
			if (m_Parent == null) return Vector3.one;
			Vector3 origin = m_Parent.TransformPoint(Vector3.zero);
			float F(Vector3 axis) => (m_Parent.TransformPoint(m_LocalRotation * axis) - origin).magnitude;
			return new Vector3(F(Vector3.right), F(Vector3.up), F(Vector3.forward));
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			for (var t = this; t != null; t = t.m_Parent)
				position = t.m_LocalPosition + t.m_LocalRotation * Mul(t.m_LocalScale, position);
			return position;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			if (m_Parent != null) position = m_Parent.InverseTransformPoint(position);
			Vector3 p = Quaternion.Inverse(m_LocalRotation) * (position - m_LocalPosition);
			Vector3 s = m_LocalScale;
			return new Vector3(s.x != 0f ? p.x / s.x : 0f, s.y != 0f ? p.y / s.y : 0f, s.z != 0f ? p.z / s.z : 0f);
		}

		// About the object's own axes.
		public void Rotate(float xAngle, float yAngle, float zAngle) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

		// Child by name or by path ("a/b"), inactive children included.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.m_Children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) => Find(name);

		public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

		// The 8 corners (or any points) from local to world space in one walk up the hierarchy.
		internal void TransformPoints(Vector3[] points)
		{
			for (var t = this; t != null; t = t.m_Parent)
			{
				Quaternion q = t.m_LocalRotation;
				float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z, xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z, wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
				float m00 = 1 - 2 * (yy + zz), m01 = 2 * (xy - wz), m02 = 2 * (xz + wy);
				float m10 = 2 * (xy + wz), m11 = 1 - 2 * (xx + zz), m12 = 2 * (yz - wx);
				float m20 = 2 * (xz - wy), m21 = 2 * (yz + wx), m22 = 1 - 2 * (xx + yy);
				Vector3 s = t.m_LocalScale, o = t.m_LocalPosition;
				for (int i = 0; i < points.Length; i++)
				{
					float x = points[i].x * s.x, y = points[i].y * s.y, z = points[i].z * s.z;
					points[i] = new Vector3(o.x + m00 * x + m01 * y + m02 * z, o.y + m10 * x + m11 * y + m12 * z, o.z + m20 * x + m21 * y + m22 * z);
				}
			}
		}

		static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}
}
