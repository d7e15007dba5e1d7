// Stand-in for the Java class SoundEffect.SoundEffectPlayer (the native sound-effect player, not the real plug-in): loads files by id, reports each load's end to the NativeSEPlayer object the next frame (as the plug-in's UnitySendMessage does) and prints what is played.
using System;
using System.Collections.Generic;
using System.IO;

namespace SoundEffect
{
	public static class SoundEffectPlayer
	{
		static readonly Dictionary<int, string> s_Files = new Dictionary<int, string>();

		public static void Initialize(int maxStreams)
		{
			s_Files.Clear();
		}

		public static string Load(string path)
		{
			if (!File.Exists(path))
			{
				Console.WriteLine("[NativeSE] missing " + path);
				return "0";
			}
			int id = s_Files.Count + 1;
			s_Files[id] = path;
			Console.WriteLine("[NativeSE] load " + Path.GetFileName(path));
			UnityEngine.EngineHost.UnitySendMessage("NativeSEPlayer", "OnLoaded", id.ToString());
			return id.ToString();
		}

		public static string Play(int id, float volume, int priority, int loop, float rate)
		{
			if (!s_Files.TryGetValue(id, out var path)) return "error";
			Console.WriteLine("[NativeSE] play " + Path.GetFileName(path));
			return "ok";
		}
	}
}
