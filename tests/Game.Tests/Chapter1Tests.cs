/*
 * Plays chapter 1's opening, as Program.BuildOpening builds it, through its start menu: the broken
 * start button, the options repair and the dragged back button, then saving and continuing, and
 * ticket finding. Every test begins with LoadOpening, which resets the host, registers the builder
 * under game_PART1, loads the level and runs two frames. GameManager's progress and flags,
 * SaveManager's data and TicketManager's found tickets are reached through static members. The
 * save tests reload the level to see what survives, and the ticket test calls AddTicketManager
 * again after its reload.
 */
using MenuGeneric;
using UnityEngine;
using Xunit;

public class Chapter1Tests
{
	/// <summary>Loads chapter 1's opening, as the start does.</summary>
	private static void LoadOpening()
	{
		EngineHost.Reset();
		EngineHost.RegisterScene("game_PART1", Program.BuildOpening);
		Application.LoadLevel("game_PART1");
		EngineHost.Frames(2);
	}

	private static string Screen()
	{
		return ScreenSwitcher.instance.GetCurrentScreen();
	}

	[Fact]
	public void StartMenuRepairReachesStageOne()
	{
		LoadOpening();
		GameObject start = GameObject.Find("start");
		EngineHost.Click(start);
		EngineHost.Click(start);
		// The first two clicks leave the label as START; the third turns it into < ERROR >, on the
		// red-blue effect's e1 copy as well.
		Assert.Equal("START", start.GetComponent<TextMesh>().text);
		EngineHost.Click(start);
		Assert.Equal("< ERROR >", start.GetComponent<TextMesh>().text);
		Assert.Equal("< ERROR >", start.GetComponent<RedBlueEffect>().e1.GetComponent<TextMesh>().text);

		EngineHost.Click(GameObject.Find("credits"));
		Assert.Equal("Credits", Screen());
		EngineHost.Click(GameObject.Find("credits_back"));
		Assert.Equal("Start", Screen());

		EngineHost.Click(GameObject.Find("options"));
		Assert.Equal("Options", Screen());
		GameObject fix = GameObject.Find("optionbutton_fix");
		// Dragging the fix option up by one unit sets buttonFixed and turns it into an option box
		// that can then be ticked.
		EngineHost.Drag(fix, new Vector3(0f, 1f, 0f));
		Assert.True(GameManager.progressFlags["buttonFixed"]);
		Assert.True(fix.GetComponent<MenuItem>().optionBox);

		EngineHost.Click(fix);
		Assert.True(GameManager.progressFlags["menuFixed"]);
		Assert.True(fix.GetComponent<MenuItem>().optionOn);
		GameObject back = GameObject.Find("options_back");
		// Once the menu is fixed, the back button becomes a non-kinematic body with its MenuItem
		// off and its Draggable on.
		Assert.False(back.GetComponent<Rigidbody2D>().isKinematic);
		Assert.False(back.GetComponent<MenuItem>().enabled);
		Assert.True(back.GetComponent<Draggable>().enabled);

		// The option is locked on: a second click does not turn it off.
		EngineHost.Click(fix);
		Assert.True(GameManager.progressFlags["menuFixed"]);

		// The button is first placed off to the side and then dragged to (0, -2). Reaching that
		// spot sets backButtonFixed and leaves the button exactly there, and a click then starts
		// stage 1 on Start2.
		back.transform.position = new Vector3(2f, -3.5f, 0f);
		EngineHost.Drag(back, new Vector3(0f, -2f, 0f));
		Assert.True(GameManager.progressFlags["backButtonFixed"]);
		Assert.Equal(new Vector3(0f, -2f, 0f), back.transform.position);
		EngineHost.Click(back);
		Assert.Equal(1, GameManager.progress);
		Assert.Equal("Start2", Screen());
		Assert.Empty(EngineHost.errors);
	}

	/// <summary>
	/// Before the fix, back still returns to Start. A MenuItem no handler knows only flashes the
	/// overlay, with no screen switch and no progress.
	/// </summary>
	[Fact]
	public void BackBeforeTheFixReturnsAndUnknownButtonsOnlyFlash()
	{
		LoadOpening();
		EngineHost.Click(GameObject.Find("options"));
		EngineHost.Click(GameObject.Find("options_back"));
		Assert.Equal("Start", Screen());
		Assert.False(GameManager.progressFlags["menuFixed"]);

		GameObject unknown = new GameObject("mystery");
		unknown.transform.SetParent(GameObject.Find("Start").transform);
		unknown.AddComponent<BoxCollider2D>();
		unknown.AddComponent<MenuItem>();
		EngineHost.MouseDown(unknown);
		Assert.True(GameObject.Find("FlashOverlay").activeSelf);
		Assert.Equal("Start", Screen());
		Assert.Equal(0, GameManager.progress);
		EngineHost.RunFor(0.2f);
		// Find also returns null for an inactive object, so this only shows the overlay is gone or
		// hidden 0.2 seconds later.
		Assert.Null(GameObject.Find("FlashOverlay"));
	}

