// Stand-in for the Unity engine's Resources (not the real engine): templates registered by the host, ScriptableObject data from "<path>.json", AudioClips from "<path>.wav", under Resources/ beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string s_Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly HashSet<string> s_Warned = new HashSet<string>();

		public static void Register(string path, Object asset) => s_Registered[path] = asset;

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			if (s_Registered.TryGetValue(path, out var asset))
			{
				if (type.IsInstanceOfType(asset)) return asset;
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
				if (asset is Component c && type == typeof(GameObject)) return c.gameObject;
				// When the registered asset is not of the requested type and cannot be mapped
				// between GameObject and Component, this stub returns it anyway, unlike Unity,
				// which returns null; Load<T> still gives null through its as-cast.
				return asset;
			}
			string key = path + "|" + type.FullName;
			if (s_Cache.TryGetValue(key, out var cached) && cached) return cached;
			string file = Path.Combine(s_Root, path);
			Object result = null;
			if (type.IsAssignableFrom(typeof(AudioClip)) && File.Exists(file + ".wav"))
				result = LoadWav(file + ".wav", Path.GetFileName(path));
			else if (type != typeof(Object) && !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && File.Exists(file + ".json"))
			{
				using var doc = JsonDocument.Parse(File.ReadAllText(file + ".json"));
				result = (Object)FromJson(doc.RootElement, type);
				if (result != null && string.IsNullOrEmpty(result.name)) result.name = Path.GetFileName(path);
			}
			if (result != null) s_Cache[key] = result;
			return result;
		}

		/// <summary>
		/// This does nothing in this stub, unlike Unity, which unloads the asset's data from
		/// memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		// Length from the RIFF header: data size / byte rate.
		static AudioClip LoadWav(string file, string name)
		{
			byte[] b = File.ReadAllBytes(file);
			int byteRate = 0, dataSize = 0;
			for (int p = 12; p + 8 <= b.Length;)
			{
				string id = System.Text.Encoding.ASCII.GetString(b, p, 4);
				int size = BitConverter.ToInt32(b, p + 4);
				if (id == "fmt " && p + 16 <= b.Length) byteRate = BitConverter.ToInt32(b, p + 16);
				if (id == "data") { dataSize = Math.Min(size, b.Length - p - 8); break; }
				p += 8 + size + (size & 1);
			}
			return AudioClip.Create(name, byteRate > 0 ? (float)dataSize / byteRate : 0f);
		}

		// A JSON value as the given field type; objects become new instances whose serialized fields are filled by name.
		static object FromJson(JsonElement e, Type t)
		{
			if (t == typeof(string)) return e.GetString();
			if (t == typeof(bool)) return e.GetBoolean();
			if (t.IsEnum) return Enum.Parse(t, e.GetString());
			if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (e.ValueKind == JsonValueKind.String) return Load(e.GetString(), t);
				if (e.ValueKind != JsonValueKind.Object || typeof(GameObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t) || t.IsAbstract) return Warn(t.Name + " cannot be made from JSON");
				var obj = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateRaw(t) : (Object)Activator.CreateInstance(t, true);
				Fill(obj, e);
				(obj as ScriptableObject)?.Loaded();
				return obj;
			}
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var items = new List<object>();
				if (e.ValueKind == JsonValueKind.Array) foreach (var item in e.EnumerateArray()) items.Add(FromJson(item, et));
				if (t.IsArray)
				{
					var arr = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
					return arr;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in items) list.Add(item);
				return list;
			}
			if (e.ValueKind != JsonValueKind.Object) return Warn("cannot read " + e.ValueKind + " as " + t.Name);
			object target = Activator.CreateInstance(t, true);
			Fill(target, e);
			return target;
		}

		static void Fill(object target, JsonElement e)
		{
			var info = EngineHost.Info(target.GetType());
			foreach (var p in e.EnumerateObject())
			{
				if (target is Object o && p.Name == "name") { o.name = p.Value.GetString(); continue; }
				if (info.FieldByName.TryGetValue(p.Name, out var f)) f.SetValue(target, FromJson(p.Value, f.FieldType));
				else Warn(target.GetType().Name + " has no serialized field '" + p.Name + "'");
			}
		}

		static object Warn(string message)
		{
			if (s_Warned.Add(message)) Debug.LogWarning("Resources: " + message);
			return null;
		}
	}
}
