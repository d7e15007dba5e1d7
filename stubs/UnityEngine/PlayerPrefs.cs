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
		static Dictionary<string, string> s_Strings = new Dictionary<string, string>();
		static string s_File;
		static bool s_Dirty, s_Hooked;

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
			s_Strings = d?.strings ?? new Dictionary<string, string>();
			if (!s_Hooked)
			{
				s_Hooked = true;
				AppDomain.CurrentDomain.ProcessExit += (_, _) => { if (s_Dirty) Save(); };
			}
		}

		public static void SetString(string key, string value) { Ensure(); s_Strings[key] = value; s_Dirty = true; }

		public static string GetString(string key, string defaultValue = "") { Ensure(); return s_Strings.TryGetValue(key, out var v) ? v : defaultValue; }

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
