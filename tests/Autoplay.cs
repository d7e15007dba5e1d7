using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

// A player watching the screen: before the next gimmick ahead it taps the morph button of the gimmick's answer
// (Resources/Data/Gimmicks.json) and pinches to the middle of its scale range (the screen shows the scale rounded,
// so it keeps off the range's ends), or, told to miss, taps a wrong shape.
public static class Autoplay
{
	static readonly Dictionary<string, (string Shape, float Min, float Max)> s_Answers = Load();

	static Dictionary<string, (string, float, float)> Load()
	{
		var table = new Dictionary<string, (string, float, float)>();
		using (var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Gimmicks.json"))))
		{
			foreach (var row in doc.RootElement.EnumerateArray())
			{
				var answer = row.GetProperty("answers")[0];
				var range = answer.GetProperty("scaleRange");
				table[row.GetProperty("type").GetString()] = (answer.GetProperty("shapeType").GetString(), range.GetProperty("min").GetSingle(), range.GetProperty("max").GetSingle());
			}
		}
		return table;
	}

	static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>Plays in steps of 0.1 s until the screen matches `until` (failing when `seconds` pass first); returns that screen.</summary>
	public static string Play(HostRun.Session host, string until, float seconds, bool miss = false)
	{
		string screen = host.Do("wait 0.1");
		for (float t = 0; t < seconds && !Regex.IsMatch(screen, until); t += 0.1f)
		{
			var commands = new List<string>();
			var player = Regex.Match(screen, @"player shape (\w+) .*?scale ([\d.]+) pos \([-\d.]+,[-\d.]+,([-\d.]+)\)");
			var next = Regex.Matches(screen, @"gimmick (\w+) at z ([-\d.]+)").Cast<Match>()
				.Where(g => player.Success && Num(g.Groups[2].Value) > Num(player.Groups[3].Value)).OrderBy(g => Num(g.Groups[2].Value)).FirstOrDefault();
			if (next != null)
			{
				var answer = s_Answers[next.Groups[1].Value];
				string shape = player.Groups[1].Value;
				float scale = Num(player.Groups[2].Value);
				string want = miss ? (shape != answer.Shape ? shape : Regex.Matches(screen, @"button \S+/Morph/Button (\w+)").Cast<Match>()
					.Select(m => m.Groups[1].Value).FirstOrDefault(s => s != answer.Shape)) : answer.Shape;
				if (want != null && want != shape && screen.Contains("/Morph/Button " + want + "\n")) commands.Add("tap Morph/Button " + want);
				if (!miss && (scale < answer.Min + 0.015f || scale > answer.Max - 0.015f))
					commands.Add("pinch " + ((scale - (answer.Min + answer.Max) / 2) * 250).ToString(CultureInfo.InvariantCulture));
			}
			commands.Add("wait 0.1");
			screen = host.Do(commands.ToArray());
		}
		Assert.Matches(until, screen);
		return screen;
	}

	/// <summary>A fresh save on which the tutorial has been played through (tap Normal, follow it into the game).</summary>
	public static HostRun TutorialDone()
	{
		var run = new HostRun();
		using (var host = run.Start())
		{
			host.Do("wait 3", "tap Button Normal");
			Play(host, "state GameStatePlay", 60);
			host.Send("quit");
			host.WaitForExit();
		}
		return run;
	}
}
