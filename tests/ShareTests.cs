/*
 * Tests sharing a result to Facebook and Twitter. Each test clicks a share button on the results
 * window and checks the login line, the posted text and the confirmation on the last screen. The
 * offline and online steps change the connection during a run, so a failed share can be shown and
 * then retried.
 */
using Xunit;

public class ShareTests
{
	[Fact]
	public void FacebookLogsInThenPostsTheShareTextLinkAndTime()
	{
		// The posted text carries the time in the same 0:12:345 format as the board.
		var output = Run.Example(Run.NewDevice(), "results", "--pits", "1", "--car", "1", "--time", "12.345", "click:fb");
		Assert.Contains("Facebook: logged in", output);
		Assert.Contains("Facebook post:  I finished a pit stop in 0:12:345 seconds!  Can you finish faster or will you just stall?\nhttp://www.facebook.com/GalviRioPCT\n0:12:345\n", output);
		Assert.Contains("Your time has been posted!", Run.LastScreen(output));
	}

	[Fact]
	public void TwitterLogsInThenTweets()
	{
		var data = Run.NewDevice();
		// Three pits are run to the end of the race, so the tweet counts 3 pit stops and names car
		// 0.
		Run.Example(data, "results", "--pits", "3", "--car", "0", "--time", "12", "click:continue");
		Run.Example(data, "results", "--time", "12", "click:continue");
		var output = Run.Example(data, "results", "--time", "12", "click:continue", "click:twitter");
		Assert.Contains("Twitter: logged in", output);
		Assert.Contains("Tweet: Finished 3 @GalviRioPCT pit stops in the Breast Cancer  Awareness Car!", output);
		Assert.Contains("Your time has been tweeted!", Run.LastScreen(output));
	}

	[Theory]
	[InlineData("fb", "Your post was unsuccessful.\\nPlease try again.", "Your time has been posted!")]
	[InlineData("twitter", "Your tweet was unsuccessful.\\nPlease try again.", "Your time has been tweeted!")]
	public void AFailedShareIsShownThenCanBeTriedAgain(string button, string failure, string success)
	{
		// The "offline" step, unlike the --offline flag, keeps the share buttons on screen so the
		// failure message can be seen.
		Run.Example(Run.NewDevice(), "results", "--pits", "1", "--time", "12", "offline");
		var output = Run.Step("click:" + button);
		Assert.Contains(failure, output);
		Assert.DoesNotContain(success, output);
		// Going back online brings the button back on screen.
		Assert.Contains(" " + button + "\n", Run.Step("online"));
		Assert.Contains(success, Run.Step("click:" + button));
	}
}
