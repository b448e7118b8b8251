/*
 * Tests the hidden ticket puzzles: ghost buttons pressed in order, three volume sliders, a fence
 * trigger count, a resource board game and a cube turned by dragging. LoadScene first clears
 * static game state, then builds the camera, cursor, screen effects, audio and ticket manager.
 * Each test builds its puzzle on top of that, drives it with clicks, drags or triggers, and checks
 * the found ticket through Found.
 */
using System.Collections.Generic;
using System.Reflection;
using MenuGeneric;
using UnityEngine;
using Xunit;

public class HiddenTicketTests
{
	/// <summary>
	/// Set again on every LoadScene; tests read these overlays' activeSelf to see whether a flash
	/// or glitch effect is running.
	/// </summary>
	private static GameObject flash;
	private static GameObject glitch;

	private static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		// A null parent makes a root object; x and y are local to the parent.
		go.transform.SetParent(parent != null ? parent.transform : null);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	/// <summary>The scene objects every hidden puzzle calls: camera, cursor, effects, audio, tickets.</summary>
	private static void LoadScene()
	{
		EngineHost.Reset();
		// GameManager.instance, PauseMenu.paused and TicketManager.foundTickets are static, so
		// they outlive a test and are cleared before building.
		GameManager.instance = null;
		PauseMenu.paused = false;
		TicketManager.foundTickets.Clear();
		EngineHost.Build(() =>
		{
			Child(null, "Main Camera").AddComponent<Camera>().tag = "MainCamera";
			Child(null, "Cursor").AddComponent<Cursor>();
			ScreenEffects effects = Child(null, "ScreenEffects").AddComponent<ScreenEffects>();
			flash = Child(effects.gameObject, "FlashOverlay");
			glitch = Child(effects.gameObject, "GlitchOverlay");
			flash.SetActive(false);
			glitch.SetActive(false);
			EngineHost.Set(effects, "flashOverlay", flash);
			EngineHost.Set(effects, "glitchOverlay", glitch);
			Child(null, "AudioController").AddComponent<AudioController>();
			EngineHost.Set(Child(null, "TicketManager").AddComponent<TicketManager>(), "handAnim", new GameObject("Hand"));
		});
	}

	private static bool Found(int id)
	{
		return TicketManager.instance.IsTicketFound(id);
	}

	/// <summary>
	/// Button i sits at x = i and is added to buttonsInOrder in index order, so the correct order
	/// is 0, 1, 2…
	/// </summary>
	private static GenericButton[] GhostButtons(int count)
	{
		GenericButton[] buttons = new GenericButton[count];
		EngineHost.Build(() =>
		{
			GhostButtonsPuzzle puzzle = Child(null, "GhostButtons").AddComponent<GhostButtonsPuzzle>();
			for (int i = 0; i < count; i++)
			{
				buttons[i] = Child(puzzle.gameObject, "ghost" + i, i).AddComponent<GenericButton>();
				puzzle.buttonsInOrder.Add(buttons[i]);
			}
		});
		return buttons;
	}

