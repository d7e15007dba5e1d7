/*
 * Runs the game several times against one save folder and checks rewards that depend on earlier
 * sessions. run.Run plays one scripted session, and SaveFile seeds or edits the PlayerPrefs JSON
 * between sessions. That file keeps a settings record and a SaveData_1 progress record under
 * strings, each stored as a JSON string, so reading a field means parsing twice. A reward shows up
 * as a TrackPageView call under /reward/ together with the reward dialog.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Rewards (install, SNS share, review and clear dialogs), the reminder notification, and saving across restarts.
public class SaveRewardTests
{
	[Fact]
	public void InstalledAppCountRiseBetweenRunsIsRewarded()
	{
		// The first session only records 2. The second sees 3 and rewards the rise. The third sees
		// 2, grants nothing and keeps the stored 3.
		var run = new HostRun("GAME_LANGUAGE", "English", "GAME_INSTALLED_APPS", "2");
		Assert.DoesNotContain("/reward/", run.Run("wait 3\nshow"));
		Assert.Equal("2", SaveFile.Setting(run, "InstalledAppCount"));

		run.Settings["GAME_INSTALLED_APPS"] = "3";
		string all = run.Run("wait 3\nshow");
		Assert.Contains("[Native] TrackPageView(/reward/install)", all);
		Assert.Contains("label Anchor Center/Panel Dialog/Scale/Label Message \"You got a reward!\"", all);

		run.Settings["GAME_INSTALLED_APPS"] = "2";
		Assert.DoesNotContain("/reward/", run.Run("wait 3\nshow"));
		Assert.Equal("3", SaveFile.Setting(run, "InstalledAppCount"));
	}

	[Fact]
	public void ShareIsRewardedOnceOnResumePastTheSuccessTimeAndPauseRegistersReminder()
	{
		var run = new HostRun("GAME_LANGUAGE", "English");
		// Pausing registers a local notification 86400 seconds (one day) ahead. Resuming straight
		// after the share is too early for a reward.
		string all = run.Run("wait 3\ntap Button Share\nwait 1\ntap Button Twitter\npause\nresume\nshow");
		Assert.Contains("[Native] registerLocalNotification(0, Shape Game, Come back and play!, 86400)", all);
		Assert.DoesNotContain("/reward/", all);
		Assert.DoesNotContain("0001-01-01", SaveFile.Setting(run, "SNSPostDate"));

		// The share was made an hour ago (the rule compares the saved post date with the clock).
		SaveFile.SetSetting(run, "SNSPostDate", DateTime.Now.AddHours(-1).ToString("s"));
		// This session resumes twice and shares again, yet the reward is tracked exactly once.
		all = run.Run("wait 3\nresume\nshow\ntap Button OK\nresume\ntap Button Share\nwait 1\ntap Button Twitter");
		Assert.Single(Regex.Matches(all, Regex.Escape("[Native] TrackPageView(/reward/sns)")));
		Assert.Contains("Label Message \"You got a reward!\"", all);

		// Another share an hour old, but the last reward was less than a day ago.
		SaveFile.SetSetting(run, "SNSPostDate", DateTime.Now.AddHours(-1).ToString("s"));
		Assert.DoesNotContain("/reward/", run.Run("wait 3\nresume\nshow"));
	}

	[Fact]
	public void ClearAndReviewDialogsOpenTheStoreAndProgressSurvivesRestart()
	{
		var run = new HostRun("GAME_LANGUAGE", "English");
		SaveFile.Write(run, "{\"CustomSaveDataVersion\":\"SaveData_1\"}", "{\"TutorialFinished\":true}");
		using (var host = run.Start())
		{
			// Setting the point to 29 leaves a single pass before Normal's clear at 30, so
			// Autoplay quickly reaches the rating dialog.
			host.Do("wait 3", "tap Button Normal", "wait 4", "send GameController set_Point 29");
			string screen = Autoplay.Play(host, "Button Yes", 30);
			Assert.Contains("Label Message \"Please rate us\"", screen);
			screen = host.Do("tap Button Yes", "wait 4");
			// Only the transcript after the last Yes tap is checked, so output from before it
			// doesn't count.
			string yes = host.All.Substring(host.All.LastIndexOf("> tap Button Yes"));
			Assert.Contains("[OpenURL] market://details?id=com.example.shapegame", yes);
			Assert.Contains("[Native] TrackPageView(/reward/review)", yes);
			Assert.Contains("button GameUI/TitleUI/Container/Controls/Default/Button Hard", screen);

			// The review dialog opens the store page too, but grants no reward.
			host.Do("send RewardManager ShowReviewRewardDialog 0.5 Review", "wait 1", "tap Button Yes");
			string review = host.All.Substring(host.All.LastIndexOf("> tap Button Yes"));
			Assert.Contains("[OpenURL] market://details?id=com.example.shapegame", review);
			Assert.DoesNotContain("/reward/", review);
			// Quit ends the first session before the second Start relaunches on the same save
			// folder.
			host.Send("quit");
			host.WaitForExit();
		}
		using (var host = run.Start())
		{
			string screen = host.Do("wait 3");
			Assert.Contains("Button Hard", screen);
			Assert.DoesNotContain("Button Secret", screen);
			// After the relaunch, Hard is unlocked and Normal's best of 30 is read back from the
			// save.
			Assert.Contains("label Anchor Center/Panel BestScore/Scale/Grid/Normal/Label Score \"30\"", host.Do("tap Button Ranking", "wait 1"));
			Assert.Contains("state GameStatePlay", host.Do("tap Panel BestScore/Scale/Button Close", "wait 1", "tap Button Normal", "wait 1"));
		}
	}

	[Fact]
	public void AnotherSaveVersionStartsProgressFreshButKeepsSettings()
	{
		// The game is set to save version 2 while the file says SaveData_1. Progress is dropped,
		// so Secret shows and Hard doesn't, but the BGEnabled false setting still applies and no
		// music plays.
		var run = new HostRun("GAME_SAVE_VERSION", "2");
		SaveFile.Write(run, "{\"CustomSaveDataVersion\":\"SaveData_1\",\"BGEnabled\":false}", "{\"ClearedGameModes\":[1],\"TutorialFinished\":true}");
		string all = run.Run("wait 3\nshow");
		Assert.Contains("[Error] Save Data Version is Defferent", all);
		Assert.Contains("Button Secret", all);
		Assert.DoesNotContain("Button Hard", all);
		Assert.DoesNotContain("[Audio] play", all);
		Assert.Equal("false", SaveFile.Setting(run, "BGEnabled"));
	}
}

// The save folder's PlayerPrefs file in the game's own format: the settings record and the progress record (save version 1).
static class SaveFile
{
	/// <summary>
	/// Key of the settings record in the prefs file's strings map.
	/// </summary>
	const string SettingsKey = "SystemSaveData_10";

	static string PathOf(HostRun run) => Path.Combine(run.SaveFolder, "playerprefs.json");

	public static void Write(HostRun run, string settings, string progress)
	{
		// Both records are stored as JSON strings inside strings, not as nested objects.
		var strings = new JsonObject { [SettingsKey] = settings, ["SaveData_1"] = progress };
		File.WriteAllText(PathOf(run), new JsonObject { ["strings"] = strings }.ToJsonString());
	}

	/// <summary>
	/// Parses the file, then the settings string inside it, and returns the field as JSON text. A
	/// number comes back bare, such as 2, and a string keeps its quotes. A missing field gives
	/// null, so the ToJsonString call throws.
	/// </summary>
	public static string Setting(HostRun run, string field) => JsonNode.Parse((string)JsonNode.Parse(run.SavedPrefs)["strings"][SettingsKey])[field].ToJsonString();

	public static void SetSetting(HostRun run, string field, string value)
	{
		// Starts from the saved prefs text, so a prefs file must already exist; the value is
		// written back as a JSON string.
		var prefs = JsonNode.Parse(run.SavedPrefs);
		var settings = JsonNode.Parse((string)prefs["strings"][SettingsKey]);
		settings[field] = value;
		prefs["strings"][SettingsKey] = settings.ToJsonString();
		File.WriteAllText(PathOf(run), prefs.ToJsonString());
	}
}
