// Stand-in for the Google Play games service plug-in (not the real service): prints the achievements the game unlocks.
using System;

public class GooglePlayGameService : Singleton<GooglePlayGameService>
{
	public void UnlockAchievement(string id, float progress)
	{
		Console.WriteLine("[GooglePlay] achievement " + id + " " + progress);
	}
}
