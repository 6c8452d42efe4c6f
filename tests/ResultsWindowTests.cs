/*
 * Tests for the results window. Most tests run "results" with a pit count, a time and optional
 * flags and clicks; runs that share a data folder continue the same race or board. They check
 * printed labels (rectangle, text, optional colour) and PlayerPrefs keys: ftime for single-pit
 * boards, threePit_ftime for three-pit ones, plus names and pit counts. The last tests call
 * ModalWindowControl methods directly on a window built by Board.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultsWindowTests
{
	[Fact]
	public void SinglePitShowsTheTimeRatedAndSavedInOrder()
	{
		var data = Run.NewDevice();
		// The new time is shown at the board's first row at y 182, in red.
		var output = Run.Example(data, "results", "--pits", "1", "--time", "12.345");
		Assert.Contains("label (131.9, 182, 0, 48) 0:12:345 RGBA(1, 0, 0, 1)", output);
		Assert.Contains("Congratulations!\\nYou are a true Pit Crew Titan!", output);
		Assert.Contains("Single Pit", output);
		Assert.Equal(12.345f, PlayerPrefs.GetFloat("ftime0"));
		// A key for row 24 exists, so all 25 board rows are written.
		Assert.True(PlayerPrefs.HasKey("ftime24"));

		// Omitting --pits here still shows the single-pit board. 11.5 beats 12.345, so it takes
		// the red top row, and the old time moves 48 down to y 230 without colour and into ftime1.
		output = Run.Example(data, "results", "--time", "11.5");
		Assert.Contains("label (131.9, 182, 0, 48) 0:11:500 RGBA(1, 0, 0, 1)", output);
		Assert.Contains("label (131.9, 230, 0, 48) 0:12:345\n", output);
		Assert.Equal(12.345f, PlayerPrefs.GetFloat("ftime1"));
	}

	[Fact]
	public void ARaceShowsEachPitThenPutsItsTotalOnItsBoard()
	{
		var data = Run.NewDevice();
		// Continuing after the first of three pits reloads Level_Arcade and stores pitCount 1.
		var output = Run.Example(data, "results", "--pits", "3", "--time", "12", "click:continue");
		Assert.Contains("Ready for the next pit?", output);
		Assert.Equal("Level_Arcade", Application.loadedLevel);
		Assert.Equal(1, PlayerPrefs.GetInt("pitCount"));

		output = Run.Example(data, "results", "--time", "13", "click:continue");
		// The running total is 12 + 13 = 25 seconds.
		Assert.Contains("Total: 0:25:000", output);

		output = Run.Example(data, "results", "--time", "11", "click:continue");
		Assert.Contains("You finished the race!", output);
		Assert.Contains("3 Pit Race", output);
		// The race total 12 + 13 + 11 = 36 goes to the three-pit board, and the single-pit board
		// stays empty.
		Assert.Contains("0:36:000 RGBA(1, 0, 0, 1)", Run.LastScreen(output));
		Assert.Equal(36f, PlayerPrefs.GetFloat("threePit_ftime0"));
		Assert.False(PlayerPrefs.HasKey("ftime0"));
	}

	[Fact]
	public void TheEnteredNameGoesInTheNewTimesRowAndIsRemembered()
	{
		var data = Run.NewDevice();
		Run.Example(data, "results", "--pits", "1", "--time", "15");
		// 12 beats the earlier 15, so the typed name lands in row 0 and the moved row keeps its
		// empty name.
		var output = Run.Example(data, "results", "--time", "12", "click:enterName", "type:Ace");
		Assert.Contains("label (275.9, 182, 384, 48) Ace RGBA(1, 0, 0, 1)", Run.LastScreen(output));
		Assert.DoesNotContain("enterName", Run.LastScreen(output));
		Assert.Equal("Ace", PlayerPrefs.GetString("nameString0"));
		Assert.Equal("", PlayerPrefs.GetString("nameString1"));
		Assert.Equal("Ace", PlayerPrefs.GetString("lastNameString"));
	}

	[Fact]
	public void PlayAgainStartsANewRaceAndMainMenuLeaves()
	{
		var data = Run.NewDevice();
		Run.Example(data, "results", "--pits", "1", "--time", "12", "click:playAgain");
		Assert.Equal("Level_Arcade", Application.loadedLevel);
		// Play again restarts the race: pitCount goes back to 0 and the stored round times are
		// removed.
		Assert.Equal(0, PlayerPrefs.GetInt("pitCount"));
		Assert.False(PlayerPrefs.HasKey("roundTimes0"));

		Run.Example(data, "results", "--time", "12", "click:mainMenu");
		Assert.Equal("MainMenu", Application.loadedLevel);
	}

	[Fact]
	public void TheTutorialShowsItsTextAndWritesNoBoard()
	{
		var data = Run.NewDevice();
		// A tutorial run shows its own text, saves no board time and sets Tutorial to 0.
		var output = Run.Example(data, "results", "--pits", "1", "--tutorial", "--time", "20", "click:playAgain");
		Assert.Contains("That's a full pit stop!", output);
		Assert.Contains("button (344, 590, 332.1, 72) mainMenu", output);
		Assert.Equal("Level_Arcade", Application.loadedLevel);
		Assert.False(PlayerPrefs.HasKey("ftime0"));
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
	}

	[Fact]
	public void AFullBoardScrollsToItsLastRowAndAnUnrankedTimeKeepsTheWindow()
	{
		var data = Run.NewDevice();
		Application.persistentDataPath = data;
		// The board is filled with 20 to 44, so 50 ranks nowhere and no name entry is offered.
		for (int i = 0; i < 25; i++)
			PlayerPrefs.SetFloat("ftime" + i, 20 + i);
		var output = Run.Example(data, "results", "--pits", "1", "--time", "50", "click:enterName", "drag:300");
		Assert.Contains("no enterName button on the screen", output);
		// One drag of 300 shows rank label 10 at y 164.
		Assert.Contains("label (75.9, 164, 32, 48) 10:", Run.LastScreen(output));
		Assert.Contains("playAgain", Run.LastScreen(output));

		output = Run.Step("drag:300") + Run.Step("drag:300");
		// Three drags reach the last row, label 25 at y 518, and a fourth drag leaves the screen
		// unchanged because scrolling stops there.
		Assert.Contains("label (75.9, 518, 32, 48) 25:", Run.LastScreen(output));
		Assert.Equal(Run.LastScreen(output), Run.LastScreen(Run.Step("drag:300")));
	}

	[Fact]
	public void OfflineAtTheStartOffersNoSharing()
	{
		var output = Run.Example(Run.NewDevice(), "results", "--pits", "1", "--offline", "--time", "12");
		Assert.Contains("playAgain", output);
		// Starting offline leaves out both share buttons.
		Assert.DoesNotContain("fb", output);
		Assert.DoesNotContain("twitter", output);
	}

	[Fact]
	public void OutReadableTimeWritesMillisecondsUnderTenMinutesAndHundredthsOver()
	{
		var window = new ModalWindowControl();
		// 75.0423 is 1 minute, 15 seconds and 042 milliseconds; at ten minutes or more, 605.5
		// prints hundredths as 10:05:50.
		Assert.Equal("1:15:042", window.outReadableTime(75.0423f));
		Assert.Equal("10:05:50", window.outReadableTime(605.5f));
	}

	/// <summary>
	/// Builds a fresh pit-0 window whose old board starts with the given times and names each row
	/// "P" plus its time.
	/// </summary>
	static ModalWindowControl Board(params float[] times)
	{
		Application.persistentDataPath = Run.NewDevice();
		var window = Scenes.PlayPit(0);
		// Only the first entries are replaced; the rest stay as the window set them, 0 here, as
		// the check at 224 shows.
		times.CopyTo(window.oldRecords, 0);
		// The names follow the times, so a row's move can be traced by its name, such as P10.
		window.nameString = window.oldRecords.Select(t => "P" + t).ToArray();
		return window;
	}

	[Fact]
	public void CheckRecordsInsertsInOrder()
	{
		var window = Board(10, 12);
		window.checkRecords(11, "0:11:000");
		Assert.Equal(1, window.myRank);
		// 11 falls between 10 and 12, so it takes rank 1 and shifts 12 down one row.
		Assert.Equal(new[] { 10f, 11, 12, 0 }, window.newRecords.Take(4));

		window = Board(10, 12);
		// A tie with 12 ranks after the existing 12, at rank 2.
		window.checkRecords(12, "0:12:000");
		Assert.Equal(2, window.myRank);

		var full = Enumerable.Range(1, 25).Select(t => (float)t).ToArray();
		window = Board(full);
		// 0.5 beats all 25 entries, so everything shifts down one row, 25 drops off the end and
		// row 24 now holds 24.
		window.checkRecords(0.5f, "0:00:500");
		Assert.Equal(0, window.myRank);
		Assert.Equal(24f, window.newRecords[24]);
		Assert.Equal("P1", window.nameString[1]);

		window = Board(full);
		window.checkRecords(30, "0:30:000");
		// A time slower than a full board leaves myRank at 100 and the records unchanged.
		Assert.Equal(100, window.myRank);
		Assert.Equal(full, window.newRecords);
	}

	/// <summary>
	/// Each case gives a pit count and a total; the rating depends on the total divided by the pit
	/// count, such as 32.1 / 3 = 10.7 for "eleven".
	/// </summary>
	[Theory]
	[InlineData(1, 10.4f, "tenFive")]
	[InlineData(3, 32.1f, "eleven")]
	[InlineData(3, 41.9f, "Great pitting!")]
	[InlineData(3, 180f, "Well you finished the pit stop... \n\nUnfortunately the race is over and everyone else already went home.")]
	public void GetTextRatesTheAverageTimeAPit(int pitTotal, float total, string rating)
	{
		var window = Board();
		window.pitTotal = pitTotal;
		window.timesTotal = total;
		window.GetText(false);
		// The string names a string-array field on TimeText; when no such field exists, GetField
		// returns null and the check falls back to the literal text.
		var texts = (string[])typeof(TimeText).GetField(rating)?.GetValue(window.TimeText);
		Assert.Contains(window.ratingText, texts ?? new[] { rating });
	}
}
