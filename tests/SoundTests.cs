using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class SoundTests
{
	// The "= value" lines that `send` prints for calls with a result, in order.
	static string[] Results(string text) => Regex.Matches(text, @"^= (.*?)\r?$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

	[Fact]
	public void MusicCrossFadesPausesAndStops()
	{
		using (var host = new HostRun().Start())
		{
			host.Do("wait 3");
			// A number that names no loaded track fades nothing and keeps the last name.
			Assert.Equal(new[] { "False", "NORMAL" }, Results(host.Do("send SoundManager FadeBGM 12345 1", "send SoundManager GetLastBGMName")));
			string s = host.Do("send SoundManager FadeBGM HARD 1", "wait 0.5", "send \"BGM00(Clone)\" volume", "send SoundManager GetLastBGMName",
				"send SoundManager CheckPlay NORMAL", "wait 0.55", "send \"BGM00(Clone)\" volume", "wait 1", "send \"BGM00(Clone)\" volume",
				"send SoundManager PauseBGM \"\" true", "send SoundManager PauseBGM \"\" false",
				"send SoundManager StopBGM HARD 1", "wait 0.5", "send \"BGM00(Clone)\" volume", "send SoundManager CheckPlay HARD", "wait 0.6", "send SoundManager CheckPlay HARD",
				"send SoundManager PlayBGM NORMAL 0", "send SoundManager StopBGM \"\" 0", "send SoundManager GetLastBGMName",
				"send SoundManager PlayBGM EXTREME 0", "send SoundManager PauseAll true", "send SoundManager PauseAll false", "send SoundManager StopAll", "send SoundManager GetLastBGMName");
			// Cross-fade: the old track falls to half in half the time, the new one starts when it is silent and rises again.
			Assert.Equal(new[] { "True", "0.5", "HARD", "False", "0.033", "1", "True", "True", "True", "0.5", "True", "False" }, Results(s).Take(12));
			Assert.Matches(@"= 0\.5\n[\s\S]*?\[Audio\] play hard loop[\s\S]*?= 0\.033\n", s.Replace("\r", ""));
			Assert.Contains("[Audio] pause hard", s);
			Assert.Contains("[Audio] resume hard", s);
			Assert.Matches(@"\[Audio\] stop hard[\s\S]*?= False\n[\s\S]*?\[Audio\] play normal loop .*\n= \d+\n> send SoundManager StopBGM """" 0\n\[Audio\] stop normal", s.Replace("\r", ""));
			Assert.Equal("", Results(s)[14]);
			// PauseAll stops the last track and restarts it; StopAll stops everything and forgets the names.
			Assert.Matches(@"PauseAll true\n\[Audio\] stop extreme.*\n> send SoundManager PauseAll false\n\[Audio\] play extreme.*\n> send SoundManager StopAll\n\[Audio\] stop extreme", s.Replace("\r", ""));
			Assert.Equal("", Results(s).Last());
		}
	}

	[Fact]
	public void EffectsPlayAtTheirVolumeAndPitchAndFreeTheirSlots()
	{
		using (var host = new HostRun().Start())
		{
			host.Do("wait 3");
			string s = host.Do("send SoundManager PlaySE GAMEOVER", "send \"SE(Clone)\" volume", "send SoundManager CheckPlay GAMEOVER", "wait 0.6",
				"send SoundManager CheckPlay GAMEOVER", "send SoundManager PlaySE BUTTON 1 0 true");
			var r = Results(s);
			Assert.Equal(new[] { "0.8", "True", "False" }, r.Skip(1).Take(3));   // the list's volume; a one-shot is released after its length
			Assert.Contains("[Audio] stop gameover", s);
			string loop = r.Last();
			s = host.Do("send SoundManager SetVolume " + loop + " 0.3", "send SoundManager SetPitch " + loop + " 5", "send \"SE(Clone)\" volume", "send \"SE(Clone)\" pitch",
				"wait 1", "send SoundManager CheckPlay BUTTON", "send SoundManager StopSE " + loop, "send SoundManager StopSE " + loop);
			Assert.Equal(new[] { "True", "True", "0.3", "3", "True", "True", "False" }, Results(s));   // pitch kept within 3; a loop lasts until stopped
			Assert.Contains("[Audio] stop button", s);

			// 64 slots, one of them the title music: the 64th effect is refused until the others are stopped.
			s = host.Do(Enumerable.Repeat("send SoundManager PlaySE CLEAR 1 0 true", 64).Concat(new[] { "send SoundManager StopSE CLEAR", "send SoundManager PlaySE CLEAR" }).ToArray());
			r = Results(s);
			Assert.Equal("0", r[63]);
			Assert.DoesNotContain("0", r.Take(63));
			Assert.Equal(63, Regex.Matches(s, @"\[Audio\] stop clear").Count);
			Assert.NotEqual("0", r.Last());
		}
	}

	[Fact]
	public void TitleMusicFollowsTheSaveData()
	{
		// Normal cleared: the title plays HARD, and back from a game it resumes the track rather than restarting it.
		var run = new HostRun();
		SaveFile.Write(run, "{\"CustomSaveDataVersion\":\"SaveData_1\"}", "{\"ClearedGameModes\":[1],\"TutorialFinished\":true}");
		using (var host = run.Start())
		{
			host.Do("wait 3");
			host.Do("tap Button Hard", "wait 5", "tap Button Pause", "wait 0.5", "tap PauseUI/Button Title", "wait 3");
			string all = host.All;
			Assert.Single(Regex.Matches(all, @"\[Audio\] play hard"));
			Assert.DoesNotContain("play normal", all);
			Assert.Matches(@"\[Audio\] pause hard[\s\S]*?PauseUI/Button Title[\s\S]*?\[Audio\] resume hard", all);
		}
		// Music and effects switched off in the save data: nothing plays.
		run = new HostRun();
		SaveFile.Write(run, "{\"BGEnabled\":false,\"SEEnabled\":false}", "{}");
		using (var host = run.Start())
		{
			string s = host.Do("wait 3", "send SoundManager PlayBGM HARD", "send SoundManager FadeBGM HARD", "send SoundManager PauseBGM", "send SoundManager PlaySE BUTTON");
			Assert.Equal(new[] { "-1", "False", "False", "0" }, Results(s));
			Assert.DoesNotContain("[Audio] play", host.All);
		}
	}

	[Fact]
	public void GameEffectsGoThroughTheNativePlayer()
	{
		var run = new HostRun();
		using (var host = run.Start())
		{
			// An effect is played only once the phone has reported its file loaded, a frame after the load.
			Assert.Contains("Not Prepare to Play", host.Do("wait 0.01", "send SoundPlayer PlayMorphSE"));
			Assert.Contains("[NativeSE] play morph.wav", host.Do("wait 0.1", "send SoundPlayer PlayMorphSE"));
			host.Do("wait 3", "tap Button Normal");
			Assert.Equal(15, Directory.GetFiles(Path.Combine(run.SaveFolder, "cache"), "*.wav").Length);
			Assert.Equal(15, Regex.Matches(host.All, @"\[NativeSE\] load \w+\.wav").Count);
			Autoplay.Play(host, "state GameStatePlay", 90);
			Autoplay.Play(host, @"through2\.wav", 60);
			string s = host.Do(Enumerable.Repeat("send SoundPlayer PlayThroughSE", 8).ToArray());
			var played = Regex.Matches(host.All, @"\[NativeSE\] play (\w+)\.wav").Select(m => m.Groups[1].Value).Where(n => n != "morph").ToArray();
			// Tutorial: ready, passes rising, a collision; the game resets the count; from the ninth pass on it stays at through9.
			Assert.Equal(new[] { "ready", "through1", "through2", "through3", "collide", "through1", "through2",
				"through3", "through4", "through5", "through6", "through7", "through8", "through9", "through9" }, played);
			Assert.Contains("[NativeSE] play morph.wav", host.All);
		}
	}
}
