// The start: does the host's part for chapter 1's opening. It builds the start menu's objects with
// the game's classes, as the engine loads them from the scene, runs frames, clicks a short path
// through the menu and prints the screen and what each step changed.
using System;
using System.Collections.Generic;
using System.Linq;
using MenuGeneric;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		EngineHost.Reset();
		Application.LoadLevel("game_PART1");
		EngineHost.Build(BuildOpening);
		EngineHost.Frames(2);
		Console.WriteLine("Chapter 1 opens on screen " + ScreenSwitcher.instance.GetCurrentScreen());

		// Start is clicked three times in a row; after each click Step adds the start item's label
		// to the printed line, so any change to that text shows.
		Step("click start", () => EngineHost.Click(Find("start")));
		Step("click start", () => EngineHost.Click(Find("start")));
		Step("click start", () => EngineHost.Click(Find("start")));
		Step("click options", () => EngineHost.Click(Find("options")));
		// The fix option is built at (3, 2.5) with its goal at (0, 1), so this drag carries it to
		// its home spot before it is clicked.
		Step("drag optionbutton_fix home", () => EngineHost.Drag(Find("optionbutton_fix"), new Vector3(0f, 1f, 0f)));
		Step("click FIX START MENU", () => EngineHost.Click(Find("optionbutton_fix")));
		// No physics is simulated: the host lets the loose back button fall to the floor.
		Find("options_back").transform.position = new Vector3(2.5f, -3.5f, 0f);
		// The button was just moved to (2.5, -3.5); this drags it back to (0, -2), which is the
		// goal set for it in BuildOpening.
		Step("drag options_back home", () => EngineHost.Drag(Find("options_back"), new Vector3(0f, -2f, 0f)));
		Step("click options_back", () => EngineHost.Click(Find("options_back")));
	}

	private static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	/// <summary>
	/// Runs one scripted action and prints the screen shown afterwards, along with whatever the
	/// action changed in GameManager's flags and progress.
	/// </summary>
	private static void Step(string what, Action action)
	{
		// The flags are copied because they change in place, so a reference to the same dictionary
		// would match itself and report nothing.
		Dictionary<string, bool> before = new Dictionary<string, bool>(GameManager.progressFlags);
		int stageBefore = GameManager.progress;
		action();
		EngineHost.Frames(2);
		// Each flag whose value differs from the copy is reported as key=value; a bool prints as
		// True or False, so a flag that turns on reads like "x=True".
		List<string> changes = GameManager.progressFlags.Where(f => before[f.Key] != f.Value).Select(f => f.Key + "=" + f.Value).ToList();
		if (GameManager.progress != stageBefore) changes.Add("progress=" + GameManager.progress);
		GameObject start = Find("start");
		// GameObject.Find returns null for an inactive object, so the label is reported only while
		// the start item is active.
		if (start != null && what == "click start") changes.Add("start reads \"" + start.GetComponent<TextMesh>().text + "\"");
		Console.WriteLine(what + " -> screen " + ScreenSwitcher.instance.GetCurrentScreen() + (changes.Count > 0 ? "; " + string.Join(", ", changes) : ""));
	}

	/// <summary>The objects of chapter 1's opening, as its scene holds them.</summary>
	public static void BuildOpening()
	{
		GameObject cam = new GameObject("Main Camera");
		// The MainCamera tag is what lets Camera.main find this camera, and other code uses
		// Camera.main to turn the mouse position into world space.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// At z -10 the camera sits in front of the menu items, which are all placed at z 0.
		cam.transform.position = new Vector3(0f, 0f, -10f);

		new GameObject("GameManager").AddComponent<GMPart1>();
		ScreenEffects effects = new GameObject("ScreenEffects").AddComponent<ScreenEffects>();
		EngineHost.Set(effects, "glitchOverlay", Overlay(effects, "GlitchOverlay"));
		EngineHost.Set(effects, "flashOverlay", Overlay(effects, "FlashOverlay"));
		EngineHost.Set(effects, "cameraTransform", cam.transform);
		new GameObject("AudioController").AddComponent<AudioController>();
		new GameObject("Cursor").AddComponent<Cursor>();

		GameObject switcher = new GameObject("ScreenSwitcher");
		switcher.AddComponent<ScreenSwitcher>();
		// Four screens are parented under the switcher, and only Start begins active.
		GameObject startScreen = AddScreen(switcher, "Start", true);
		GameObject options = AddScreen(switcher, "Options", false);
		GameObject credits = AddScreen(switcher, "Credits", false);
		AddScreen(switcher, "Start2", false);

		Item(startScreen, "start", "START", new Vector2(0f, 1f));
		Item(startScreen, "options", "OPTIONS", new Vector2(0f, 0f));
		Item(startScreen, "credits", "CREDITS", new Vector2(0f, -1f));
		Item(credits, "credits_back", "BACK", new Vector2(0f, -2f));

		GameObject back = Item(options, "options_back", "BACK", new Vector2(0f, -2f));
		// The back button starts with its dragging switched off, and its goal is the spot it is
		// built on, so it sits at home until it is moved away.
		back.AddComponent<Rigidbody2D>().isKinematic = true;
		Draggable backDrag = back.AddComponent<Draggable>();
		EngineHost.Set(backDrag, "goalPosition", new Vector2(0f, -2f));
		backDrag.enabled = false;

		// The broken menu: the fix option starts out of place and must be dragged home first.
		GameObject fix = Item(options, "optionbutton_fix", "FIX START MENU", new Vector2(3f, 2.5f));
		EngineHost.Set(fix.AddComponent<Draggable>(), "goalPosition", new Vector2(0f, 1f));
	}

	private static GameObject Overlay(ScreenEffects effects, string name)
	{
		GameObject overlay = new GameObject(name);
		overlay.transform.SetParent(effects.transform);
		overlay.SetActive(false);
		return overlay;
	}

	private static GameObject AddScreen(GameObject switcher, string id, bool active)
	{
		GameObject screen = new GameObject(id);
		screen.transform.SetParent(switcher.transform);
		screen.SetActive(active);
		return screen;
	}

	private static GameObject Item(GameObject screen, string name, string label, Vector2 position)
	{
		GameObject item = new GameObject(name);
		item.transform.SetParent(screen.transform);
		item.transform.position = position;
		item.AddComponent<TextMesh>().text = label;
		// Each collider is 3 by 0.6 units; the items are 1 unit apart vertically, so their click
		// areas do not overlap.
		item.AddComponent<BoxCollider2D>().size = new Vector2(3f, 0.6f);
		item.AddComponent<RedBlueEffect>();
		item.AddComponent<MenuItem>();
		return item;
	}
}
