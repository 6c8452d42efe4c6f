// The start: plays Unity's part (builds the scene, runs the player loop) and the player's (taps,
// typing, drags). After the scene starts and after each step it runs 1.5 simulated seconds and
// prints the screen. See README for the commands and steps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Set by Main for the chosen mode, with the other left null: window in results mode, shop in
	/// paint-shop mode. Steps and Show reach the scene through these.
	/// </summary>
	public static ModalWindowControl window;
	public static PSfileManager shop;

	public static int Main(string[] args)
	{
		var options = new Dictionary<string, string>();
		var steps = new List<string>();
		// args[0] is the mode, so options start at index 1. The two flags take no value; any other
		// "--" option takes the next argument, so "--time 12.5" gives "12.5", and anything else is
		// a step.
		for (int i = 1; i < args.Length; i++)
		{
			if (args[i] == "--tutorial" || args[i] == "--offline")
				options[args[i]] = "";
			else if (args[i].StartsWith("--"))
				options[args[i]] = args[++i];
			else
				steps.Add(args[i]);
		}
		string mode = args.FirstOrDefault();
		// The paint shop needs no option. Results needs --time, because that is how long the pit
		// runs before the window opens. Anything else prints the usage and exits with 1.
		if (mode != "paintshop" && (mode != "results" || !options.ContainsKey("--time")))
		{
			Console.Error.WriteLine("usage: results [--data DIR] [--pits 1|3|5] [--car N] [--tutorial] [--offline] --time SECONDS [STEP...]\n       paintshop [--data DIR] [STEP...]");
			return 1;
		}
		// PlayerPrefs keeps its file under this folder, so runs given the same --data share saved
		// designs and logins.
		Application.persistentDataPath = Path.GetFullPath(options.GetValueOrDefault("--data", "playerdata"));
		Directory.CreateDirectory(Application.persistentDataPath);
		// Reachability decides whether the social plugin's posts succeed; the offline and online
		// steps switch it between steps.
		SetOnline(!options.ContainsKey("--offline"));
		window = null;
		shop = null;
		Console.WriteLine("== start");
		if (mode == "results")
		{
			if (options.TryGetValue("--pits", out var pits))
			{
				// A new race, as the main menu starts it.
				PlayerPrefs.SetInt("pitTotal", int.Parse(pits));
				PlayerPrefs.SetInt("pitCount", 0);
			}
			if (options.TryGetValue("--car", out var car))
				PlayerPrefs.SetInt("carIndex", int.Parse(car));
			if (options.ContainsKey("--tutorial"))
				PlayerPrefs.SetInt("Tutorial", 1);
			window = Scenes.PlayPit(double.Parse(options["--time"], CultureInfo.InvariantCulture));
		}
		else
			shop = Scenes.PaintShop();
		Show();
		// A level load ends the run, as the scene is left.
		foreach (var step in steps.TakeWhile(s => Application.loadedLevel == null))
			Step(step);
		return 0;
	}

	public static void Step(string step)
	{
		Console.WriteLine("== " + step);
		Do(step);
		Show();
	}

	static void SetOnline(bool online)
	{
		Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
	}

	static void Do(string step)
	{
		// The name is the text before the first colon and the value is the rest without its
		// leading colons: "color:1,0.5,0" gives "color" and "1,0.5,0", and "save" gives an empty
		// value.
		string name = step.Split(':')[0], value = step.Substring(name.Length).TrimStart(':');
		switch (name)
		{
			case "click": Click(value); break;
			case "type": Type(value); break;
			case "drag": Drag(float.Parse(value, CultureInfo.InvariantCulture)); break;
			case "offline": SetOnline(false); break;
			case "online": SetOnline(true); break;
			case "show": shop.ShowCar(int.Parse(value)); break;
			case "open": shop.LoadCar(shop.carIndex); break;
			case "color":
				var c = value.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
				shop.PScarControl.carBodyMaterial.color = new Color(c[0], c[1], c[2]);
				break;
			case "name": shop.PScarName.carName = value; break;
			case "number": shop.NumberPicker.carNumber = int.Parse(value); break;
			case "hardware": shop.HardwarePicker.hardwareIndex = int.Parse(value); break;
			case "layers": shop.DetailsMenu.layers = value.Split(',').Select(int.Parse).ToArray(); break;
			// Saving runs as a coroutine. Its first step runs here and the rest run in later
			// frames, during the run that Show does next.
			case "save": shop.StartCoroutine(shop.SaveCompleteCar()); break;
			case "crew": shop.StartCoroutine(shop.SaveCompleteCrew()); break;
			case "discard": shop.DiscardChanges(); break;
			case "delete": shop.DeleteCar(shop.carIndex); break;
			default: Console.WriteLine("unknown step: " + step); break;
		}
	}

	/// <summary>Taps the button drawn with that texture in the last frame.</summary>
	static void Click(string texture)
	{
		// A button is recorded under its background texture's name, or its text when it has none,
		// so that is what a click step names. The last match is taken.
		var button = GUI.drawn.LastOrDefault(d => d.kind == "button" && d.text == texture);
		if (button == null)
		{
			Console.WriteLine("no " + texture + " button on the screen");
			return;
		}
		// Taps the centre: a rect (100, 200, 80, 40) gets a tap at (140, 220). The tap lasts this
		// one frame, since Frame clears it after OnGUI.
		GUI.tap = new Vector2(button.rect.x + button.rect.width / 2, button.rect.y + button.rect.height / 2);
		PlayerLoop.Frame(1 / 64f);
	}

	static void Type(string text)
	{
		var keyboard = TouchScreenKeyboard.current;
		if (!TouchScreenKeyboard.visible)
		{
			Console.WriteLine("no keyboard is open");
			return;
		}
		keyboard.text = text;
		// One frame sees the new text while done is still false; the frames after it, in Show's
		// run, see done.
		PlayerLoop.Frame(1 / 64f);
		keyboard.done = true;
		TouchScreenKeyboard.visible = false;
	}

	/// <summary>A finger goes down near the bottom of the list and moves up by that many pixels.</summary>
	static void Drag(float pixels)
	{
		var list = (Rect)typeof(ModalWindowControl).GetField("scrollRect", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
		var finger = new Vector2(list.x + list.width / 2, list.y + 1);
		Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = finger } };
		PlayerLoop.Frame(1 / 64f);
		finger.y += pixels;
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = finger } };
		PlayerLoop.Frame(1 / 64f);
		// The touches are cleared without an Ended phase, so the game sees the finger only in the
		// Began and Moved frames.
		Input.touches = new Touch[0];
	}

	static void Show()
	{
		// 1.5 s is 96 frames of 1/64 s, and only what the last frame drew is printed.
		PlayerLoop.Run(1.5);
		foreach (var d in GUI.drawn)
			Console.WriteLine(d.kind + " " + d.rect + " " + d.text?.Replace("\n", "\\n") + (d.color.Equals(Color.white) ? "" : " " + d.color));
		if (shop == null)
			return;
		for (int i = 0; i < shop.carVolume; i++)
		{
			var thumb = shop.myThumb[i];
			Console.WriteLine("slot " + i + ": " + (shop.isWIP[i] ? "saved" : "empty") + ", thumb " + (thumb != null ? thumb.name + " " + thumb.width + "x" + thumb.height : "none"));
		}
		Console.WriteLine($"carIndex {shop.carIndex}, carCount {shop.carCount}, menuIndex {shop.PScontrol.menuIndex}");
		Console.WriteLine($"colour {shop.carBodyMaterial.color}, name \"{shop.PScarName.carName}\", hardware {shop.HardwarePicker.hardwareIndex}, number {shop.NumberPicker.carNumber}, layers {string.Join(",", shop.DetailsMenu.layers)}");
		// Sorted by name so the listing comes out in the same order on every file system; it
		// includes PlayerPrefs.json.
		foreach (var file in new DirectoryInfo(Application.persistentDataPath).GetFiles().OrderBy(f => f.Name))
			Console.WriteLine("file " + file.Name + " " + file.Length + " bytes");
	}
}
