// Stand-in for the Unity engine's PlayerPrefs (not the real engine): string values kept in Settings.SaveFolder/playerprefs.json, read lazily, written on Save (and at pause and exit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Strings;
		static string s_File;
		static bool s_Dirty;

		class Data
		{
			public Dictionary<string, string> strings { get; set; }
		}

		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions
		{
			WriteIndented = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
		};

		// Loads when first used (Settings.SaveFolder is read once and never changes).
		static void Ensure()
		{
			if (s_File != null) return;
			s_File = Path.Combine(Settings.SaveFolder, "playerprefs.json");
			Data d = null;
			if (File.Exists(s_File))
				try { d = JsonSerializer.Deserialize<Data>(File.ReadAllText(s_File), s_Json); }
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable " + s_File + ": " + e.Message); }
			s_Strings = d?.strings ?? new Dictionary<string, string>();
			AppDomain.CurrentDomain.ProcessExit += (_, _) => { if (s_Dirty) Save(); };
		}

		public static void SetString(string key, string value) { Ensure(); s_Strings[key] = value; s_Dirty = true; }

		public static string GetString(string key) { Ensure(); return s_Strings.TryGetValue(key, out var v) ? v : ""; }

		public static bool HasKey(string key) { Ensure(); return s_Strings.ContainsKey(key); }

		public static void Save()
		{
			Ensure();
			Directory.CreateDirectory(Settings.SaveFolder);
			File.WriteAllText(s_File, JsonSerializer.Serialize(new Data { strings = s_Strings }, s_Json));
			s_Dirty = false;
		}
	}
}
