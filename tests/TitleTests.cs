/*
 * Checks the title screen from HostRun's screen text: which mode buttons a save unlocks, the title
 * sprite's fade-in, and that Escape quits only while no panel is open.
 */
using Xunit;

public class TitleTests
{
	[Fact]
	public void FreshLaunchShowsTitleWithDemoRunAndMusic()
	{
		var run = new HostRun();
		using (var host = run.Start())
		{
			string screen = host.Do("wait 3");
			Assert.Contains("Button Normal", screen);
			Assert.Contains("Button Secret", screen);
			Assert.DoesNotContain("Button Hard", screen);
			Assert.DoesNotContain("Button Extreme", screen);
			Assert.Contains("state GameStateTitle", screen);
			// The demo run already has a gimmick on screen at launch.
			Assert.Matches(@"gimmick \w+_\d at z", screen);
			Assert.Contains("theme ", screen);
			Assert.Contains("[Audio] play normal", host.All);
		}
	}

	[Fact]
	public void TitleFadesInWithExtremeAndHardButtonsOnceHardIsCleared()
	{
		var run = new HostRun();
		SaveFile.Write(run, "{\"CustomSaveDataVersion\":\"SaveData_1\"}", "{\"ClearedGameModes\":[1,2],\"TutorialFinished\":true}");
		using (var host = run.Start())
		{
			// Half a second in, the title sprite still shows a fractional alpha. By three seconds
			// its line has no alpha suffix, so it is fully shown.
			Assert.Matches(@"sprite GameUI/TitleUI/Container/Sprite Title title alpha 0\.\d+", host.Do("wait 0.5"));
			string screen = host.Do("wait 2.5");
			Assert.Contains("sprite GameUI/TitleUI/Container/Sprite Title title\n", screen.Replace("\r", ""));
			Assert.Contains("button GameUI/TitleUI/Container/Controls/Default/Button Hard", screen);
			Assert.Contains("button GameUI/TitleUI/Container/Controls/Button Extreme", screen);
			Assert.DoesNotContain("Button Secret", screen);
			Assert.DoesNotContain("(covered)", screen);

			// After a game, the hidden morph buttons lie over Extreme but don't take its touch.
			host.Do("tap Button Hard", "wait 5", "tap Button Pause", "tap Button Title", "wait 3");
			screen = host.Do("tap Button Extreme", "wait 4");
			Assert.DoesNotContain("is covered", screen);
			Assert.Contains("game mode Extreme", screen);
		}
	}

	[Fact]
	public void EscapeQuitsOnlyWhileNoPanelIsOpen()
	{
		using (var host = new HostRun().Start())
		{
			// Escape with the ranking panel open must not quit. Send then closes the panel and
			// presses Escape in one write, and WaitForExit returns the output up to the exit.
			host.Do("wait 3", "tap Controls/Button Ranking", "wait 0.5", "key Escape");
			Assert.DoesNotContain("applicationQuit", host.All);
			host.Send("tap Panel BestScore/Scale/Button Close\nkey Escape");
			Assert.Contains("[Native] applicationQuit()", host.WaitForExit());
		}
	}
}
