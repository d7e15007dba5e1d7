// Stand-in for the Unity engine's player loop (not the real engine): the host API (scenes, frames, keys, pause), lifecycle messages found by reflection, coroutines, deferred destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		static List<Component> s_StartList = new List<Component>();
		static readonly List<Component> s_UpdateList = new List<Component>();
		static readonly List<Component> s_LateList = new List<Component>();
		internal static readonly List<Collider> s_Colliders = new List<Collider>();
		static readonly List<Component> s_Pending = new List<Component>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<(string, string, string)> s_NativeMessages = new List<(string, string, string)>();
		static int s_LoadDepth;
		static bool s_Flushing, s_InFrame, s_Removed;

		// ---- host API ----

		public static void RegisterScene(string name, Action build) => s_Scenes[name] = build;

		/// <summary>
		/// Runs the scene builder at once and does not itself remove objects already in the scene.
		/// Unity's LoadScene completes on the next frame and destroys the objects of the scene it
		/// replaces.
		/// </summary>
		public static void LoadScene(string name)
		{
			Application.loadedLevelName = name;
			Load(name);
		}

		// Builders run with Awake/OnEnable held back; they are sent in creation order when the outermost load ends.
		internal static void Load(string name)
		{
			if (!s_Scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			s_LoadDepth++;
			try { build(); }
			finally { s_LoadDepth--; }
			if (s_LoadDepth > 0 || s_Flushing) return;
			s_Flushing = true;
			try
			{
				for (int i = 0; i < s_Pending.Count; i++)
				{
					var c = s_Pending[i];
					c.m_Pending = false;
					Activate(c);
				}
			}
			finally { s_Pending.Clear(); s_Flushing = false; }
			if (!s_InFrame) ProcessDestroys();
		}

		/// <summary>
		/// The frame length is whatever the host passes in, rather than a time Unity measures
		/// itself.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			s_InFrame = true;
			Time.Advance(deltaTime);
			Input.BeginFrame();
			var messages = s_NativeMessages.ToArray();
			s_NativeMessages.Clear();
			foreach (var (objectName, methodName, message) in messages)
				s_Objects.Find(go => go.m_ActiveInHierarchy && go.name == objectName)?.SendMessage(methodName, message);
			RunStarts();
			foreach (var c in s_UpdateList.ToArray())
				if (CanUpdate(c)) Send(c, c.Info.Update);
			RunCoroutines();
			foreach (var c in s_LateList.ToArray())
				if (CanUpdate(c)) Send(c, c.Info.LateUpdate);
			// Colliders are stepped once a frame, after LateUpdate. Unity steps physics on a fixed
			// timestep before Update, zero or more times per frame.
			Collider.Step();
			ProcessDestroys();
			Input.EndFrame();
			s_InFrame = false;
		}

		// What a native plug-in sends with UnitySendMessage: delivered to the active object of that name at the start of the next frame.
		internal static void UnitySendMessage(string objectName, string methodName, string message) => s_NativeMessages.Add((objectName, methodName, message));

		/// <summary>
		/// Key presses come from the host through this call rather than from an input device, as
		/// they do in Unity.
		/// </summary>
		public static void SetKeyDown(KeyCode key) => Input.s_Pending.Add(key);

		public static void ApplicationPause(bool paused)
		{
			if (paused) PlayerPrefs.Save();
			var args = new object[] { paused };
			foreach (var go in s_Objects.ToArray())
				if (go.m_ActiveInHierarchy)
					foreach (var c in go.m_Components.ToArray())
						if (c.m_Awoken && !c.m_Destroyed) Send(c, c.Info.OnApplicationPause, args);
		}

		public static IEnumerable<GameObject> SceneObjects => s_Objects.ToArray();

		// A prefab template: leaves the scene with its children, silently.
		public static void MakeAsset(GameObject root)
		{
			var t = root.m_Transform;
			if (t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
			foreach (var go in Subtree(root))
			{
				go.m_IsAsset = true;
				go.m_ActiveInHierarchy = false;
				StopCoroutines(go);
			}
			s_Objects.RemoveAll(go => go.m_IsAsset);
			Predicate<Component> onAsset = c => c.m_GameObject.m_IsAsset;
			s_StartList.RemoveAll(onAsset);
			s_UpdateList.RemoveAll(onAsset);
			s_LateList.RemoveAll(onAsset);
			s_Colliders.RemoveAll(c => c.m_GameObject.m_IsAsset);
		}

		// ---- objects and components ----

		internal static void AddObject(GameObject go)
		{
			go.m_ActiveInHierarchy = go.m_ActiveSelf;
			s_Objects.Add(go);
		}

		internal static void RegisterComponent(Component c)
		{
			var info = c.Info;
			if (info.Start != null || info.Update != null || info.LateUpdate != null) s_StartList.Add(c);
			if (info.Update != null) s_UpdateList.Add(c);
			if (info.LateUpdate != null) s_LateList.Add(c);
			if (c is Collider col) s_Colliders.Add(col);
		}

		// Objects made by Instantiate (root first): registered, then woken if active.
		internal static void AddClones(List<GameObject> created)
		{
			foreach (var go in created)
			{
				var p = go.m_Transform.m_Parent;
				go.m_ActiveInHierarchy = go.m_ActiveSelf && (p == null || p.m_GameObject.m_ActiveInHierarchy);
				s_Objects.Add(go);
				foreach (var c in go.m_Components) if (!(c is Transform)) RegisterComponent(c);
			}
			foreach (var go in created)
				foreach (var c in go.m_Components.ToArray())
					if (!(c is Transform)) Activate(c);
		}

		// Awake (once) then OnEnable, when the object is active; held back while a scene builder runs.
		internal static void Activate(Component c)
		{
			var go = c.m_GameObject;
			if (c.m_Destroyed || !go.m_ActiveInHierarchy) return;
			if (!c.m_Awoken)
			{
				if (s_LoadDepth > 0)
				{
					if (!c.m_Pending) { c.m_Pending = true; s_Pending.Add(c); }
					return;
				}
				c.m_Awoken = true;
				Send(c, c.Info.Awake);
				if (c.m_Destroyed || !go.m_ActiveInHierarchy) return;
			}
			if (c.EnabledForMessages && !c.m_EnableSent)
			{
				c.m_EnableSent = true;
				Send(c, c.Info.OnEnable);
			}
		}

		internal static void Deactivate(Component c)
		{
			if (!c.m_EnableSent) return;
			c.m_EnableSent = false;
			Send(c, c.Info.OnDisable);
		}

		static List<GameObject> Subtree(GameObject root)
		{
			var list = new List<GameObject>();
			void Walk(Transform t) { list.Add(t.m_GameObject); foreach (var c in t.m_Children) Walk(c); }
			Walk(root.m_Transform);
			return list;
		}

		// Recomputes activeInHierarchy below root and sends OnEnable/OnDisable where it changed.
		internal static void RefreshActive(GameObject root)
		{
			if (root.m_IsAsset) return;
			var changed = new List<GameObject>();
			void Walk(Transform t, bool parentActive)
			{
				var go = t.m_GameObject;
				bool now = parentActive && go.m_ActiveSelf;
				if (now != go.m_ActiveInHierarchy) { go.m_ActiveInHierarchy = now; changed.Add(go); }
				foreach (var c in t.m_Children) Walk(c, now);
			}
			var p = root.m_Transform.m_Parent;
			Walk(root.m_Transform, p == null || p.m_GameObject.m_ActiveInHierarchy);
			foreach (var go in changed)
			{
				if (go.m_Destroyed) continue;
				if (go.m_ActiveInHierarchy)
				{
					foreach (var c in go.m_Components.ToArray()) if (!(c is Transform)) Activate(c);
				}
				else
				{
					StopCoroutines(go);
					foreach (var c in go.m_Components.ToArray()) Deactivate(c);
				}
			}
		}

		internal static void ParentChanged(Transform t)
		{
			RefreshActive(t.m_GameObject);
			foreach (var go in Subtree(t.m_GameObject))
				foreach (var c in go.m_Components.ToArray())
					if (c.m_Awoken && !c.m_Destroyed) Send(c, c.Info.OnTransformParentChanged);
		}

		static bool CanUpdate(Component c) =>
			!c.m_Destroyed && c.m_Started && c.EnabledForMessages && c.m_GameObject.m_ActiveInHierarchy;

		// Start once, before the first Update, for enabled components of active objects (repeated for ones made by Start).
		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				var list = s_StartList;
				s_StartList = new List<Component>();
				var keep = new List<Component>();
				foreach (var c in list)
				{
					if (c.m_Destroyed || c.m_Started) continue;
					if (!c.m_Awoken || !c.EnabledForMessages || !c.m_GameObject.m_ActiveInHierarchy) { keep.Add(c); continue; }
					c.m_Started = true;
					any = true;
					var info = c.Info;
					if (Send(c, info.Start) is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
				}
				keep.AddRange(s_StartList);
				s_StartList = keep;
			}
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj)
		{
			if (!obj || obj.m_DestroyQueued) return;
			obj.m_DestroyQueued = true;
			s_DestroyQueue.Add(obj);
		}

		static void ProcessDestroys()
		{
			while (s_DestroyQueue.Count > 0)
			{
				var batch = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (var o in batch) DestroyNow(o);
			}
			Compact();
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject root)
			{
				var all = Subtree(root);
				foreach (var go in all)
				{
					StopCoroutines(go);
					foreach (var c in go.m_Components.ToArray()) Deactivate(c);
				}
				foreach (var go in all)
					foreach (var c in go.m_Components.ToArray())
						if (c.m_Awoken && !c.m_Destroyed) Send(c, c.Info.OnDestroy);
				var t = root.m_Transform;
				if (t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
				foreach (var go in all)
				{
					go.m_Destroyed = true;
					go.m_ActiveInHierarchy = false;
					foreach (var c in go.m_Components) c.m_Destroyed = true;
				}
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
				if (c is MonoBehaviour mb) StopAllCoroutines(mb);
				Deactivate(c);
				if (c.m_Awoken) Send(c, c.Info.OnDestroy);
				c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else obj.m_Destroyed = true;
			s_Removed = true;
		}

		static void Compact()
		{
			if (!s_Removed) return;
			s_Removed = false;
			s_Objects.RemoveAll(go => go.m_Destroyed);
			s_StartList.RemoveAll(c => c.m_Destroyed);
			s_UpdateList.RemoveAll(c => c.m_Destroyed);
			s_LateList.RemoveAll(c => c.m_Destroyed);
			s_Colliders.RemoveAll(c => c.m_Destroyed);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner || !owner.m_GameObject.m_ActiveInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine);
			(owner.m_Coroutines ??= new List<Coroutine>()).Add(co);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutine(Coroutine co)
		{
			co.m_Done = true;
			co.m_Owner.m_Coroutines?.Remove(co);
		}

		internal static void StopAllCoroutines(MonoBehaviour mb)
		{
			if (mb.m_Coroutines == null || mb.m_Coroutines.Count == 0) return;
			foreach (var co in mb.m_Coroutines) co.m_Done = true;
			mb.m_Coroutines.Clear();
		}

		static void StopCoroutines(GameObject go)
		{
			foreach (var c in go.m_Components) if (c is MonoBehaviour mb) StopAllCoroutines(mb);
		}

		// Runs the coroutine until its next yield: null (next frame), WaitForSeconds (game time), WWW (next frame, done).
		static void Step(Coroutine co)
		{
			co.m_Wait = null;
			co.m_LastFrame = Time.frameCount;
			bool moved;
			try { moved = co.m_Routine.MoveNext(); }
			catch (Exception e)
			{
				Debug.LogException(e);
				StopCoroutine(co);
				return;
			}
			if (co.m_Done) return;
			if (!moved) { StopCoroutine(co); return; }
			object y = co.m_Routine.Current;
			if (y is WaitForSeconds w) co.m_Until = Time.time + w.m_Seconds;
			co.m_Wait = y;
		}

		static bool Ready(Coroutine co)
		{
			if (co.m_LastFrame >= Time.frameCount) return false;
			switch (co.m_Wait)
			{
				case WaitForSeconds _: return Time.time >= co.m_Until;
				// A yielded WWW is passed to WaitDone and the coroutine resumes on the next frame.
				// In Unity the coroutine waits until the download has finished.
				case WWW www: www.WaitDone(); return true;
				default: return true;
			}
		}

		static void RunCoroutines()
		{
			foreach (var co in s_Coroutines.ToArray())
				if (!co.m_Done && Ready(co)) Step(co);
			s_Coroutines.RemoveAll(co => co.m_Done);
		}

		// ---- messages ----

		internal static object Send(object target, MethodInfo method, object[] args = null)
		{
			if (method == null) return null;
			try { return method.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		// To every MonoBehaviour on the object that has the method (enabled or not); the object must be active.
		internal static bool SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go.m_ActiveInHierarchy)
				foreach (var c in go.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
					var m = c.Info.FindReceiver(methodName, value, hasValue);
					if (m == null) continue;
					received = true;
					var ps = m.GetParameters();
					Send(c, m, ps.Length == 0 ? null : new[] { hasValue ? value : Default(ps[0].ParameterType) });
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			return received;
		}

		static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

		// ---- reflection cache ----

		static readonly Dictionary<Type, TypeInfo> s_Infos = new Dictionary<Type, TypeInfo>();

		internal static TypeInfo Info(Type t)
		{
			if (!s_Infos.TryGetValue(t, out var info)) s_Infos[t] = info = new TypeInfo(t);
			return info;
		}

		internal sealed class TypeInfo
		{
			const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			static readonly HashSet<Type> s_EngineBases = new HashSet<Type>
				{ typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

			readonly Type m_Type;
			public readonly MethodInfo Awake, Start, Update, LateUpdate, OnEnable, OnDisable, OnDestroy, OnTransformParentChanged, OnTriggerEnter, OnApplicationPause;
			public readonly FieldInfo[] Fields;   // serialized fields, most derived class first
			public readonly Dictionary<string, FieldInfo> FieldByName = new Dictionary<string, FieldInfo>();
			public readonly bool HasReferences;
			readonly Dictionary<string, MethodInfo[]> m_Receivers = new Dictionary<string, MethodInfo[]>();

			public TypeInfo(Type t)
			{
				m_Type = t;
				var fields = new List<FieldInfo>();
				for (var k = t; k != null && !s_EngineBases.Contains(k); k = k.BaseType)
					foreach (var f in k.GetFields(Declared))
						if (IsSerialized(f))
						{
							fields.Add(f);
							FieldByName.TryAdd(f.Name, f);
							if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum) HasReferences |= !f.FieldType.IsValueType || Info(f.FieldType).HasReferences;
						}
				Fields = fields.ToArray();
				if (!typeof(Object).IsAssignableFrom(t)) return;
				Awake = Message("Awake");
				Start = Message("Start");
				Update = Message("Update");
				LateUpdate = Message("LateUpdate");
				OnEnable = Message("OnEnable");
				OnDisable = Message("OnDisable");
				OnDestroy = Message("OnDestroy");
				OnTransformParentChanged = Message("OnTransformParentChanged");
				OnTriggerEnter = Message("OnTriggerEnter", typeof(Collider));
				OnApplicationPause = Message("OnApplicationPause", typeof(bool));
			}

			// Most derived declaration wins, any visibility.
			MethodInfo Message(string name, Type arg = null)
			{
				for (var k = m_Type; k != null && k != typeof(object); k = k.BaseType)
					foreach (var m in k.GetMethods(Declared))
					{
						if (m.Name != name || m.IsGenericMethodDefinition) continue;
						var ps = m.GetParameters();
						if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(arg)) return m;
					}
				return null;
			}

			// SendMessage target: a method of that name with no parameter or one that takes the value.
			public MethodInfo FindReceiver(string name, object value, bool hasValue)
			{
				if (!m_Receivers.TryGetValue(name, out var all))
				{
					var list = new List<MethodInfo>();
					for (var k = m_Type; k != null && !s_EngineBases.Contains(k); k = k.BaseType)
						foreach (var m in k.GetMethods(Declared))
							if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
					m_Receivers[name] = all = list.ToArray();
				}
				MethodInfo noArg = null, oneArg = null;
				foreach (var m in all)
				{
					var ps = m.GetParameters();
					if (ps.Length == 0) noArg ??= m;
					else if (oneArg == null && (!hasValue || (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))) oneArg = m;
				}
				return hasValue ? oneArg ?? noArg : noArg ?? oneArg;
			}

			// Like Unity: public or [SerializeField], not static/readonly/[NonSerialized], of a type Unity serializes.
			static bool IsSerialized(FieldInfo f)
			{
				if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
				return IsSerializableType(f.FieldType, true);
			}

			internal static bool IsSerializableType(Type t, bool allowContainer)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
				if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
				if (t.IsArray) return allowContainer && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					return allowContainer && IsSerializableType(t.GetGenericArguments()[0], false);
				if (t.IsGenericTypeDefinition || t.IsAbstract || t.IsInterface || (t.IsGenericType && t.IsValueType)) return false;
				if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
#pragma warning disable SYSLIB0050 // [Serializable] is what Unity's serializer looks at
				return (t.Attributes & TypeAttributes.Serializable) != 0 || (t.IsValueType && t.Namespace == "UnityEngine");
#pragma warning restore SYSLIB0050
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal object m_Wait;
		internal float m_Until;
		internal int m_LastFrame;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}
	}
}
