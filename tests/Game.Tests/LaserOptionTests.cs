/*
 * Tests the second part's options and laser screens. The scene helpers (LoadPart2, Screen, Child,
 * Hidden, Laser, Lines, Current) come statically from PonyRunnerTests. The cases are: placing two
 * drag pieces to reveal advanced options; dodging a figure and opening invisible portals to unlock
 * pony lasers that break the chapel; and opening a hidden portal whose puzzle finds ticket 9.
 */
using System.Collections.Generic;
using MenuGeneric;
using UnityEngine;
using Xunit;
using static PonyRunnerTests;

public class LaserOptionTests
{
	private static GameObject Button(GameObject parent, string name, float x, float y, string label = null)
	{
		GameObject go = Child(parent, name, x, y);
		go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
		if (label != null) go.AddComponent<TextMesh>().text = label;
		// Only labelled buttons are option boxes; unlabelled ones are plain clickable 2×1
		// colliders.
		go.AddComponent<MenuItem>().optionBox = label != null;
		return go;
	}

	[Fact]
	public void DraggingBothPiecesHomeShowsTheAdvancedOptionsAndTheSnowmanOptionVanishes()
	{
		GameObject advanced = null;
		LoadPart2(() =>
		{
			GameObject screen = Screen("Options");
			void Piece(string name, float goalY)
			{
				// Each piece starts 4 units right of and 2 above its goal, which it is then
				// dragged onto.
				GameObject go = Child(screen, name, 4f, goalY + 2f);
				go.AddComponent<BoxCollider2D>();
				EngineHost.Set(go.AddComponent<Draggable>(), "goalPosition", new Vector2(0f, goalY));
			}
			Piece("draggable_advanced", 1f);
			Piece("draggable_options", -1f);
			advanced = Button(screen, "advanced_options", 0f, 0f);
			advanced.AddComponent<SpriteRenderer>().enabled = false;
			advanced.GetComponent<Collider2D>().enabled = false;
			Child(screen, "labyrinth_door").AddComponent<SpriteRenderer>().enabled = false;
			Button(screen, "optionbutton_snowman", 3f, -3f, " ");
		});
		ScreenSwitcher.instance.SwitchToScreen("Options");
		EngineHost.Drag(GameObject.Find("draggable_advanced"), new Vector3(0f, 1f, 0f));
		// With only one piece home, the advanced options stay hidden.
		Assert.False(advanced.GetComponent<Renderer>().enabled);
		EngineHost.Drag(GameObject.Find("draggable_options"), new Vector3(0f, -1f, 0f));
		Assert.True(advanced.GetComponent<Renderer>().enabled);
		// Placing both pieces also shows the labyrinth door.
		Assert.True(GameObject.Find("labyrinth_door").GetComponent<SpriteRenderer>().enabled);
		// Pressing the snowman option runs the flash effect and removes the button.
		EngineHost.MouseDown(GameObject.Find("optionbutton_snowman"));
		Assert.NotNull(GameObject.Find("flashOverlay"));
		Assert.Null(GameObject.Find("optionbutton_snowman"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void DodgingFigureAndHiddenPortalsUnlockLasersThatBreakTheChapel()
	{
		GameObject figure = null, laser = null, ponyLive = null;
		List<Transform> portals = new List<Transform>();
		GameObject[] chapel = new GameObject[4];
		LoadPart2(() =>
		{
			GameObject screen = Screen("LaserOption");
			LaserOptionScreen laserScreen = screen.AddComponent<LaserOptionScreen>();
			laserScreen.ponyStill = Child(screen, "ponyStill");
			// ponyLive starts hidden at (-4, -2) and carries the laser built by Laser.
			laserScreen.ponyLive = ponyLive = Hidden(Child(screen, "ponyLive", -4f, -2f));
			laser = Laser(ponyLive);
			laserScreen.option = Button(screen, "pony_lasers", 0f, 4f, "PONY LASERS");
			// Both instruction fields share one hidden object.
			laserScreen.instructional = laserScreen.instructional2 = Hidden(Child(screen, "instructional"));
			(laserScreen.deathParticles = Hidden(Child(screen, "deathParticles"))).AddComponent<ParticleSystem>();

			figure = Child(screen, "figure");
			figure.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
			figure.AddComponent<LerpScale>();
			figure.AddComponent<MouseDodge>().moveBounds = new Vector2(3f, 2f);
			InvisiblePortals guide = Child(screen, "portals").AddComponent<InvisiblePortals>();
			guide.gameObject.AddComponent<AudioSource>();
			for (int i = 1; i <= 3; i++)
			{
				// Portals are placed at x = -6, 0 and 6, and each has its own screen with a
				// matching name.
				GameObject portal = Child(screen, "LOPuzzle" + i, 6f * i - 12f, -3f);
				portal.AddComponent<BoxCollider2D>();
				Child(portal, "anim").AddComponent<Animator>();
				portal.AddComponent<PuzzlePortal>();
				portals.Add(portal.transform);
				Screen("LOPuzzle" + i);
			}
			guide.portals = portals;
			for (int i = 0; i < chapel.Length; i++)
			{
				chapel[i] = Child(screen, "chapel" + i, i, 2f);
				chapel[i].AddComponent<BoxCollider2D>();
				chapel[i].AddComponent<SpriteRenderer>();
				chapel[i].AddComponent<RedBlueEffect>();
				chapel[i].AddComponent<ChapelDestructible>();
			}
		});
		ScreenSwitcher.instance.SwitchToScreen("LaserOption");
		EngineHost.Frame();
		// The invisible portals start disabled.
		Assert.False(InvisiblePortals.instance.enabled);

		// The figure runs from the cursor three times, each time once it has rescaled.
		BoxCollider2D body = figure.GetComponent<BoxCollider2D>();
		for (int i = 0; i < 3; i++)
		{
			// Each round waits up to 3 s for the figure's collider to come back, puts the mouse on
			// the figure, and expects the collider off one frame later.
			Assert.True(EngineHost.RunUntil(() => body.enabled, 3f));
			EngineHost.SetMouse(figure.transform.position);
			EngineHost.Frame();
			Assert.False(body.enabled);
		}
		Assert.Contains("I WON'T LET YOU CHEAT AT MY GAME", Lines("dialogue", 5.1f));
		Assert.True(InvisiblePortals.instance.enabled);
		// Resting on the figure counts once, not once a frame.
		Assert.True(EngineHost.RunUntil(() => body.enabled, 3f));
		EngineHost.Hover(figure);
		EngineHost.Frame();
		// After three dodges and this rest on the figure, progress reads 4.
		Assert.Equal(4, EngineHost.Get(figure.GetComponent<MouseDodge>(), "progress"));

		// Each hidden portal opens once the mouse rests on it, and its puzzle brings the figure back.
		foreach (Transform portal in portals)
		{
			EngineHost.SetMouse(portal.position);
			// Resting the mouse on a portal for 0.3 s fires its "open" animation trigger.
			EngineHost.RunFor(0.3f);
			Assert.Contains("open", portal.GetComponentInChildren<Animator>().triggers);
			EngineHost.Click(portal.gameObject);
			Assert.Equal(portal.name, Current());
			// The "increase_size" code event ends the puzzle; 0.55 s later the laser screen is
			// current again.
			GameManager.instance.CodeEvent("increase_size");
			EngineHost.RunFor(0.55f);
			Assert.Equal("LaserOption", Current());
		}
		// Once all three portals are done, the portal guide turns itself off.
		Assert.False(InvisiblePortals.instance.enabled);
		EngineHost.Click(GameObject.Find("pony_lasers"));
		Assert.True(GameManager.progressFlags["lasersEnabled"]);
		// The lasers flag is set on click, and 0.6 s later the live pony is shown.
		EngineHost.RunFor(0.6f);
		Assert.True(ponyLive.activeSelf);

		// Pressing X turns on the laser's collider.
		EngineHost.KeyDown(KeyCode.X);
		Assert.True(laser.GetComponent<Collider2D>().enabled);
		EngineHost.Trigger2D(laser, chapel[0]);
		// A laser hit disables the chapel piece's collider and spawns a playing copy of the death
		// particles. Within 0.3 s the game returns to Start and the dialogue follows.
		Assert.False(chapel[0].GetComponent<Collider2D>().enabled);
		Assert.True(GameObject.Find("deathParticles(Clone)").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(EngineHost.RunUntil(() => Current() == "Start", 0.3f));
		Assert.Contains("GO BACK IN AND TURN THAT OFF", Lines("dialogue", 4f));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void HiddenPortalButtonTintsOnHoverOpensItsPortalAndTheTicketPuzzleFindsTicket9()
	{
		GameObject hidden = null, portal = null;
		LoadPart2(() =>
		{
			GameObject start = GameObject.Find("Start");
			// The ticket portal starts hidden at x = 4, and the hidden button sits at x = -4.
			portal = Hidden(Child(start, "TicketPortal", 4f, 0f));
			portal.AddComponent<BoxCollider2D>();
			Child(portal, "anim").AddComponent<Animator>();
			hidden = Child(start, "HiddenPortalPony", -4f, 0f);
			hidden.AddComponent<BoxCollider2D>();
			hidden.AddComponent<SpriteRenderer>();
			hidden.AddComponent<RedBlueEffect>();
			HiddenPortalButton button = hidden.AddComponent<HiddenPortalButton>();
			button.sR = hidden.GetComponent<SpriteRenderer>();
			button.mouseOverColor = Color.red;
			button.switchToSprite = Resources.Load<Sprite>("pony_portal");
			button.portal = portal.AddComponent<PuzzlePortal>();
			Screen("TicketPuzzle");
		});
		EngineHost.Hover(hidden);
		// Hovering tints the button's sprite with mouseOverColor.
		Assert.Equal(Color.red, hidden.GetComponent<SpriteRenderer>().color);

		// The click shows the portal, fires its "open" trigger and swaps the button to the
		// pony_portal sprite.
		EngineHost.Click(hidden);
		Assert.True(portal.activeSelf);
		Assert.Contains("open", portal.GetComponentInChildren<Animator>().triggers);
		Assert.Equal("pony_portal", hidden.GetComponent<SpriteRenderer>().sprite.name);
		EngineHost.Click(portal);
		Assert.Equal("TicketPuzzle", Current());

		// The "print_ticket" event finds ticket 9. After 0.45 s the game is back on Start and the
		// hidden button's collider is off.
		GameManager.instance.CodeEvent("print_ticket");
		Assert.True(TicketManager.instance.IsTicketFound(9));
		EngineHost.RunFor(0.45f);
		Assert.Equal("Start", Current());
		Assert.False(hidden.GetComponent<Collider2D>().enabled);
	}
}
