/*
 * Drives the game through HostRun's text commands (wait, tap, send, drag) and asserts on the
 * screen text each Do call returns. WithProgress writes a save into a fresh run before it starts,
 * and BestScores launches that run and returns the ranking panel's screen, so one test can compare
 * several save states. Each test waits three seconds before its first tap so the title is up. The
 * Page helper reduces a screen to the help sprite shown plus a row of page icons, so how-to
 * navigation can be checked as one string.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The title's side panels, dialogs and how-to pages, each opened and closed through the Host scene.
public class PanelTests
{
	// A save in the form the game writes it (SaveData/CustomSaveData through SerializeHelper).
	static HostRun WithProgress(string cleared, string scores)
	{
		// The run is returned unstarted, so the caller's Start sees the save written here.
		var run = new HostRun();
		// cleared and scores are spliced raw into JSON arrays, so they must be comma-separated
		// numbers: "1,2" becomes [1,2].
		SaveFile.Write(run, "{\"CustomSaveDataVersion\":\"SaveData_1\"}", "{\"ClearedGameModes\":[" + cleared + "],\"BestScores\":[" + scores + "]}");
		return run;
	}

	/// <summary>
	/// Launches run, opens the best-score panel and returns the screen after its half-second
	/// pop-in; the host is disposed on return.
	/// </summary>
	static string BestScores(HostRun run)
	{
		using (var host = run.Start())
		{
			host.Do("wait 3");
			return host.Do("tap Controls/Button Ranking", "wait 0.5");
		}
	}

	[Fact]
	public void BestScorePanelShowsModesByProgressPopsInAndCloses()
	{
		using (var host = new HostRun().Start())
		{
			host.Do("wait 3");
			// Read straight after the tap, the panel's scale is still 0.1, the start of its
			// pop-in.
			string screen = host.Do("tap Controls/Button Ranking", "send \"Panel BestScore/Scale\" get_localScale");
			Assert.Contains("= (0.1, 0.1, 1.0)", screen);
			// After half a second the pop-in has reached full size. The Share tap then checks that
			// the panel's Blocker takes touches meant for the controls behind it.
			screen = host.Do("wait 0.5", "send \"Panel BestScore/Scale\" get_localScale", "tap Controls/Button Share");
			Assert.Contains("= (1.0, 1.0, 1.0)", screen);
			Assert.Contains("Grid/Normal/Label Score \"0\"", screen);
			// With no save, Normal shows 0 and Hard shows a locked, empty row.
			Assert.Contains("Grid/Hard/Label Score \"---\"", screen);
			Assert.Contains("Grid/Hard/Sprite Lock lock", screen);
			Assert.DoesNotContain("Grid/Extreme", screen);
			Assert.Contains("Button Share is covered by UI Root Portrait/Anchor Center/Panel BestScore/Blocker", screen);
			Assert.DoesNotContain("Panel SNS", screen);   // one side panel at a time
			screen = host.Do("tap Panel BestScore/Scale/Button Close", "tap Controls/Button Share");
			// The echoed command itself names the panel, so it is cut out before checking that
			// nothing of the panel is left on screen.
			Assert.DoesNotContain("Panel BestScore/", screen.Replace("> tap Panel BestScore", ""));
			Assert.Contains("Panel SNS/Button Twitter", screen);
		}

		// The score list is indexed by mode, so Normal reads 15, Hard 20 and Extreme 77. With
		// Normal cleared, Normal's 15 fills half its bar. Hard unlocks without a cleared mark, and
		// Extreme stays hidden.
		string normalCleared = BestScores(WithProgress("1", "0,15,20,77"));
		Assert.Contains("Grid/Normal/Bar bar fill 0.50", normalCleared);
		Assert.Contains("Grid/Normal/Sprite Cleared", normalCleared);
		Assert.Contains("Grid/Hard/Bar bar fill 0.40", normalCleared);
		Assert.DoesNotContain("Grid/Hard/Sprite Lock", normalCleared);
		Assert.DoesNotContain("Grid/Hard/Sprite Cleared", normalCleared);
		Assert.DoesNotContain("Grid/Extreme", normalCleared);

		// Clearing Hard as well reveals Extreme with 77 and a full bar, but Extreme gets no
		// cleared mark.
		string hardCleared = BestScores(WithProgress("1,2", "0,15,20,77"));
		Assert.Contains("Grid/Hard/Sprite Cleared", hardCleared);
		Assert.Contains("Grid/Extreme/Label Score \"77\"", hardCleared);
		Assert.Contains("Grid/Extreme/Bar bar fill 1.00", hardCleared);
		Assert.DoesNotContain("Grid/Extreme/Sprite Cleared", hardCleared);
	}

	[Fact]
	public void ShareMenuPostsOnlyWhereInstalledRunsGooglePlusAndStampsPostDate()
	{
		// Only LINE is reported as installed, so WhatsApp's install check fails and no WhatsApp
		// link is opened.
		var run = new HostRun("GAME_PACKAGES", "jp.naver.line.android");
		using (var host = run.Start())
		{
			host.Do("wait 3", "tap Controls/Button Share");
			host.Do("tap Panel SNS/Button Twitter", "tap Panel SNS/Button LINE", "tap Panel SNS/Button WhatsApp");
			Assert.Contains("[OpenURL] https://twitter.com/intent/tweet?text=", host.All);
			Assert.Contains("[Native] OpenURL(line://msg/text/", host.All);
			Assert.Contains("checkInstallPackage(com.whatsapp)", host.All);
			Assert.DoesNotContain("OpenWhatsAppURL", host.All);

			// Tapping Google+ signs in, and the panel then offers Share rather than SignIn. The
			// post text must contain a hashtag, which the trailing # in the pattern checks.
			string screen = host.Do("tap Panel SNS/Button GooglePlus", "wait 0.1");
			Assert.Contains("[Native] signInGooglePlus()", screen);
			Assert.Contains("button Anchor Center/Panel GooglePlus/Button Share", screen);
			Assert.DoesNotContain("Panel GooglePlus/Button SignIn", screen);
			screen = host.Do("tap Panel GooglePlus/Button Share");
			Assert.Matches(@"\[Native\] postGooglePlus\(.*#", screen);
			// Sign-out and disconnect each close the Google+ panel and leave the SNS panel open.
			screen = host.Do("tap Panel GooglePlus/Button SignOut", "wait 0.1");
			Assert.Contains("[Native] signOutGooglePlus()", screen);
			Assert.DoesNotContain("Panel GooglePlus", screen.Replace("> tap Panel GooglePlus", ""));
			screen = host.Do("tap Panel SNS/Button GooglePlus", "wait 0.1", "tap Panel GooglePlus/Button Disconnect", "wait 0.1");
			Assert.Contains("[Native] disconnectedGooglePlus()", screen);
			Assert.DoesNotContain("Panel GooglePlus", screen.Replace("> tap Panel GooglePlus", ""));
			Assert.Contains("Panel SNS/Button Twitter", screen);
		}
		Assert.DoesNotContain("\"0001-", SaveFile.Setting(run, "SNSPostDate"));   // stamped, no longer the empty date
	}

	[Fact]
	public void RecommendedAppsPanelHasItsOwnWebViewInPlaceOfTheHeaderBanner()
	{
		using (var host = new HostRun().Start())
		{
			host.Do("wait 3");
			// The apps panel shows a web view tagged window=recommend and hides the title's
			// portrait banner. Only the text after the "--- screen" marker is searched, so earlier
			// log lines don't count.
			string screen = host.Do("tap Controls/Button Apps", "wait 0.1");
			Assert.Contains("Panel RecommendApp/Button Close", screen);
			Assert.Contains("window=recommend", screen);
			Assert.DoesNotContain("window=portrait", screen.Substring(screen.IndexOf("--- screen")));
			// A followed link is handed to OpenURL with a loopback host.
			Assert.Contains("[OpenURL] http://127.0.0.1:", host.Do("send WebViewObject FollowLink", "wait 0.5"));
			screen = host.Do("tap Panel RecommendApp/Button Close", "wait 0.1");
			// After Close, the recommend view is gone and the portrait banner is back.
			screen = screen.Substring(screen.IndexOf("--- screen"));
			Assert.DoesNotContain("RecommendApp", screen);
			Assert.DoesNotContain("window=recommend", screen);
			Assert.Contains("window=portrait", screen);
		}
	}

	[Fact]
	public void TutorialDialogNoClosesAndYesStartsTheTutorial()
	{
		using (var host = new HostRun().Start())
		{
			host.Do("wait 3");
			string screen = host.Do("tap Controls/Button Tutorial", "wait 0.5");
			Assert.Contains("Panel TutorialDialog/Scale/Button Yes", screen);
			Assert.Contains("Panel TutorialDialog/Scale/Button No", screen);
			// No returns to the title state with the dialog gone; Yes then enters the tutorial
			// state.
			screen = host.Do("tap Panel TutorialDialog/Scale/Button No", "wait 0.1");
			Assert.DoesNotContain("Panel TutorialDialog", screen.Replace("> tap Panel TutorialDialog", ""));
			Assert.Contains("state GameStateTitle", screen);
			screen = host.Do("tap Controls/Button Tutorial", "wait 0.5", "tap Panel TutorialDialog/Scale/Button Yes", "wait 2");
			Assert.Contains("state GameStateTutorial", screen);
		}
	}

	[Fact]
	public void DialogShowsOkYesNoAndMessageFormsAndShrinksBeforeClosing()
	{
		using (var host = new HostRun().Start())
		{
			host.Do("wait 3");
			// send calls Panel Dialog's methods by name, with the next word as the message. Each
			// form is checked for the buttons it shows and the buttons it hides.
			string screen = host.Do("send \"Panel Dialog\" ShowOK hello", "wait 0.5");
			Assert.Contains("Panel Dialog/Scale/Label Message \"hello\"", screen);
			Assert.Contains("button Anchor Center/Panel Dialog/Scale/Button OK", screen);
			Assert.DoesNotContain("Scale/Button Yes", screen);
			Assert.DoesNotContain("Panel Dialog/", host.Do("tap Panel Dialog/Scale/Button OK").Replace("> tap Panel Dialog", ""));

			screen = host.Do("send \"Panel Dialog\" ShowYesNo sure?", "wait 0.5");
			Assert.Contains("Panel Dialog/Scale/Button Yes", screen);
			Assert.Contains("Panel Dialog/Scale/Button No", screen);
			Assert.DoesNotContain("Scale/Button OK", screen);
			Assert.DoesNotContain("Panel Dialog/", host.Do("tap Panel Dialog/Scale/Button No").Replace("> tap Panel Dialog", ""));

			// ShowMessage has no answer buttons, yet Back still closes it. A tenth of a second
			// later the scale is below full size, and 0.4 s after that nothing under Scale is
			// left.
			screen = host.Do("send \"Panel Dialog\" ShowMessage wait", "wait 0.5");
			Assert.Contains("Panel Dialog/Scale/Label Message \"wait\"", screen);
			Assert.DoesNotContain("Scale/Button OK", screen);
			Assert.DoesNotContain("Scale/Button Yes", screen);
			screen = host.Do("tap Panel Dialog/Scale/Button Back", "wait 0.1", "send \"Panel Dialog/Scale\" get_localScale");
			Assert.Contains("Panel Dialog/Scale/Label Message", screen);
			Assert.DoesNotContain("= (1.0, 1.0", screen);
			Assert.DoesNotContain("Panel Dialog/Scale/", host.Do("wait 0.4").Replace("> tap Panel Dialog", ""));
		}
	}

	// The page shown and the page icons as "o*o" (* = the current page).
	static string Page(string screen) => Regex.Match(screen, @"Help\(Clone\)/Sprite (help\d\d)").Groups[1].Value + " "
		+ string.Concat(screen.Split('\n').Where(l => l.StartsWith("sprite") && l.Contains("PageIcon(Clone)")).Select(l => l.Contains("icon_nowpage") ? "*" : "o"));

	[Fact]
	public void HowToPagesTurnWrapSwipeAndCloseOnTheirTarget()
	{
		using (var host = new HostRun().Start())
		{
			host.Do("wait 3");
			// Settings must be open for its HowTo button to exist. With three pages, the first
			// page reads as *oo.
			Assert.Equal("help00 *oo", Page(host.Do("send \"Panel Setting\" Open", "tap Panel Setting/Button HowTo")));
			Assert.Equal("help01 o*o", Page(host.Do("tap Panel HowTo/Button Next")));
			Assert.Equal("help00 *oo", Page(host.Do("tap Panel HowTo/Button Prev")));
			// Prev from the first page wraps to the last page, and Next from the last wraps back
			// to the first.
			Assert.Equal("help02 oo*", Page(host.Do("tap Panel HowTo/Button Prev")));
			Assert.Equal("help00 *oo", Page(host.Do("tap Panel HowTo/Button Next")));
			// A -200 drag on the drag area turns forward. A 30 drag on the page is too short to
			// turn it, while a 200 drag turns back.
			Assert.Equal("help01 o*o", Page(host.Do("drag Panel HowTo/Drag Area -200")));
			Assert.Equal("help01 o*o", Page(host.Do("drag Help(Clone)/Sprite 30")));
			Assert.Equal("help00 *oo", Page(host.Do("drag Help(Clone)/Sprite 200")));

			// With its close callback pointed at Panel Setting, the help page's Close dismisses
			// Settings while HowTo stays open.
			string screen = host.Do("send \"Panel HowTo\" SetCloseButtonCallbackTarget \"Panel Setting\"", "tap Help(Clone)/Button Close");
			Assert.DoesNotContain("Panel Setting/", screen);
			Assert.Contains("Panel HowTo/Button Next", screen);
			screen = host.Do("send \"Panel HowTo\" Close", "send \"Panel HowTo\" Open",
				"send \"Panel HowTo/Panel Group\" get_childCount", "send \"Grid PageIcon\" get_childCount");
			// Reopening after Close must rebuild rather than add pages: the page group and the
			// icon grid each report three children, and the view is back on the first page.
			Assert.Equal(2, Regex.Matches(screen, "= 3").Count);
			Assert.Equal("help00 *oo", Page(screen));
		}
	}
}
