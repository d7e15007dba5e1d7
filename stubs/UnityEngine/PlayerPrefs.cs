// Stand-in for the Unity engine's PlayerPrefs (not the real engine): int/float/string values kept in Settings.SaveFolder/playerprefs.json, read lazily, written on Save (and at pause and exit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, int> s_Ints = new Dictionary<string, int>();
		static Dictionary<string, float> s_Floats = new Dictionary<string, float>();
		static Dictionary<string, string> s_Strings = new Dictionary<string, string>();
		static string s_File;
		static bool s_Dirty, s_Hooked;

		class Data
		{
			public Dictionary<string, int> ints { get; set; }
			public Dictionary<string, float> floats { get; set; }
			public Dictionary<string, string> strings { get; set; }
		}

		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions
		{
			WriteIndented = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
		};

		// (Re)loads when first used or when Settings.SaveFolder has changed.
		static void Ensure()
		{
			string file = Path.Combine(Settings.SaveFolder, "playerprefs.json");
			if (file == s_File) return;
			s_File = file;
			s_Dirty = false;
			Data d = null;
			if (File.Exists(file))
				try { d = JsonSerializer.Deserialize<Data>(File.ReadAllText(file), s_Json); }
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable " + file + ": " + e.Message); }
			s_Ints = d?.ints ?? new Dictionary<string, int>();
			s_Floats = d?.floats ?? new Dictionary<string, float>();
			s_Strings = d?.strings ?? new Dictionary<string, string>();
			if (!s_Hooked)
			{
				s_Hooked = true;
				AppDomain.CurrentDomain.ProcessExit += (_, _) => { if (s_Dirty) Save(); };
			}
		}

		static void Changed(string key, object except)
		{
			if (except != (object)s_Ints) s_Ints.Remove(key);
			if (except != (object)s_Floats) s_Floats.Remove(key);
			if (except != (object)s_Strings) s_Strings.Remove(key);
			s_Dirty = true;
		}

		public static void SetInt(string key, int value) { Ensure(); Changed(key, s_Ints); s_Ints[key] = value; }
		public static void SetFloat(string key, float value) { Ensure(); Changed(key, s_Floats); s_Floats[key] = value; }
		public static void SetString(string key, string value) { Ensure(); Changed(key, s_Strings); s_Strings[key] = value; }

		public static int GetInt(string key, int defaultValue = 0) { Ensure(); return s_Ints.TryGetValue(key, out var v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { Ensure(); return s_Floats.TryGetValue(key, out var v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { Ensure(); return s_Strings.TryGetValue(key, out var v) ? v : defaultValue; }

		public static bool HasKey(string key) { Ensure(); return s_Ints.ContainsKey(key) || s_Floats.ContainsKey(key) || s_Strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Ensure(); Changed(key, null); }

		public static void DeleteAll()
		{
			Ensure();
			s_Ints.Clear();
			s_Floats.Clear();
			s_Strings.Clear();
			s_Dirty = true;
		}

		public static void Save()
		{
			Ensure();
			Directory.CreateDirectory(Settings.SaveFolder);
			File.WriteAllText(s_File, JsonSerializer.Serialize(new Data { ints = s_Ints, floats = s_Floats, strings = s_Strings }, s_Json));
			s_Dirty = false;
		}
	}
}
