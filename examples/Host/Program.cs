// The start: does the engine's part for the game's scripts (scenes, frames, input, a text view of the screen).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

static class Program
{
	public const float FrameTime = 1f / 60f;

	static int Main(string[] args)
	{
		AdServer.Start(Settings.AdServerPort);
		// A fixed seed: the same commands give the same run.
		UnityEngine.Random.InitState(1);

		EngineHost.RegisterScene("Main", MainScene.Build);
		EngineHost.RegisterScene("Game", GameScene.Build);
		EngineHost.RegisterScene("UI", UIScene.Build);
		EngineHost.RegisterScene("Sound", SoundScene.Build);
		EngineHost.LoadScene("Main");
		foreach (var ui in UnityEngine.Object.FindObjectsOfType<UICamera>()) s_UICameras[ui.GetComponent<Camera>()] = ui.GetComponent<Camera>().clearFlags;

		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		var commands = new Commands();
		string line;
		while (!Quit && (line = input.ReadLine()) != null)
		{
			if (!commands.Run(line)) break;
		}
		AdServer.Stop();
		return 0;
	}

	// The game asked the phone to quit.
	static bool Quit => Native.QuitRequested;

	// Runs frames of 1/60 s; stops early when the game quits.
	// While the phone has the app in the background, no frames run.
	public static bool Paused;

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !Quit && !Paused; i++)
		{
			EngineHost.Frame(FrameTime);
			PrintClearFlags();
		}
	}

	// The UI cameras' clear flags, printed when they change: SolidColor hides the game behind the UI (fortune telling).
	static readonly Dictionary<Camera, CameraClearFlags> s_UICameras = new Dictionary<Camera, CameraClearFlags>();

	static void PrintClearFlags()
	{
		foreach (var camera in new List<Camera>(s_UICameras.Keys))
		{
			if (camera == null || camera.clearFlags == s_UICameras[camera]) continue;
			s_UICameras[camera] = camera.clearFlags;
			var flags = camera.clearFlags == CameraClearFlags.SolidColor ? "SolidColor" : camera.clearFlags.ToString();
			Console.WriteLine("[Camera] " + camera.transform.parent.name + " clear " + flags);
		}
	}
}