	[Fact]
	public void GhostButtonsInOrderFindTicket23AndAWrongPressRestarts()
	{
		LoadScene();
		GenericButton[] b = GhostButtons(3);
		EngineHost.Click(b[0].gameObject);
		EngineHost.Click(b[1].gameObject);
		Assert.True(Chapter1ScreensTests.Playing("plock"));
		// Pressing button 1 a second time is a wrong press; it triggers the flash and restarts the
		// sequence. The click on button 2 that follows therefore finds nothing.
		EngineHost.Click(b[1].gameObject);
		Assert.True(flash.activeSelf);
		EngineHost.Click(b[2].gameObject);
		Assert.False(Found(23));

		EngineHost.Click(b[0].gameObject);
		EngineHost.Click(b[1].gameObject);
		EngineHost.Click(b[2].gameObject);
		Assert.True(Found(23));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void SlidersAboveAverageEightyBurstTheHeartAndShowTheReward()
	{
		LoadScene();
		SoundSlidersScreen screen = null;
		GameObject heart = null, slidersParent = null, reward = null;
		Transform wave = null;
		VolumeSlider[] sliders = new VolumeSlider[3];
		EngineHost.Build(() =>
		{
			Child(null, "GameManager").AddComponent<GMPart2>();
			screen = Child(null, "B3_SoundSliders_").AddComponent<SoundSlidersScreen>();
			heart = Child(screen.gameObject, "heart");
			wave = Child(screen.gameObject, "soundwave").transform;
			slidersParent = Child(screen.gameObject, "sliders");
			reward = Child(screen.gameObject, "reward");
			reward.AddComponent<TextMesh>().text = "PRINT TICKET";
			reward.AddComponent<BoxCollider2D>();
			reward.AddComponent<MenuItem>().optionBox = true;
			reward.SetActive(false);
			for (int i = 0; i < 3; i++)
			{
				sliders[i] = Child(slidersParent, "slider" + i).AddComponent<VolumeSlider>();
				// Each slider moves vertically between y = -1 and y = 1, and each sits at x = 2i.
				EngineHost.Set(sliders[i], "lowPosition", new Vector2(2f * i, -1f));
				EngineHost.Set(sliders[i], "highPosition", new Vector2(2f * i, 1f));
			}
			EngineHost.Set(screen, "sliders", new List<VolumeSlider>(sliders));
			EngineHost.Set(screen, "heart", heart);
			EngineHost.Set(screen, "bloodParticles", Child(screen.gameObject, "blood").AddComponent<ParticleSystem>());
			EngineHost.Set(screen, "soundwave", wave);
			EngineHost.Set(screen, "minWaveHeight", 1f);
			EngineHost.Set(screen, "maxWaveHeight", 3f);
			EngineHost.Set(screen, "slidersParent", slidersParent);
			EngineHost.Set(screen, "hiddenReward", reward);
		});
		// Dragging past the top clamps the slider at its high end, so its amount is 1 and its
		// local y is 1.
		EngineHost.Drag(sliders[0].gameObject, new Vector3(0f, 3f, 0f));
		Assert.Equal(1f, sliders[0].sliderAmount);
		Assert.Equal(1f, sliders[0].transform.localPosition.y);
		// The wave height is min + (max − min) × the average of the sliders. Here the average is
		// (1 + 0 + 0) / 3, which gives 1 + 2 × 1/3.
		Assert.Equal(1f + 2f / 3f, wave.localScale.y, 3);
		// With this slider also at 1, the average is 2/3, still under 0.8, so the heart stays.
		EngineHost.Drag(sliders[1].gameObject, new Vector3(2f, 1f, 0f));
		Assert.True(heart != null);

		// Slider 2 stops at its midpoint, 0.5. The average becomes (1 + 1 + 0.5) / 3 ≈ 0.83, which
		// passes 0.8, so the heart is destroyed and blood plays.
		EngineHost.Drag(sliders[2].gameObject, new Vector3(4f, 0f, 0f));
		Assert.Equal(0.5f, sliders[2].sliderAmount, 3);
		Assert.True(heart == null);
		Assert.True(screen.GetComponentInChildren<ParticleSystem>().isPlaying);
		// After 0.5 s the reward is shown, the sliders' parent is destroyed and the wave is back
		// at its minimum height of 1.
		EngineHost.RunFor(0.5f);
		Assert.True(reward.activeSelf);
		Assert.True(slidersParent == null);
		Assert.Equal(1f, wave.localScale.y);
		EngineHost.Click(reward);
		Assert.True(Found(8));
	}

	[Fact]
	public void FenceFindsTicket16OnThe13thEntryOnce()
	{
		LoadScene();
		// numTriggersHit and puzzleCompleted are private static fields, so reflection resets them
		// to 0 and false before each run.
		foreach (string field in new[] { "numTriggersHit", "puzzleCompleted" })
		{
			FieldInfo f = typeof(PokemonFencePuzzle).GetField(field, BindingFlags.NonPublic | BindingFlags.Static);
			f.SetValue(null, f.FieldType == typeof(int) ? (object)0 : false);
		}
		GameObject missingno = null, pony = null;
		GameObject[] fences = new GameObject[2];
		EngineHost.Build(() =>
		{
			missingno = Child(null, "missingno");
			missingno.SetActive(false);
			pony = Child(null, "Pony");
			pony.AddComponent<BoxCollider2D>();
			for (int i = 0; i < 2; i++)
			{
				fences[i] = Child(null, "fence" + i);
				fences[i].AddComponent<BoxCollider2D>().isTrigger = true;
				EngineHost.Set(fences[i].AddComponent<PokemonFencePuzzle>(), "missingno", missingno);
			}
		});
		// Entries on every fence piece count together.
		for (int i = 0; i < 12; i++) EngineHost.Trigger2D(fences[i % 2], pony);
		Assert.False(Found(16));
		Assert.False(missingno.activeSelf);
		// The 13th entry finds ticket 16, shows the missingno object and turns on the glitch
		// overlay.
		EngineHost.Trigger2D(fences[0], pony);
		Assert.True(Found(16));
		Assert.True(missingno.activeSelf);
		Assert.True(glitch.activeSelf);

		EngineHost.RunFor(0.3f);
		// A later entry, after 0.3 s, does not switch the glitch back on.
		EngineHost.Trigger2D(fences[1], pony);
		Assert.False(glitch.activeSelf);
	}

	[Fact]
	public void BoardGameSpendsAndRollsUntilThreeSixesGlitchAndFindTheTicket()
	{
		LoadScene();
		SettlersMinigame game = null;
		GameObject[] roads = new GameObject[4], settlements = new GameObject[2];
		EngineHost.Build(() =>
		{
			game = Child(null, "Settlers").AddComponent<SettlersMinigame>();
			foreach (string label in new[] { "wood", "brick", "wheat", "sheep", "ore" }) Child(game.gameObject, label).AddComponent<PITextMesh>();
			foreach (string button in new[] { "RollButton", "BuySettlement", "BuyRoad", "BuyCard" }) Child(game.gameObject, button).AddComponent<MenuItem>();
			for (int i = 0; i < 4; i++) roads[i] = Child(game.gameObject, "road" + i);
			for (int i = 0; i < 2; i++) settlements[i] = Child(game.gameObject, "settlement" + i);
			EngineHost.Set(game, "roads", new List<GameObject>(roads));
			EngineHost.Set(game, "settlements", new List<GameObject>(settlements));
		});
		// Local helpers read a resource label and click a named button under the game.
		string Label(string name) => game.transform.Find(name).GetComponent<TextMesh>().text;
		void Press(string name) => EngineHost.Click(game.transform.Find(name).gameObject);
		// Wood starts at 10.
		Assert.Equal("Wood: 10", Label("wood"));
		Assert.False(roads[0].activeSelf);

		// Without ore a card cannot be bought; with both settlements unbuilt, a roll gives brick only.
		Press("BuyCard");
		Press("RollButton");
		Press("RollButton");
		Assert.Equal("Sheep: 2", Label("sheep"));
		Assert.Equal("Brick: 2", Label("brick"));
		// A road costs one wood, taking it from 10 to 9, and shows the first road.
		Press("BuyRoad");
		Assert.True(roads[0].activeSelf);
		Assert.Equal("Wood: 9", Label("wood"));
		// Buying a settlement shows the first settlement and leaves wheat at 1.
		Press("BuySettlement");
		Assert.True(settlements[0].activeSelf);
		Assert.Equal("Wheat: 1", Label("wheat"));
		for (int i = 0; i < 6; i++) Press("RollButton");
		// After six more rolls, ore reads 6 inside a red colour tag.
		Assert.Equal("Ore: <color=red>6</color>", Label("ore"));
		Press("BuyRoad");
		Press("BuyRoad");
		Assert.False(Found(10));
		Press("BuyCard");
		// Buying a card spends one ore (6 to 5). Wheat then reads 6 in red, ticket 10 is found,
		// the glitch runs and the minigame object is destroyed.
		Assert.Equal("Ore: 5", Label("ore"));
		Assert.Equal("Wheat: <color=red>6</color>", Label("wheat"));
		Assert.True(Found(10));
		Assert.True(glitch.activeSelf);
		Assert.True(game == null);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void DraggingTheClickedCubePast120DegreesFindsTicket19()
	{
		LoadScene();
		GameObject puzzle = null, cube = null;
		EngineHost.Build(() =>
		{
			puzzle = Child(null, "CubePuzzle");
			puzzle.AddComponent<BoxCollider2D>();
			puzzle.AddComponent<MenuItem>();
			cube = Child(puzzle, "cube");
			EngineHost.Set(puzzle.AddComponent<CubePuzzle>(), "cube", cube);
		});
		// The mouse is hovering over the puzzle before the drag starts.
		EngineHost.Hover(puzzle);
		EngineHost.Drag(puzzle, new Vector3(-6f, 0f, 0f), 30);
		// Moving the mouse 6 units left over 30 steps turns the cube to 60° about y.
		Assert.Equal(60f, cube.transform.rotation.eulerAngles.y, 0);
		Assert.False(Found(19));

		// Released, the cube no longer follows the mouse.
		EngineHost.DragTo(new Vector3(0f, 0f, 0f), 5);
		Assert.Equal(60f, cube.transform.rotation.eulerAngles.y, 0);
		// A second hold-and-drag, 8 units left, takes the cube past 120° and finds ticket 19.
		EngineHost.Drag(puzzle, new Vector3(-8f, 0f, 0f), 30);
		Assert.True(cube.transform.rotation.eulerAngles.y > 120f);
		Assert.True(Found(19));
	}
}
