using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class TutorialTests
{
	static string Z(string screen) => Regex.Match(screen, @"player shape .* pos \([-\d.]+,[-\d.]+,([-\d.]+)\)").Groups[1].Value;

	[Fact]
	public void FirstNormalStartWalksTheLessonThenPlaysAndLaterStartsSkipIt()
	{
		var run = new HostRun();
		using (var host = run.Start())
		{
			string screen = host.Do("wait 3", "tap Button Normal", "wait 3");
			Assert.Contains("state GameStateTutorial", screen);
			Assert.Contains("theme Tutorial", screen);
			Assert.Contains("InGameUI/Sprite Tutorial", screen);
			Assert.Contains("Message_Introduction", host.Do("wait 3"));
			screen = host.Do("wait 8");
			Assert.Contains("Message_Morph", screen);

			// Halted before Cross_1 with the wrong shape; only the Cross button blinks (its colour swaps every half second).
			Assert.Contains("player shape Circle scale 1.00", screen);
			Assert.Contains("gimmick Cross_1", screen);
			string z = Z(screen);
			var sample = new[] { "wait 0.25", "send \"Morph/Button Cross\" get_color", "send \"Morph/Button Square\" get_color" };
			string colours = host.Do(sample.Concat(sample).Concat(sample).Concat(sample).ToArray());
			Assert.Equal(z, Z(colours));
			var seen = Regex.Matches(colours, @"= (RGBA.*)").Select(m => m.Groups[1].Value).ToList();
			Assert.Equal(2, seen.Where((c, i) => i % 2 == 0).Distinct().Count());
			Assert.Single(seen.Where((c, i) => i % 2 == 1).Distinct());

			// Pinch during support zooms the player.
			Assert.Contains("scale 0.90", host.Do("pinch 25"));
			Assert.Contains("scale 1.00", host.Do("pinch -25"));

			// The right shape at a wrong size is held before the gimmick with the pinch hint; the answer's size passes it.
			host.Do("pinch 50");
			screen = host.Do("tap Morph/Button Cross", "wait 3");
			Assert.Equal(z, Z(screen));
			Assert.Contains("sprite GameUI/TutorialUI/Pinch/Pinch Left", screen);
			Assert.DoesNotContain("play collide.wav", host.All);
			Assert.Contains("[NativeSE] play through1.wav", host.Do("pinch -50", "wait 3"));
			host.Do("tap Morph/Button Square", "wait 3");
			screen = host.Do("tap Morph/Button Triangle", "wait 3");
			Assert.Contains("[NativeSE] play through3.wav", screen);
			// The fourth gimmick is met without help: collide, the collide message, the start message.
			Assert.Contains("[NativeSE] play collide.wav", screen);
			Assert.DoesNotContain("button GameUI/InGameUI/Morph", screen);
			screen = host.Do("wait 2");
			Assert.Contains("Message_Collide", screen);
			Assert.Contains("ghost Circle", screen);
			Assert.Contains("Message_Start", host.Do("wait 3"));
			Assert.DoesNotContain("TutorialFinished\\\":true", run.SavedPrefs);

			// Resumed into normal play on a fresh run, saved as finished.
			screen = host.Do("wait 3");
			Assert.Contains("state GameStatePlay", screen);
			Assert.Contains("point 0", screen);
			Assert.Contains("button GameUI/InGameUI/Morph/Button Circle", screen);
			Assert.DoesNotContain("theme Tutorial", screen);
			Assert.NotEqual(Z(screen), Z(host.Do("wait 0.5")));
			Assert.Contains("TutorialFinished\\\":true", run.SavedPrefs);

			string lesson = host.All.Substring(host.All.IndexOf("> tap Button Normal"));
			var gimmicks = Regex.Matches(lesson, @"gimmick (\w+) at").Select(m => m.Groups[1].Value).Distinct().Take(4);
			Assert.Equal(new[] { "Cross_1", "Square_1", "Triangle_3", "Circle_1" }, gimmicks);
		}

		using (var host = run.Start())
		{
			string screen = host.Do("wait 3", "tap Button Normal", "wait 5");
			Assert.Contains("state GameStatePlay", screen);
			Assert.DoesNotContain("TutorialUI", host.All);
			Assert.DoesNotContain("theme Tutorial", host.All);

			// The title's tutorial button, after Yes, gives the lesson again.
			host.Do("tap Button Pause", "tap Button Title", "wait 3", "tap Button Tutorial", "wait 1");
			screen = host.Do("tap Button Yes", "wait 8");
			Assert.Contains("state GameStateTutorial", screen);
			Assert.Contains("Message_Morph", screen);
		}
	}
}
