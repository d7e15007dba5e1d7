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
			Assert.Matches(@"gimmick \w+_\d at z", screen);
			Assert.Contains("theme ", screen);
			Assert.Contains("[Audio] play normal", host.All);
		}
	}
}
