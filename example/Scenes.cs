// Plays Unity's part in loading a scene: the game's components with their inspector values,
// blank placeholder textures named after their fields, and the prefabs. The example and the tests
// build every scene here.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	static Texture2D Blank(string name) => new Texture2D(2, 2) { name = name };

	/// <summary>
	/// Gives the object a Renderer with no material set, so code that reaches its renderer finds
	/// one.
	/// </summary>
	static GameObject Shown(string name)
	{
		var go = new GameObject(name);
		go.AddComponent<Renderer>();
		return go;
	}

	/// <summary>The level "Level_Arcade": runs the pit for that long, then opens the results window.</summary>
	public static ModalWindowControl PlayPit(double seconds)
	{
		// Clear resets the loop's behaviours and coroutines, the clock, the keyboard, the touches
		// and loadedLevel, so each scene starts from time 0.
		PlayerLoop.Clear();
		var level = new GameObject("Level_Arcade");
		var timer = level.AddComponent<PitTimer>();
		var window = new GameObject("ModalWindow").AddComponent<ModalWindowControl>();
		window.skin = new GUISkin { customStyles = Enumerable.Range(0, 15).Select(i => new GUIStyle()).ToArray() };
		window.modal_bg = new GameObject("modal_bg").AddComponent<GUITexture>();
		// Every public Texture field gets a blank named after the field without "Texture": a field
		// fooTexture shows as foo.
		foreach (var field in typeof(ModalWindowControl).GetFields().Where(f => f.FieldType == typeof(Texture)))
			field.SetValue(window, Blank(field.Name.Replace("Texture", "")));
		window.nameString = new string[25];
		window.timeString = new string[25];
		window.newNames = new string[25];
		window.oldRecords = new float[25];
		window.newRecords = new float[25];
		window.timeRect = new Rect[25];
		window.nameRect = new Rect[25];
		window.checkRect = new Rect[2];
		window.roundTimes_S = new string[5];
		window.roundTimes = new float[5];
		window.timeContent = new GUIContent();
		// This object is never passed to Load, so it runs nothing itself; Instantiate copies its
		// components into a clone that joins the loop.
		window.pitShotOBJ = new GameObject("PitShot");
		window.pitShotOBJ.AddComponent<PitShotControl>();
		window.loadScreenPFB = new GameObject("LoadScreen");
		window.Facebook = Facebook.instance;
		window.PitTimer = timer;
		window.Tutorial = level.AddComponent<Tutorial>();
		window.TimeText = level.AddComponent<TimeText>();
		window.FacebookEventListener = level.AddComponent<FacebookEventListener>();
		window.TwitterAndroidEventListener = level.AddComponent<TwitterAndroidEventListener>();
		timer.ModalWindowControl = window;
		// Only the level joins at first, so the window's Awake waits until the pit time has run;
		// --time 12.5 gives 800 frames of 1/64 s.
		PlayerLoop.Load(level);
		PlayerLoop.Run(seconds);
		// The car leaves the pit.
		timer.enabled = false;
		PlayerLoop.Load(window.gameObject);
		return window;
	}

	/// <summary>The paint shop, with its design browser.</summary>
	public static PSfileManager PaintShop()
	{
		PlayerLoop.Clear();
		var shop = new GameObject("PaintShop");
		var files = shop.AddComponent<PSfileManager>();
		files.defaultThumb = Blank("defaultThumb");
		files.defaultTexture = Blank("default");
		files.myThumb = new Texture[10];
		files.isWIP = new bool[10];
		files.carThumbMaterial = new Material { name = "carThumb" };
		files.carBodyBase = new Material { name = "carBodyBase" };
		files.carBodyMaterial = new Material { name = "carBody" };
		files.sponsoredCarMaterial = new Material { name = "sponsoredCar" };
		files.baseLayer = new GameObject("baseLayer");
		files.crewLayer = new GameObject("crewLayer");
		files.myCar = Shown("myCar");
		files.trunkFin = Shown("trunkFin");
		files.myWheel = Enumerable.Range(0, 4).Select(i => Shown("wheel" + i)).ToArray();
		files.rTexture = new RenderTexture(512, 512, 24);
		files.cam = new GameObject("cam").AddComponent<Camera>();
		// The camera draws into rTexture, so its Render fills that 512x512 texture with its
		// background colour.
		files.cam.targetTexture = files.rTexture;
		files.PScontrol = shop.AddComponent<PScontrol>();
		files.PSmenus = shop.AddComponent<PSmenus>();
		files.PSmenus.PSfileManager = files;
		files.PScarControl = shop.AddComponent<PScarControl>();
		files.PScarControl.carBodyMaterial = files.carBodyMaterial;
		files.PScarName = shop.AddComponent<PScarName>();
		// The crew plane starts out inactive, and ToggleCrewPlanes shows it.
		files.PScarName.crewPlanes = new[] { new GameObject("crewPlane") { activeSelf = false } };
		files.HardwarePicker = shop.AddComponent<HardwarePicker>();
		files.NumberPicker = shop.AddComponent<NumberPicker>();
		files.DetailsMenu = shop.AddComponent<DetailsMenu>();
		// Awake runs on each component in the order it was added, so PSfileManager's runs before
		// those of the parts it uses.
		PlayerLoop.Load(shop);
		return files;
	}
}
