/*
 * Tests that drive the pause menu through EngineHost. LoadMenu clears the static state, builds the
 * menu with its UI and graphics canvases, sets each private reference by name and loads a chapter
 * level, which stores the default preferences. The first test takes one menu through a whole
 * session: Escape pauses, the graphics sliders write preferences, Back applies them, the SFX
 * slider sets the volume, leaving for the main menu saves, and clearing the data wipes it all. The
 * second test checks that cached settings, written back, undo slider changes that were already
 * stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseMenuTests
{
	/// <summary>
	/// Creates a named child and sets its active state. The canvases and the clear dialog start
	/// inactive, so the asserts can see the menu switch them on.
	/// </summary>
	private static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Six separate sprites, one for each step of a slider with six positions (0–5 or 1–6). The
	/// test compares the shown sprite by reference, so the six must be distinct objects.
	/// </summary>
	private static List<Sprite> Sprites()
	{
		List<Sprite> list = new List<Sprite>();
		for (int i = 0; i < 6; i++) list.Add(new Sprite());
		return list;
	}

	/// <summary>
	/// With whole set, the slider snaps to integers, as the quality and resolution indices need.
	/// The SFX slider stays continuous so that 0.25 can reach the volume.
	/// </summary>
	private static Slider AddSlider(GameObject parent, string name, float min, float max, bool whole)
	{
		Slider slider = Child(parent, name).AddComponent<Slider>();
		slider.minValue = min;
		slider.maxValue = max;
		slider.wholeNumbers = whole;
		return slider;
	}

	/// <summary>The pause menu as a scene holds it, on a fresh install, then a chapter is loaded.</summary>
	private static PauseMenu LoadMenu()
	{
		// The menu's statics and the ticket list are cleared by hand alongside EngineHost.Reset.
		// Otherwise an instance or paused flag left by another test would carry over into this
		// one.
		EngineHost.Reset();
		PauseMenu.instance = null;
		PauseMenu.paused = false;
		TicketManager.instance = null;
		ScreenSwitcher.instance = null;
		// foundTickets is static. The first test expects exactly the two tickets it adds, so the
		// list must start empty.
		TicketManager.foundTickets.Clear();
		PauseMenu menu = null;
		EngineHost.Build(() =>
		{
			GameObject root = new GameObject("PauseMenu");
			menu = root.AddComponent<PauseMenu>();
			GameObject ui = Child(root, "UICanvas", false);
			GameObject graphics = Child(root, "GraphicsCanvas", false);
			// Private fields are set by their exact names, so these strings must match PauseMenu's
			// fields, including the capitals in UICanvas and SFXSlider.
			EngineHost.Set(menu, "UICanvas", ui);
			EngineHost.Set(menu, "graphicsCanvas", graphics);
			foreach (string button in new[] { "mainMenuButton", "continueButton", "closeMenuButton", "freeTicketButton", "clearDataButton" })
			{
				GameObject go = Child(ui, button);
				go.AddComponent<Image>();
				EngineHost.Set(menu, button, go.AddComponent<Button>());
			}
			EngineHost.Set(menu, "SFXSlider", AddSlider(ui, "sfx", 0f, 1f, false));
			EngineHost.Set(menu, "ticketText", Child(ui, "tickets").AddComponent<Text>());
			EngineHost.Set(menu, "clearDataDialog", Child(ui, "clearDialog", false));
			EngineHost.Set(menu, "qualitySlider", AddSlider(graphics, "quality", 1f, 6f, true));
			EngineHost.Set(menu, "resolutionSlider", AddSlider(graphics, "resolution", 0f, 5f, true));
			EngineHost.Set(menu, "qualityImage", Child(graphics, "qualityImage").AddComponent<Image>());
			EngineHost.Set(menu, "resolutionImage", Child(graphics, "resolutionImage").AddComponent<Image>());
			EngineHost.Set(menu, "qualityImages", Sprites());
			EngineHost.Set(menu, "resolutionImages", Sprites());
			EngineHost.Set(menu, "applyChanges", Child(graphics, "apply").AddComponent<Image>());
			EngineHost.Set(menu, "fullscreenToggle", Child(graphics, "fullscreen").AddComponent<Toggle>());
			EngineHost.Set(menu, "backSprite", new Sprite());
			EngineHost.Set(menu, "continueSprite", new Sprite());
		});
		// Loading a chapter level matters: here Escape opens the menu, while after main_menu loads
		// it stays shut. The test also reads the stored defaults right after this load.
		Application.LoadLevel("game_PART3");
		return menu;
	}

	private static T Field<T>(PauseMenu menu, string name)
	{
		// Reads a private field back by name and casts it; asking for the wrong type throws
		// InvalidCastException.
		return (T)EngineHost.Get(menu, name);
	}

	[Fact]
	public void EscapePausesSettingsApplyAndQuittingSavesOrClears()
	{
		PauseMenu menu = LoadMenu();
		// A TicketManager with a hand object is built so that the ticket count has a manager
		// behind it.
		EngineHost.Build(() => EngineHost.Set(new GameObject("TicketManager").AddComponent<TicketManager>(), "handAnim", new GameObject("Hand")));
		TicketManager.foundTickets.Add(new TicketInfo { ID = 3 });
		TicketManager.foundTickets.Add(new TicketInfo { ID = 7 });
		GameObject ui = Field<GameObject>(menu, "UICanvas");
		// Defaults stored on loading a chapter: resolution index 1 and quality 3.
		Assert.Equal(1, PlayerPrefs.GetInt(PauseMenu.RESOLUTION_PREFSID));
		Assert.Equal(3, PlayerPrefs.GetInt(PauseMenu.GRAPHICS_PREFSID));

		EngineHost.PressKey(KeyCode.Escape);
		Assert.True(PauseMenu.paused);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(ui.activeSelf);
		// Two found tickets give "2/24". Only the count of entries matters here, not their IDs.
		Assert.Equal("2/24 TICKETS FOUND", Field<Text>(menu, "ticketText").text);
		Assert.True(Field<Button>(menu, "freeTicketButton").gameObject.activeSelf);

		menu.OnGraphicsClicked();
		// Moving a slider writes its preference at once. Resolution 4 is stored as 4, but quality
		// 2 is stored as 1, one below the slider, which runs from 1 to 6.
		Field<Slider>(menu, "resolutionSlider").value = 4f;
		Field<Slider>(menu, "qualitySlider").value = 2f;
		Assert.Equal(4, PlayerPrefs.GetInt(PauseMenu.RESOLUTION_PREFSID));
		Assert.Equal(1, PlayerPrefs.GetInt(PauseMenu.GRAPHICS_PREFSID));
		Assert.Same(Field<List<Sprite>>(menu, "resolutionImages")[4], Field<Image>(menu, "resolutionImage").sprite);
		// The apply marker shows a pending change, yet the screen width stays 1280 until Back
		// applies it.
		Assert.True(Field<Image>(menu, "applyChanges").enabled);
		Assert.Equal(1280, Screen.width);
		Field<Toggle>(menu, "fullscreenToggle").isOn = true;
		Assert.True(Screen.fullScreen);
		// Back applies the pending settings: resolution index 4 gives a width of 1920, the quality
		// level becomes the stored 1, and fullscreen is stored as 1.
		menu.OnBackClicked();
		Assert.Equal(1920, Screen.width);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(1, PlayerPrefs.GetInt(PauseMenu.FULLSCREEN_PREFSID));

		Field<Slider>(menu, "SFXSlider").value = 0.25f;
		Assert.Equal(0.25f, AudioListener.volume);

		// A second Escape resumes, so time scale returns to 1 and the canvas hides.
		EngineHost.PressKey(KeyCode.Escape);
		Assert.False(PauseMenu.paused);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(ui.activeSelf);

		EngineHost.PressKey(KeyCode.Escape);
		// Pausing alone writes no save; the save is written on leaving for the main menu.
		Assert.False(SaveManager.SaveDataExists());
		menu.OnMenuClicked();
		Assert.Equal("main_menu", Application.loadedLevelName);
		Assert.True(SaveManager.SaveDataExists());
		Assert.Equal(2, SaveManager.GetNumTickets());
		Assert.False(PauseMenu.paused);
		Assert.Equal(1f, Time.timeScale);

		// The main menu handles Escape itself: the pause menu stays shut.
		EngineHost.PressKey(KeyCode.Escape);
		Assert.False(PauseMenu.paused);
		Assert.False(ui.activeSelf);

		// Clearing also works from the main menu. Confirming deletes the save, zeroes the stored
		// ticket count, empties the static list and closes the dialog.
		menu.OnClearDataClicked();
		Assert.True(Field<GameObject>(menu, "clearDataDialog").activeSelf);
		menu.OnClearYesClicked();
		Assert.False(SaveManager.SaveDataExists());
		Assert.Equal(0, SaveManager.GetNumTickets());
		Assert.Empty(TicketManager.foundTickets);
		Assert.False(Field<GameObject>(menu, "clearDataDialog").activeSelf);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void CachedSettingsUndoSliderChanges()
	{
		PauseMenu menu = LoadMenu();
		// Snapshots the current preferences (resolution 1, quality 3, fullscreen 0) before the
		// sliders change them.
		PauseMenuSettingsSaver.CacheSettings();
		Field<Slider>(menu, "resolutionSlider").value = 5f;
		Field<Slider>(menu, "qualitySlider").value = 6f;
		Field<Toggle>(menu, "fullscreenToggle").isOn = true;
		Assert.Equal(5, PlayerPrefs.GetInt(PauseMenu.RESOLUTION_PREFSID));

		// Writing the snapshot back overrides all three changes, even though they had already
		// reached PlayerPrefs.
		PauseMenuSettingsSaver.SaveCachedValues();
		Assert.Equal(1, PlayerPrefs.GetInt(PauseMenu.RESOLUTION_PREFSID));
		Assert.Equal(3, PlayerPrefs.GetInt(PauseMenu.GRAPHICS_PREFSID));
		Assert.Equal(0, PlayerPrefs.GetInt(PauseMenu.FULLSCREEN_PREFSID));
	}
}
