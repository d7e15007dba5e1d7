// Stand-in for the Unity engine's Object (not the real engine): instance ids, names, destroyed objects compare equal to null, Instantiate (deep copy with reference remapping), Destroy, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;

		int m_InstanceID = ++s_NextId;
		string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_DestroyQueued;

		/// <summary>
		/// Reading or setting the name of a destroyed object still works in this stub, unlike
		/// Unity, which throws a MissingReferenceException.
		/// </summary>
		public string name { get => GetName(); set => SetName(value); }

		internal virtual string GetName() => m_Name;
		internal virtual void SetName(string value) => m_Name = value;

		public int GetInstanceID() => m_InstanceID;

		public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
		public override int GetHashCode() => m_InstanceID;
		public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
			bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null) && !exists.m_Destroyed;

		public static Object Instantiate(Object original) => Cloner.Clone(original, false, default, default);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, true, position, rotation);

		// Happens at the end of the frame.
		public static void Destroy(Object obj) => EngineHost.QueueDestroy(obj);

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var go in EngineHost.s_Objects)
				if (go.m_ActiveInHierarchy)
					foreach (var c in go.m_Components)
						if (c is T t && !c.m_Destroyed) return t;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var go in EngineHost.s_Objects)
				if (go.m_ActiveInHierarchy)
					foreach (var c in go.m_Components)
						if (c is T t && !c.m_Destroyed) list.Add(t);
			return list.ToArray();
		}

		internal void NewInstanceID() => m_InstanceID = ++s_NextId;
		internal Object ShallowCopy() => (Object)MemberwiseClone();
	}

	// Instantiate: copies the hierarchy and the serialized fields (see EngineHost.Info), remapping references into the copy.
	static class Cloner
	{
		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object copy = CreateLike(original);
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				(copy as ScriptableObject)?.Loaded();
				return copy;
			}

			var pairs = new List<(Component src, Component dst)>();
			var created = new List<GameObject>();
			GameObject root = CopyTree(srcGo, null, map, pairs, created);
			foreach (var (src, dst) in pairs)
			{
				if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
				CopyFields(src, dst, map, 0);
			}
			root.name = srcGo.name + "(Clone)";
			Transform rt = root.m_Transform, st = srcGo.m_Transform;
			rt.m_LocalPosition = placed ? position : st.position;
			rt.m_LocalRotation = placed ? rotation : st.rotation;
			EngineHost.AddClones(created);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs, List<GameObject> created)
		{
			var go = new GameObject(src.name, false) { m_ActiveSelf = src.m_ActiveSelf, m_Tag = src.m_Tag };
			created.Add(go);
			map[src] = go;
			Transform t = go.m_Transform, s = src.m_Transform;
			map[s] = t;
			t.m_LocalPosition = s.m_LocalPosition;
			t.m_LocalRotation = s.m_LocalRotation;
			t.m_LocalScale = s.m_LocalScale;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			foreach (var c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (var child in s.m_Children) CopyTree(child.m_GameObject, t, map, pairs, created);
			return go;
		}

		internal static Object CreateLike(Object original)
		{
			Type t = original.GetType();
			if (original is ScriptableObject) return ScriptableObject.CreateRaw(t);
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
				return (Object)Activator.CreateInstance(t, true);
			var copy = original.ShallowCopy();
			copy.NewInstanceID();
			return copy;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (var f in EngineHost.Info(src.GetType()).Fields)
				f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (depth > 10) return t.IsValueType ? v : null;
			if (t.IsArray)
			{
				var a = (Array)v;
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (v is IList list)
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var e in list) r.Add(CopyValue(e, map, depth + 1));
				return r;
			}
			var info = EngineHost.Info(t);
			if (t.IsValueType)
			{
				// v is a fresh box: its fields can be replaced in place.
				if (info.HasReferences) foreach (var f in info.Fields) f.SetValue(v, CopyValue(f.GetValue(v), map, depth + 1));
				return v;
			}
			var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
