/*
 * Plays whole games through HostRun and Autoplay and checks sounds, particles, score, theme and
 * the saved best score, using both the screen text and host.All, the full transcript. Runs come
 * from Autoplay.TutorialDone, so tapping Normal goes straight to play. Z and Theme pull single
 * values out of a screen so that two moments can be compared. The last test checks ShapeAnswer's
 * rules directly, with no host.
 */
using System.Text.RegularExpressions;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// Takes the third number of the player's pos vector. Two equal readings a moment apart mean
	/// the run is not moving.
	/// </summary>
	static string Z(string screen) => Regex.Match(screen, @"player shape .* pos \([-\d.]+,[-\d.]+,([-\d.]+)\)").Groups[1].Value;

	static string Theme(string screen) => Regex.Match(screen, @"theme (\w+)").Groups[1].Value;

	[Fact]
	public void NormalGamePassesLevelsUpThroughTheRingCollidesAndShowsResult()
	{
		var run = Autoplay.TutorialDone();
		using (var host = run.Start())
		{
			string screen = host.Do("wait 3", "tap Button Normal", "wait 2");
			Assert.Contains("state GameStatePlay", screen);
			Assert.Contains("player shape Circle scale", screen);
			Assert.Contains("Sprite Ready", host.Do("wait 0.5"));
			Assert.Contains("Sprite Go", host.Do("wait 1.5"));
			string theme = Theme(screen);

			// Morph: sound and the tapped button selected (its colour differs from the others).
			screen = host.Do("tap Morph/Button Cross", "send \"Morph/Button Cross\" get_color", "send \"Morph/Button Square\" get_color");
			Assert.Contains("[NativeSE] play morph.wav", screen);
			Assert.Contains("player shape Cross", screen);
			// The two RGBA results are the tapped Cross and the untapped Square, in send order.
			var colours = Regex.Matches(screen, @"= (RGBA.*)");
			Assert.NotEqual(colours[0].Groups[1].Value, colours[1].Groups[1].Value);

			screen = Autoplay.Play(host, "level 2", 30);
			// level1 runs from the last Normal start up to the first "level 2", so these checks
			// cover the first level only.
			string level1 = host.All.Substring(host.All.LastIndexOf("> tap Button Normal"));
			level1 = level1.Substring(0, level1.IndexOf("level 2"));
			Assert.Contains("[NativeSE] play through1.wav", level1);
			Assert.Contains("[NativeSE] play through2.wav", level1);
			Assert.Contains("[Particle] Gimmick Particle play", level1);
			Assert.Contains("Label Score \"1\"", level1);
			Assert.Contains(" ring", level1);
			// No gimmick name with a suffix from _2 to _6 may appear before level 2.
			Assert.DoesNotMatch(@"gimmick \w+_[2-6] ", level1);   // level 1 draws from its own list
			Assert.Contains("[NativeSE] play levelup.wav", screen);
			Assert.Contains("[Particle] LevelUp Particle play", screen);
			Assert.Contains("Sprite LevelUp", screen);
			// Levelling up changes the theme.
			Assert.NotEqual(theme, Theme(screen));

			// A wrong shape collides: game over, ghost answer, new record, result panel; best score saved.
			screen = Autoplay.Play(host, "Button Retry", 30, true);
			string point = Regex.Match(screen, @"point (\d+)").Groups[1].Value;
			Assert.Contains("[NativeSE] play collide.wav", host.All);
			Assert.Contains("[Particle] Collide Particle play", host.All);
			Assert.Contains("Sprite GameOver", host.All);
			Assert.Contains("[NativeSE] play newrecord.wav", host.All);
			Assert.Contains(" ghost ", screen);
			Assert.Contains("button GameUI/ResultUI/Button Title", screen);
			// The score shown must be saved as Normal's entry, the second in BestScores. Up to six
			// escape characters may sit between the key and the list: a score of 7 must appear as
			// [0,7].
			Assert.Matches("BestScores.{0,6}\\[0," + point + "\\]", run.SavedPrefs);

			// Retry starts over with the opening; pause stops the run, play resumes it, title goes back.
			screen = host.Do("tap Button Retry", "wait 5");
			Assert.Contains("point 0", screen);
			Assert.Contains("level 1", screen);
			Assert.DoesNotContain("ResultUI", screen);
			screen = host.Do("tap Button Pause", "wait 0.1");
			Assert.Contains("button GameUI/PauseUI/Button Play", screen);
			// While paused, z is unchanged after a second; after Play it changes within half a
			// second.
			Assert.Equal(Z(screen), Z(host.Do("wait 1")));
			screen = host.Do("tap Button Play", "wait 0.1");
			Assert.DoesNotContain("PauseUI", screen);
			Assert.NotEqual(Z(screen), Z(host.Do("wait 0.5")));
			screen = host.Do("tap Button Pause", "tap Button Title", "wait 3");
			Assert.Contains("state GameStateTitle", screen);
			Assert.Contains("Button Normal", screen);
		}
	}

	[Fact]
	public void ClearingNormalUnlocksHardWhileExtremeNeverClears()
	{
		var run = Autoplay.TutorialDone();
		using (var host = run.Start())
		{
			host.Do("wait 3", "tap Button Normal", "wait 4");
			// Autoplay reaches Normal's clear at 30 points. The clear screen shows the score and
			// the Hard unlock, and mode 1 is already saved as cleared before the dialog is
			// answered.
			string screen = Autoplay.Play(host, "Button No", 120);
			Assert.Contains("point 30", screen);
			Assert.Contains("ClearUI/Container/Score/Label Score \"30\"", screen);
			Assert.Contains("Unlock Hard", screen);
			Assert.Contains("ClearedGameModes\\\":[1]", run.SavedPrefs);
			screen = host.Do("tap Panel Dialog/Scale/Button Back", "wait 3");   // closed without an answer
			Assert.Contains("state GameStateTitle", screen);
			Assert.Contains("button GameUI/TitleUI/Container/Controls/Default/Button Hard", screen);
			Assert.DoesNotContain("Button Extreme", screen);

			// Extreme (what its title button calls) runs on past Normal's clear point.
			host.Do("send GameController StartGame Extreme", "wait 4");
			screen = Autoplay.Play(host, "point 32", 120);
			Assert.Contains("game mode Extreme", screen);
			Assert.Contains("state GameStatePlay", screen);
			Assert.DoesNotContain("ClearUI", host.All.Substring(host.All.LastIndexOf("StartGame Extreme")));
		}
	}

	[Fact]
	public void ShapeAnswerNeedsShapeAndScaleAndLocksOnlyWhenTheScaleCrossesTheMiddle()
	{
		// Cross with a scale range of 0.9 to 1.1, both ends included: 1.15 fails, and so does a
		// Circle.
		var answer = new ShapeAnswer(ShapeType.Cross, 0.9f, 1.1f);
		Assert.True(answer.IsCorrect(ShapeType.Cross, 0.9f));
		Assert.True(answer.IsCorrect(ShapeType.Cross, 1.1f));
		Assert.False(answer.IsCorrect(ShapeType.Cross, 1.15f));
		Assert.False(answer.IsCorrect(ShapeType.Circle, 1f));
		// Lockable needs the right shape and two scales around the middle, 1.0: 0.95 and 1.05
		// lock, and so do 1.05 and 1.0. Neither 0.9 and 0.95 nor 1.0 and 1.05 locks.
		Assert.True(answer.IsLockable(ShapeType.Cross, 0.95f, 1.05f));
		Assert.True(answer.IsLockable(ShapeType.Cross, 1.05f, 1f));
		Assert.False(answer.IsLockable(ShapeType.Cross, 0.9f, 0.95f));
		Assert.False(answer.IsLockable(ShapeType.Cross, 1f, 1.05f));
		Assert.False(answer.IsLockable(ShapeType.Circle, 0.95f, 1.05f));
	}
}
