/*
 * Tests for the paint shop example. Each test runs Program through Run.Example with a fresh data
 * folder and a list of steps, or continues the current run with Run.Step. It then checks the
 * printed screens, the PNG files under Application.persistentDataPath and the PlayerPrefs keys.
 * Passing the same folder to later runs lets a design saved in one run be browsed, opened or
 * deleted in the next.
 */
using System.IO;
using BigGustave;
using UnityEngine;
using Xunit;

public class PaintShopTests
{
	/// <summary>
	/// Opens slot 1, applies the given edits and saves, then returns the folder so later runs see
	/// the saved design.
	/// </summary>
	static string SavedDesign(params string[] edits)
	{
		var data = Run.NewDevice();
		// The spread puts the caller's edits between open and save, so every edit is part of the
		// saved design.
		Run.Example(data, ["paintshop", "show:1", "open", .. edits, "save"]);
		return data;
	}

	/// <summary>
	/// Reads a saved image by name, relying on Application.persistentDataPath already pointing at
	/// the run's folder.
	/// </summary>
	static Png Image(string file) => Png.Open(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, file)));

	[Fact]
	public void TheBrowserShowsSavedImagesAndDefaultsAndMapsSavedSlots()
	{
		var data = SavedDesign();
		var output = Run.Example(data, "paintshop", "show:2", "show:-1");
		// An empty slot prints the 2x2 default thumbnail and a saved slot prints a 512x512 thumb.
		Assert.Contains("slot 0: empty, thumb defaultThumb 2x2\nslot 1: saved, thumb  512x512", output);
		Assert.Contains("carIndex 0, carCount 1", output);
		// With one saved car, show:2 printed carIndex 0 and show:-1 ends on carIndex 1.
		Assert.Contains("carIndex 1, carCount 1", Run.LastScreen(output));
		Assert.Equal(1, PlayerPrefs.GetInt("carCount"));
		// The first saved-car entry records slot 1.
		Assert.Equal(1, PlayerPrefs.GetInt("customCarID_0"));
	}

	[Fact]
	public void OpeningRestoresASavedDesignAndStartsANewOneFromDefaults()
	{
		var data = SavedDesign("color:1,0,0", "name:Blaze", "number:7", "hardware:2", "layers:3,1,4");
		var output = Run.Example(data, "paintshop", "show:1", "open");
		// The colour 1,0,0 comes back with alpha 1, and the layers keep their order.
		Assert.Contains("colour RGBA(1, 0, 0, 1), name \"Blaze\", hardware 2, number 7, layers 3,1,4", Run.LastScreen(output));

		// This run has no show step, so open gives the defaults below; the edits made before it
		// are not carried into the opened design.
		output = Run.Example(data, "paintshop", "color:0,0,1", "name:X", "number:3", "hardware:1", "layers:2", "open");
		Assert.Contains("colour RGBA(1, 1, 1, 1), name \"\", hardware 0, number 0, layers \n", Run.LastScreen(output));
	}

	[Fact]
	public void SavingWritesTheImagesAndSettingsAndClearsTheShareFlags()
	{
		var data = Run.NewDevice();
		Application.persistentDataPath = data;
		// Share flags are set first so the save can be seen to remove them.
		PlayerPrefs.SetInt("didPost_1", 1);
		PlayerPrefs.SetInt("didTweet_1", 1);
		Run.Example(data, "paintshop", "show:1", "open", "number:9", "layers:2,5", "save");
		Assert.Equal((512, 512), (Image("userCar_Complete_1.png").Width, Image("userCar_Complete_1.png").Height));
		// The full design is saved at 512x512 and its button texture at 96x64.
		Assert.Equal((96, 64), (Image("buttonTexture_1.png").Width, Image("buttonTexture_1.png").Height));
		Assert.Equal(1, PlayerPrefs.GetInt("userCar_1_isWIP"));
		Assert.Equal(9, PlayerPrefs.GetInt("userCar_1_number"));
		// Layers are stored one key per index, so layers:2,5 puts 5 under layer1.
		Assert.Equal(5, PlayerPrefs.GetInt("userCar_1_layer1"));
		Assert.False(PlayerPrefs.HasKey("didPost_1") || PlayerPrefs.HasKey("didTweet_1"));
	}

	[Fact]
	public void SavingTheCrewWritesItsImageAndGoesBackToTheBrowser()
	{
		SavedDesign();
		// The menu index is set directly so the crew step can be seen to reset it to 0.
		Program.shop.PScontrol.menuIndex = 3;
		var output = Run.Step("crew");
		Assert.Contains("slot 1: saved, thumb  512x512", output);
		Assert.Contains("menuIndex 0", output);
		Assert.Equal(1, PlayerPrefs.GetInt("UpdatedCrewTexture_1"));
		Assert.Equal(512, Image("userCrew_Complete_1.png").Width);
		Assert.False(Program.shop.PScarName.crewPlanes[0].activeSelf);
	}

	[Fact]
	public void DiscardingGoesBackToTheDefaultsAndTheBrowser()
	{
		// Edits are made but never saved, so discard must drop them.
		Run.Example(Run.NewDevice(), "paintshop", "show:1", "open", "color:1,0,0", "name:Blaze", "layers:4");
		Program.shop.PScontrol.menuIndex = 2;
		var output = Run.Step("discard");
		Assert.Contains("slot 1: empty, thumb defaultThumb 2x2", output);
		Assert.Contains("menuIndex 0", output);
		Assert.Contains("colour RGBA(1, 1, 1, 1), name \"\", hardware 0, number 0, layers \n", output);
	}

	[Fact]
	public void DeletingRemovesTheDesign()
	{
		var data = SavedDesign("layers:4");
		// The crew image is written first so the delete can be seen to remove both files.
		Run.Step("crew");
		var output = Run.Example(data, "paintshop", "show:1", "delete");
		Assert.Contains("slot 1: empty, thumb defaultThumb 2x2", Run.LastScreen(output));
		Assert.DoesNotContain("file userCar_Complete_1.png", Run.LastScreen(output));
		Assert.DoesNotContain("file userCrew_Complete_1.png", Run.LastScreen(output));
		Assert.False(PlayerPrefs.HasKey("userCar_1_isWIP") || PlayerPrefs.HasKey("userCar_1_layer0"));
	}
}
