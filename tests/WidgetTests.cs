/*
 * Drives a scripted host through text commands (wait, send, tap, show) and checks the widgets it
 * prints: localized messages, result and game-over panels in both orientations, the fade overlay,
 * title widgets and in-game buttons. HostRun.Run plays a whole script and returns all output,
 * while Start returns a live host whose Do calls share state, so each step builds on the earlier
 * ones. Answers to queries come back as lines starting with "= ", which Results collects in order.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class WidgetTests
{
	/// <summary>
	/// The lazy group with an optional \r before $ drops Windows line endings, so "= True\r\n=
	/// False" yields ["True", "False"]; lines without the "= " prefix are ignored.
	/// </summary>
	static string[] Results(string text) => Regex.Matches(text, @"^= (.*?)\r?$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

	[Fact]
	public void MessagesFollowThePhoneLanguageAndThePopupSwitchesIt()
	{
		var expected = new[] { ("Korean", "다시 놀러 와요!", "재도전"), ("French", "Come back and play!", "Retry") };   // a table, and the fallback
		foreach (var (language, remind, retry) in expected)
		{
			// Both "Retry" and 4 are expected to give the same retry text, so the common message
			// can be fetched by name or by that number.
			string all = new HostRun("GAME_LANGUAGE", language).Run("wait 0.1\nsend \"UI Root Portrait\" GetGameMessage REMIND\nsend \"UI Root Portrait\" GetCommonMessage Retry\n"
				+ "send \"UI Root Portrait\" GetCommonMessage 4");
			Assert.Equal(new[] { remind, retry, retry }, Results(all));
		}
		using (var host = new HostRun("GAME_LANGUAGE", "Korean").Start())
		{
			// Only the items and value queries answer with "= " lines; setting the value to
			// English adds none, which is why exactly two results are expected.
			string s = host.Do("wait 1", "send \"Panel Setting\" Open", "tap Button Language", "send \"Popup Language\" items", "send \"Popup Language\" value",
				"send \"Popup Language\" value English");
			Assert.Contains("sprite Anchor Center/Panel Setting/Popup Language popup_bg", s);   // UIButtonActivate showed it
			Assert.Equal(new[] { "[Japanese, English, Korean, Chinese]", "Korean" }, Results(s));
			Assert.Contains("[Localization] language English", s);
		}
	}

	[Fact]
	public void ResultAndGameOverPanelsInBothOrientations()
	{
		foreach (var (landscape, root) in new[] { ("0", "Portrait"), ("1", "Landscape") })
		{
			// Carriage returns are stripped so the multi-line Contains below can match on "\n"
			// alone.
			string all = new HostRun("GAME_LANDSCAPE", landscape).Run("wait 1\nsend \"UI Root " + root + "\" CreateResult 120 3 true\nsend \"UI Root " + root + "\" CreateResult 50 A\n"
				+ "send \"UI Root " + root + "\" CreateOver\nsend \"UI Root " + root + "\" CreateOver 77 B\nshow").Replace("\r", "");
			string result = "Anchor Center/Result " + root + "(Clone)/", over = "Anchor Center/GameOver " + root + "(Clone)/";
			// The order is fixed: the first CreateResult (flag true) adds the HighScore sprite,
			// and a CreateOver without score and rank prints only its title.
			Assert.Contains("label " + result + "Label Score \"120\"\nlabel " + result + "Label Rank \"3\"\nsprite " + result + "Sprite HighScore highscore\n"
				+ "sprite " + result + "Sprite Title result\nlabel " + result + "Label Score \"50\"\nlabel " + result + "Label Rank \"A\"\n"
				+ "sprite " + over + "Sprite Title gameover\nsprite " + over + "Sprite Title gameover\nlabel " + over + "Label Score \"77\"\nlabel " + over + "Label Rank \"B\"\n", all);
			// One match proves the second CreateResult, which has no flag, did not show the
			// high-score sprite.
			Assert.Single(Regex.Matches(all, "Sprite HighScore"));
		}
	}

	[Fact]
	public void FadeOutAndInCallBackAndBlockInput()
	{
		using (var host = new HostRun().Start())
		{
			// Waits first so the host is settled before fading starts.
			host.Do("wait 1");
			string s = host.Do("send \"UI Root Portrait\" CheckFadeIn", "send \"UI Root Portrait\" FadeOut", "wait 0.2", "send \"UI Root Portrait\" CheckFadeOut", "wait 0.4",
				"send \"UI Root Portrait\" CheckFadeOut", "send \"UI Root Portrait\" CheckFadeIn");
			// The results read as: faded in at start, not faded out after 0.2 s, faded out after
			// 0.6 s in total, and no longer faded in.
			Assert.Equal(new[] { "True", "False", "True", "False" }, Results(s));
			// The callback appears only after the 0.4 s wait, so the fade-out ends between 0.2 and
			// 0.6 s.
			Assert.Matches(@"wait 0\.4\r?\n\[Host\] FadeOut called back", s);
			Assert.Contains("sprite Fade black\n", s.Replace("\r", ""));
			Assert.Contains("button Fade", s);
			// While the black overlay stays up, the tap is blocked and the state remains the
			// title.
			s = host.Do("wait 2", "tap Button Normal", "wait 0.5");
			Assert.Contains("Button Normal is covered by UI Root Portrait/Fade", s);
			Assert.Contains("state GameStateTitle", s);
			s = host.Do("send \"UI Root Portrait\" FadeIn", "wait 0.6", "send \"UI Root Portrait\" CheckFadeIn");
			Assert.Contains("[Host] FadeIn called back", s);
			Assert.Equal("True", Results(s).Single());
			Assert.DoesNotContain("Fade black", s);
			Assert.DoesNotContain("button Fade", s);
			// A partial alpha shows the overlay at 0.50 and still blocks input, while 0 removes
			// it.
			s = host.Do("send \"UI Root Portrait\" DispFade 0.5", "wait 0.1");
			Assert.Contains("sprite Fade black alpha 0.50", s);
			Assert.Contains("button Fade", s);
			s = host.Do("send \"UI Root Portrait\" DispFade 0", "wait 0.1");
			Assert.DoesNotContain("Fade black", s);
		}
	}

	[Fact]
	public void WidgetsOfTheTitleAndItsPanels()
	{
		using (var host = new HostRun().Start())
		{
			string s = host.Do("wait 1", "send BackgroundPlayer/Background sortingLayerName", "send BackgroundPlayer/Background sortingOrder", "send \"Label FPS\" position",
				"send \"Panel BestScore/Scale/Sprite Window\" type", "send \"Normal/Bar\" type", "send \"Input Name\" type");
			// SortingLayer on the renderer; FPS label pinned to the top left corner; the sprite classes' fixed types.
			Assert.Equal(new[] { "Background", "-10", "(-5390.0, 10920.0, 0.0)", "Sliced", "Filled", "Tiled" }, Results(s));

			s = host.Do("send \"Panel NameAlert\" Open", "tap \"Panel NameAlert/Button OK\"");
			Assert.DoesNotContain("sprite Anchor Center/Panel NameAlert", s);

			// After 0.35 s the bar is shown but the label is still fading in.
			s = host.Do("send MessageUI ShowCenter 1,0,0 Combo", "wait 0.35");
			Assert.Contains("sprite GameUI/MessageUI/Center Message/Background white\n", s.Replace("\r", ""));
			Assert.Matches(@"Center Message/Message Message_Combo alpha 0\.\d\d", s);   // the label slides in after the bar opened
			s = host.Do("wait 0.3");
			Assert.Contains("[Host] ShowCenter called back", s);
			Assert.Contains("Center Message/Message Message_Combo\n", s.Replace("\r", ""));
			s = host.Do("send MessageUI HideCenter", "wait 0.5");
			Assert.Contains("[Host] HideCenter called back", s);
			Assert.DoesNotContain("MessageUI/Center Message", s);
		}
	}

	[Fact]
	public void WidgetsOfAGame()
	{
		using (var host = new HostRun().Start())
		{
			string s = host.Do("wait 3", "tap Button Normal", "send Indicator SetSelectedShape Square");
			// Polls up to 60 times at 0.5 s, which is 30 s in all, until the morph message
			// appears.
			for (int i = 0; i < 60 && !s.Contains("Message_Morph"); i++) s = host.Do("wait 0.5");
			Assert.Equal("(-5450.0, 10870.0, 0.0)", Results(host.Do("send \"Button Pause\" position")).Single());   // pinned to the top left corner
			Assert.Contains("Indicator/Indicator 1 Cross_Default", s);
			Assert.Contains("Indicator/Indicator 6 Square_Selected", s);
			// The tutorial's blink of the Cross button is cleared once Cross is chosen: it keeps its selected colour.
			var colours = Results(host.Do(new[] { "tap Button Cross" }.Concat(Enumerable.Repeat(new[] { "wait 0.25", "send \"Morph/Button Cross\" color" }, 4).SelectMany(c => c)).ToArray()));
			// Four samples 0.25 s apart cover one second, so a blink would show at least one
			// different colour.
			Assert.Equal(Enumerable.Repeat("RGBA(1.000, 0.800, 0.200, 1.000)", 4), colours);
		}
	}
}
