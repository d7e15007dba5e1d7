using System;
using Xunit;

// Launch paths by the ad server's interstitial status and the network, and the title's header banner.
public class LaunchTests
{
	[Fact]
	public void DisableGoesStraightToTitleWithHeaderBannerUntilLeavingIt()
	{
		// With the DISABLE status the fortune-telling panel is skipped, so ads are never hidden
		// and the camera is never switched.
		var run = new HostRun("GAME_AD_STATUS", "DISABLE");
		using (var host = run.Start())
		{
			string screen = host.Do("wait 3");
			Assert.Contains("state GameStateTitle", screen);
			Assert.DoesNotContain("FortuneTelling", screen);
			Assert.DoesNotContain("enableAds(False)", host.All);
			Assert.DoesNotContain("[Camera]", host.All);
			Assert.Contains("[Native] getInstalledBrarovikApplicationCount()", host.All);
			string port = run.Settings["GAME_AD_PORT"];
			// The banner request carries the app, window orientation, market, version and
			// language; with no language setting it asks for ja.
			Assert.Contains("webview http://127.0.0.1:" + port + "/ads/create?app=com.example.shapegame&window=portrait&market=google&version=2&lang=ja", screen);
			// With GAME_ADS_UP unset the margin is at the bottom; the landscape test below shows
			// it moving to the top.
			Assert.Contains("[WebView] margins 0,0,0,1604", host.All);

			// FollowLink fetches the banner page and follows its first href, so the click must
			// reach OpenURL with the same app.
			host.Do("send WebViewObject FollowLink");
			Assert.Contains("[OpenURL] http://127.0.0.1:" + port + "/ads/click?app=com.example.shapegame", host.All);

			// Leaving the title must destroy the web view, not just hide it.
			screen = host.Do("tap Button Normal", "wait 1");
			Assert.Contains("[WebView] closed", host.All);
			Assert.DoesNotContain("webview ", screen);
		}
	}

	[Fact]
	public void AlwaysShowsFortuneTellingWithAdsHiddenUntilClosed()
	{
		var run = new HostRun("GAME_AD_STATUS", "ALWAYS");
		using (var host = run.Start())
		{
			string screen = host.Do("wait 3");
			Assert.Contains("button Anchor Center/Panel FortuneTelling Portrait/Button Close", screen);
			Assert.Contains("state none", screen);
			Assert.DoesNotContain("webview ", screen);
			// The log before the "show" command must contain the disable and no re-enable, so ads
			// stay hidden while the panel is open.
			string open = Before(host.All, "> show");
			Assert.Contains("[Native] enableAds(False)", open);
			Assert.DoesNotContain("enableAds(True)", open);
			Assert.Contains("[Camera] UI Root Portrait clear SolidColor", host.All);

			screen = host.Do("tap Button Close", "wait 3");
			// Everything from the tap onward, the tap echo included.
			string closed = After(host.All, "> tap Button Close");
			Assert.Contains("[Native] enableAds(True)", closed);
			Assert.Contains("[Camera] UI Root Portrait clear Depth", closed);
			Assert.Contains("[Audio] play normal", closed);
			Assert.DoesNotContain("FortuneTelling", screen);
			Assert.Contains("button GameUI/TitleUI/Container/Controls/Default/Button Normal", screen);
			Assert.Contains("webview ", screen);
			Assert.Contains("state GameStateTitle", screen);
		}
	}

	[Fact]
	public void DayShowsFortuneTellingOnTheFirstLaunchOfADayOnly()
	{
		var run = new HostRun("GAME_AD_STATUS", "DAY");
		// Each Run is a separate launch on the same save, so the second one is the same day's
		// second launch.
		Assert.Contains("Panel FortuneTelling", run.Run("wait 3\nshow"));
		string second = run.Run("wait 3\nshow");
		Assert.DoesNotContain("Panel FortuneTelling", second);
		Assert.Contains("state GameStateTitle", second);

		// Backdating the last play date by a day makes the next launch count as the first of a new
		// day.
		SaveFile.SetSetting(run, "OldPlayDate", DateTime.Now.AddDays(-1).ToString("s"));
		Assert.Contains("Panel FortuneTelling", run.Run("wait 3\nshow"));
	}

	[Fact]
	public void NoNetworkGoesToTitleWithoutFortuneTellingOrBanner()
	{
		// With no network, the title is reached without fortune telling or banner even under
		// ALWAYS.
		string all = new HostRun("GAME_AD_STATUS", "ALWAYS", "GAME_NETWORK", "0").Run("wait 3\nshow");
		Assert.Contains("state GameStateTitle", all);
		Assert.DoesNotContain("FortuneTelling", all);
		Assert.DoesNotContain("enableAds(False)", all);
		Assert.DoesNotContain("webview", all, StringComparison.OrdinalIgnoreCase);
	}

	[Fact]
	public void HeaderBannerFollowsMarketOrientationLanguageAndAdsPosition()
	{
		// A French language setting still asks for lang=en.
		string all = new HostRun("GAME_ADS_UP", "1", "GAME_LANDSCAPE", "1", "GAME_LANGUAGE", "French").Run("wait 3\nshow");
		Assert.Contains("/ads/create?app=com.example.shapegame&window=landscape&market=google&version=2&lang=en", all);
		Assert.Contains("[WebView] margins 0,902,0,0", all);

		// The T_STORE market gets no banner at all.
		all = new HostRun("GAME_MARKET", "T_STORE").Run("wait 3\nshow");
		Assert.Contains("state GameStateTitle", all);
		Assert.DoesNotContain("webview", all, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// IndexOf gives -1 when the mark is absent, and Substring then throws; so does After.
	/// </summary>
	static string Before(string text, string mark) => text.Substring(0, text.IndexOf(mark));

	static string After(string text, string mark) => text.Substring(text.IndexOf(mark));
}
