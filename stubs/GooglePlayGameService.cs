// Stand-in for the Google Play games service plug-in (not the real service): keeps unlocked achievements and prints them.
using System;
using System.Collections.Generic;

public class GooglePlayGameService : Singleton<GooglePlayGameService>
{
	public readonly Dictionary<string, float> Achievements = new Dictionary<string, float>();

	public void UnlockAchievement(string id, float progress)
	{
		Achievements[id] = progress;
		Console.WriteLine("[GooglePlay] achievement " + id + " " + progress);
	}
}
