// Stand-in for the Unity engine's Application, Time, Input, Screen and Debug (not the real engine): an Android phone's paths and language from Settings, host-driven time and keys, console logging.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isPlaying => true;
		public static string loadedLevelName { get; internal set; } = "";


		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(Settings.SaveFolder, "cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		public static SystemLanguage systemLanguage =>
			Enum.TryParse(Settings.Language, true, out SystemLanguage lang) ? lang : SystemLanguage.Unknown;

		// Runs the scene builder that the host registered under that name.
		public static void LoadLevelAdditive(string name) => EngineHost.Load(name);

		public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
	}

	public static class Time
	{
		static double s_Time;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time => (float)s_Time;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt;
			s_Time += deltaTime;
		}
	}

	public static class Input
	{
		internal static HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

		// True during the one frame after the host set the key.
		public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

		internal static void BeginFrame() { (s_Down, s_Pending) = (s_Pending, s_Down); }
		internal static void EndFrame() => s_Down.Clear();
	}

	public static class Screen
	{
		public static int width => Settings.Landscape ? 1920 : 1080;
		public static int height => Settings.Landscape ? 1080 : 1920;
	}

	public static class Debug
	{
		static string Text(object message) => message == null ? "Null" : message.ToString();

		public static void Log(object message) => Console.WriteLine("[Log] " + Text(message));
		public static void LogWarning(object message) => Console.WriteLine("[Warning] " + Text(message));
		public static void LogError(object message) => Console.WriteLine("[Error] " + Text(message));

		// One line: type, message and the innermost frame that threw.
		public static void LogException(Exception exception)
		{
			string where = exception.StackTrace?.Split('\n')[0].Trim();
			Console.WriteLine("[Exception] " + exception.GetType().Name + ": " + exception.Message + (string.IsNullOrEmpty(where) ? "" : " " + where));
		}
	}
}
