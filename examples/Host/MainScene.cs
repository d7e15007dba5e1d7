// Scene "Main", the first one: SceneManager, which merges the other scenes into it, and ApplicationManager.
using System.Collections.Generic;
using UnityEngine;
using static Build;

static class MainScene
{
	public static void Build()
	{
		var sceneManager = Add<SceneManager>(Obj("SceneManager"));
		Set(sceneManager, "m_MergeScene", new List<string> { "Main", "Game", "UI", "Sound" });
		Add<ApplicationManager>(Obj("ApplicationManager"));
	}
}