	[Fact]
	public void SaveAndContinueRestoresTheChapter()
	{
		LoadOpening();
		// A fresh load starts with no saved flags.
		Assert.True(SaveManager.noSavedFlags);
		GameManager.progressFlags["buttonFixed"] = true;
		GameManager.progress = 2;
		SaveManager.SaveGame();

		// Reloading the level reads the save back: the saved flag and stage 2 return, and the
		// unsaved flag stays false.
		Application.LoadLevel("game_PART1");
		Assert.False(SaveManager.noSavedFlags);
		Assert.True(GameManager.progressFlags["buttonFixed"]);
		Assert.False(GameManager.progressFlags["menuFixed"]);
		Assert.Equal(2, GameManager.progress);

		// After clearing, no save exists and a reload starts from the defaults.
		SaveManager.ClearAllGameData();
		Assert.False(SaveManager.SaveDataExists());
		Application.LoadLevel("game_PART1");
		Assert.True(SaveManager.noSavedFlags);
		Assert.False(GameManager.progressFlags["buttonFixed"]);
		Assert.Equal(0, GameManager.progress);

		// A saved stage of one scene is not carried into another.
		GameManager.progress = 3;
		// DoSceneSwitch saves and loads game_PART2. The save exists, yet loading it there restores
		// no flags and gives stage 0.
		SaveManager.DoSceneSwitch("game_PART2");
		Assert.Equal("game_PART2", Application.loadedLevelName);
		Assert.True(SaveManager.SaveDataExists());
		SaveManager.LoadGame();
		Assert.True(SaveManager.noSavedFlags);
		Assert.Equal(0, GameManager.progress);
	}

	/// <summary>
	/// Adds to the loaded scene the same ticket manager and hand that Chapter1ScreensTests.Load
	/// builds, plus a FREE TICKET option box on the Options screen.
	/// </summary>
	private static void AddTicketManager()
	{
		EngineHost.Build(() =>
		{
			GameObject manager = new GameObject("TicketManager");
			GameObject hand = new GameObject("Hand");
			hand.transform.SetParent(manager.transform);
			GameObject left = new GameObject("ticket_hand_left");
			left.transform.SetParent(hand.transform);
			GameObject anim = new GameObject("handanim");
			anim.transform.SetParent(left.transform);
			anim.AddComponent<Animator>();
			EngineHost.Set(manager.AddComponent<TicketManager>(), "handAnim", hand);

			GameObject freeTicket = new GameObject("optionbutton_ticket");
			freeTicket.transform.SetParent(ScreenSwitcher.instance.transform.Find("Options"), false);
			freeTicket.AddComponent<TextMesh>().text = "FREE TICKET";
			freeTicket.AddComponent<BoxCollider2D>();
			freeTicket.AddComponent<MenuItem>().optionBox = true;
		});
	}

	[Fact]
	public void TicketsAreFoundOnceAndKept()
	{
		LoadOpening();
		AddTicketManager();
		// Finding ticket 5 succeeds once; the second try returns false, and the count stays at 1.
		Assert.True(TicketManager.instance.CheckFindTicket(5));
		Assert.False(TicketManager.instance.CheckFindTicket(5));
		Assert.Equal(1, SaveManager.GetNumTickets());
		Assert.True(Chapter1ScreensTests.Playing("ticket"));

		// 1.8 seconds later the hand is shown with its ticketin trigger.
		EngineHost.RunFor(1.8f);
		Assert.True(GameObject.Find("Hand").activeSelf);
		Assert.Contains("ticketin", GameObject.Find("handanim").GetComponent<Animator>().triggers);

		EngineHost.Click(GameObject.Find("options"));
		// Ticking the FREE TICKET option finds ticket 0.
		EngineHost.Click(GameObject.Find("optionbutton_ticket"));
		Assert.True(TicketManager.instance.IsTicketFound(0));
		Assert.Equal(2, SaveManager.GetNumTickets());

		// After a reload, with the manager added again, both tickets are still found, and ticket 0
		// cannot be found a second time.
		Application.LoadLevel("game_PART1");
		AddTicketManager();
		Assert.True(TicketManager.instance.IsTicketFound(5));
		Assert.True(TicketManager.instance.IsTicketFound(0));
		Assert.False(TicketManager.instance.CheckFindTicket(0));
	}
}
