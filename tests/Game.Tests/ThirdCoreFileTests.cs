/*
 * Tests for chapter 9's desktop, its console screens and the secret scene, using the static
 * helpers of EngineHost and DesktopTests. Scene resets the host and the static instances, builds
 * the camera, cursor, effects overlays and audio plus a ScreenSwitcher kept in switcher, runs the
 * test's own builder, then one frame. Console connects a ConsoleScreen subclass to an Output
 * TextMesh kept in the static output field, which Printed polls. Say types a line followed by
 * Enter. The tests type, click, hover and run time, and assert on printed text, progress flags,
 * the current screen, the loaded level and EngineHost.errors. They share static fields and run one
 * at a time.
 */
using System;
using System.Collections.Generic;
using DesignTools;
using MenuGeneric;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;
using static DesktopTests;

public class ThirdCoreFileTests
{
	/// <summary>
	/// Prefix placed before each of the other user's chat messages. Expected lines are built as
	/// SOUL plus text, so the trailing space must stay.
	/// </summary>
	private const string SOUL = "<h0peles$0uL> ";
	/// <summary>
	/// Both are set during a build and read by the helpers: switcher by Scene, output by Console.
	/// Printed works only after a Console has been built.
	/// </summary>
	private static GameObject switcher;
	private static TextMesh output;

	private static GameObject Button(string name, GameObject parent, float x = 0f)
	{
		// A collider plus GenericButton makes the object clickable through Click.
		GameObject button = Add<BoxCollider2D>(name, parent, x).gameObject;
		button.AddComponent<GenericButton>();
		return button;
	}

	/// <summary>Camera, cursor, effects and audio, a switcher whose first screen is shown, then the test's own.</summary>
	private static void Scene(Action more)
	{
		Reset();
		// These static instances are cleared by hand before the new scene is built.
		GameManager.instance = null;
		OSScreen.instance = null;
		PauseMenu.paused = false;
		Build(() =>
		{
			Add<Camera>("Main Camera").tag = "MainCamera";
			Add<Cursor>("Cursor");
			ScreenEffects effects = Add<ScreenEffects>("ScreenEffects");
			// The overlays are named flash, glitch and obscure and start hidden. A test sees an
			// effect through Find(name) != null, since Find does not return the hidden overlay.
			foreach (string o in new[] { "flash", "glitch", "obscure" }) Set(effects, o + "Overlay", Off(Obj(o, effects.gameObject)));
			Add<AudioController>("AudioController");
			switcher = Add<ScreenSwitcher>("Screens").gameObject;
			// Short flashbacks let the tests expect a return within 1.1 to 1.2 seconds.
			Set(switcher.GetComponent<ScreenSwitcher>(), "flashbackLength", 1f);
			more();
		});
		Frame();
	}

	/// <summary>
	/// A hidden child of the switcher.
	/// </summary>
	private static GameObject Screen(string name) => Off(Obj(name, switcher));

	private static string Current() => ScreenSwitcher.instance.GetCurrentScreen();

	private static void Show(string screen)
	{
		ScreenSwitcher.instance.SwitchToScreen(screen);
		Frame();
	}

	private static GameObject Find(string name) => GameObject.Find(name);

	private static void Press(string name) => Click(Find(name));

	private static void Say(string text)
	{
		// The text and the newline are typed separately; the newline submits the line.
		TypeText(text);
		TypeText("\n");
	}

	private static void Until(Func<bool> condition, float seconds) => Assert.True(RunUntil(condition, seconds));

	/// <summary>
	/// Searches the whole output, so a line printed earlier also matches.
	/// </summary>
	private static void Printed(string line, float seconds = 15f) => Until(() => output.text.Contains(line), seconds);

	private static bool Flag(string flag) => GameManager.progressFlags[flag];

	[Fact]
	public void SoulDesktopMonologueRevealsTheBinAndThePortalToolAims()
	{
		ChatBox chat = null;
		GameObject portal = null, bin = null;
		Scene(() =>
		{
			Add<GMPart9>("GameManager");
			SoulOSScreen2 screen = Obj("SoulOS", switcher).AddComponent<SoulOSScreen2>();
			GameObject desk = screen.gameObject;
			Obj("Desktop", desk, 3f, -1f);
			chat = Add<TextMesh>("Chat", desk).gameObject.AddComponent<ChatBox>();
			chat.field = Add<TextMesh>("Field", desk).gameObject.AddComponent<TextMeshField>();
			Button("Shortcut_Portal_Tool", desk, -3f);
			portal = Off(Obj("PortalTool", desk));
			Add<BoxCollider2D>("Portal", portal).gameObject.AddComponent<Animator>().gameObject.AddComponent<PuzzlePortal>();
			Add<PITextMesh>("ExceptionText", portal);
			bin = Off(Obj("Shortcut_Recycling_Bin", desk));
			Set(screen, "targetChatBox", chat);
			Set(screen, "otherUsername", SOUL);
			Set(screen, "portalToolPortal", portal);
			Set(screen, "recyclingBinIcon", bin);
			Set(screen, "recyclingBinWindow", Off(Obj("Window_Recycling_Bin", desk)));
			Set(screen, "chatWindow", Obj("Window_Chat", desk));
		});
		Say("hello?");
		// The first message is answered with "331." within 5 seconds.
		Until(() => chat.messages.Contains(SOUL + "331."), 5f);
		Say("where am I");
		// Within 60 seconds the recycling bin icon appears and recyclingBinEnabled is set.
		Until(() => bin.activeSelf, 60f);
		Assert.True(Flag("recyclingBinEnabled"));
		Until(() => chat.messages.Contains(SOUL + "Find me a place where I can place a portal to the final CORE FILE."), 30f);
		// The portal instruction is sent only after the player asks how to get there.
		Assert.DoesNotContain(SOUL + "Choose one of the old games and enter it. I will place a portal wherever I can.", chat.messages);
		Say("how do I get there");
		Until(() => chat.messages.Contains(SOUL + "Choose one of the old games and enter it. I will place a portal wherever I can."), 1f);

		// Pick the tool, wait 0.6 seconds, then click the Desktop. The portal moves to the
		// Desktop's position (3, -1), opens, shows the exception text and is hidden within a
		// second.
		Press("Shortcut_Portal_Tool");
		RunFor(0.6f);
		Press("Desktop");
		Assert.Equal(new Vector3(3f, -1f, 0f), portal.transform.position);
		Assert.Contains("open", portal.GetComponentInChildren<Animator>().triggers);
		Until(() => Find("ExceptionText").GetComponent<TextMesh>().text == "SECURITY__\nEXCEPTION_", 1f);
		Until(() => !portal.activeSelf, 1f);
		Assert.Empty(errors);
	}

	[Fact]
	public void RecyclingBinZoomsIntoAVersionAndOnlyFlashesForDoneOrCorruptedOnes()
	{
		Scene(() =>
		{
			Add<GMPart9>("GameManager");
			GameObject desk = Obj("SoulOS", switcher);
			RecyclingBinHandler bin = Add<RecyclingBinHandler>("Window_Recycling_Bin", desk);
			Button("Shortcut_PITextBased", bin.gameObject, -2f);
			Button("Shortcut_PI3D", bin.gameObject);
			Button("Corrupted_Entry", bin.gameObject, 2f);
			Set(bin, "ponyIslandWindow", Add<LerpScale>("Window_Pony_Island", desk).gameObject);
			Screen("PI3D");
			Screen("PITextBased");
		});
		// Marks the text-based version as done, so clicking it, like clicking the corrupted entry,
		// only flashes without the boot sound.
		GameManager.progressFlags["textBasedComplete"] = true;
		foreach (string entry in new[] { "Shortcut_PITextBased", "Corrupted_Entry" })
		{
			Press(entry);
			Assert.NotNull(Find("flash"));
			RunFor(0.2f);
		}
		Assert.False(Chapter1ScreensTests.Playing("bootup"));

		// The 3D entry plays bootup and grows the window. After 4.5 seconds its x scale exceeds
		// 3.9 while SoulOS is still current, and PI3D follows within a second.
		Press("Shortcut_PI3D");
		Assert.True(Chapter1ScreensTests.Playing("bootup"));
		RunFor(4.5f);
		Assert.True(Find("Window_Pony_Island").transform.localScale.x > 3.9f && Current() == "SoulOS");
		Until(() => Current() == "PI3D", 1f);
	}

	private static T Console<T>(GameObject screen) where T : ConsoleScreen
	{
		T console = screen.AddComponent<T>();
		// The static output is replaced each time, so Printed reads only the latest console.
		output = Add<TextMesh>("Output", screen);
		Set(console, "outputText", output);
		Set(console, "inputField", Add<TextMesh>("Field", screen).gameObject.AddComponent<TextMeshField>());
		Set(console, "fadeAnim", Add<Animation>("Fade", screen));
		return console;
	}

	/// <summary>Waits for the field to take input again, then types the command.</summary>
	private static void Command(string text)
	{
		// While input is blocked the Field object is hidden and not found. This waits up to 15
		// seconds for it to come back.
		Until(() => Find("Field") != null, 15f);
		Say(text);
	}

	/// <summary>Waits for the game's question to be the last line printed.</summary>
	private static void Asked() => Until(() => output.text.EndsWith("--> DO YOU <JUMP>, <SHOOT>, OR <DO NOTHING>?"), 25f);

	[Fact]
	public void TextAdventureNeedsItsMenuFixedThenTheRightAnswers()
	{
		Scene(() =>
		{
			Add<GMPart9>("GameManager");
			PITextBasedScreen console = Console<PITextBasedScreen>(Obj("PITextBased", switcher));
			// textField is the same Field that Console set as inputField.
			Set(console, "textField", Find("Field").GetComponent<TextMeshField>());
		});
		Printed("--> <CONTINUE>?");
		// A bare Enter continues.
		Command(string.Empty);
		Printed("--> <CREDITS> SAYS THE LAST.");
		Command("start game");
		// Before the start menu is repaired from options, starting the game prints an error.
		Printed("<ERROR>");
		Command("options");
		Printed("--> AND A <BACK> BUTTON TO LEAVE.");
		Command("fix start menu");
		Assert.True(Flag("textBasedMenuFixed"));
		Command("back");
		Printed("--> <START GAME> SAYS ONE.");

		Command("start");
		Asked();
		// A wrong answer at the first question runs into the gate and ends the run.
		Command("shoot");
		Printed("--> YOU RUN INTO THE GATE.");
		Command("start");
		// A run needs six answers: jump, jump, shoot, do nothing, jump, and a final jump. The
		// completion flag is set only after the last one.
		foreach (string answer in new[] { "jump", "jump", "shoot", "do nothing", "jump" })
		{
			Asked();
			Command(answer);
		}
		Asked();
		Assert.False(Flag("textBasedComplete"));
		Command("jump");
		Printed("--> AN EXPLOSION OF CONFETTI ANNOUNCES YOUR SUCCESS.", 12f);
		Assert.True(Flag("textBasedComplete"));
		Assert.Empty(errors);
	}

	/// <summary>The soul's dialogue object with its three sequences; the last shows the final portal.</summary>
	private static GameObject SoulDialogue()
	{
		SoulDialogueObject soul = Add<SoulDialogueObject>("SoulDialogue");
		GameObject portal = Off(Button("FinalPortal", soul.gameObject));
		portal.AddComponent<Animator>();
		Add<TextMesh>("Binary", portal).gameObject.AddComponent<BinaryColumn>();
		List<DialogueSequence> sequences = new List<DialogueSequence>();
		foreach (string id in new[] { "NoPortal1", "NoPortal2", "FoundPortal" })
		{
			// Each sequence has one entry that waits 0.5 seconds and types "HERE". Only
			// FoundPortal activates the hidden FinalPortal button.
			DialogueEntry entry = new DialogueEntry { waitTime = 0.5f, activateGameObject = id == "FoundPortal" ? portal : null, typedText = Add<TypedText>(id, soul.gameObject), dialogueText = "HERE" };
			sequences.Add(new DialogueSequence { sequenceID = id, sequence = new List<DialogueEntry> { entry } });
		}
		Set(soul.gameObject.AddComponent<DialogueSequencer>(), "sequences", sequences);
		// The Intro screen is where the portal attempts return, checked in the test that follows.
		Screen("Intro");
		return soul.gameObject;
	}

	[Fact]
	public void OldVersionsStartMenusRouteTheirButtonsAndTheirSuccessWakesTheSoul()
	{
		GameObject reference = null, cube = null, logo = null;
		Scene(() =>
		{
			Add<GMPart9>("GameManager");
			GameObject tickets = Obj("TicketManager");
			GameObject hand = Obj("Hand", tickets);
			// An animator named handanim under ticket_hand_left, inside the hand the TicketManager
			// holds.
			Add<Animator>("handanim", Obj("ticket_hand_left", hand));
			Set(tickets.AddComponent<TicketManager>(), "handAnim", hand);
			GameObject soul = SoulDialogue();
			GameObject pi3D = Screen("PI3D");
			PI3DStartScreen start3D = pi3D.AddComponent<PI3DStartScreen>();
			foreach (string b in new[] { "start_3D", "credits_3D", "secret_logo" }) Button(b, pi3D);
			Set(start3D, "ticketCube", cube = Off(Obj("TicketCube", pi3D)));
			Set(start3D, "undertaleReference", reference = Off(Obj("Reference", pi3D)));
			GameObject devil = Screen("PIDevilIsland");
			Set(devil.AddComponent<PIDevilIslandStartScreen>(), "bloodBackground", Obj("Blood", devil).transform);
			logo = Add<BoxCollider2D>("logo_pony", devil, 5f).gameObject;
			logo.AddComponent<SpriteRenderer>();
			logo.AddComponent<RedBlueEffect>();
			logo.AddComponent<MenuItem>();
			Add<ParticleSystem>("Sparks", logo);
			foreach (string b in new[] { "start", "credits" }) Button(b, devil);
			foreach (string s in new[] { "PI3DGame", "PIDevilIslandLoad", "PIDevilIslandCredits" }) Screen(s);
			Screen("PI3DSuccess").AddComponent<PI3DSuccessScreen>();
			Set(Screen("PIDevilIslandSuccess").AddComponent<PIDevilIslandSuccessScreen>(), "soulDialogue", soul.GetComponent<SoulDialogueObject>());
		});
		Show("PI3D");
		Press("credits_3D");
		// Credits shows the hidden reference object and plays blip1.
		Assert.True(reference.activeSelf && Chapter1ScreensTests.Playing("blip1"));
		Press("secret_logo");
		// Clicking the secret logo reveals the ticket cube, and the logo can no longer be found.
		Assert.True(cube.activeSelf && Find("secret_logo") == null);
		Press("start_3D");
		Assert.Equal("PI3DGame", Current());
		Show("PIDevilIsland");
		Press("credits");
		Assert.Equal("PIDevilIslandCredits", Current());
		Show("PIDevilIsland");
		Hover(logo);
		// Hovering the devil island logo finds ticket 18 within 45 seconds.
		Until(() => TicketManager.instance.IsTicketFound(18), 45f);
		Unhover();
		Press("start");
		Assert.Equal("PIDevilIslandLoad", Current());

		Show("PI3DSuccess");
		Assert.True(Flag("3DComplete"));
		// The 3D success sets 3DComplete, then within a second firstPortalAttempt, and returns to
		// Intro.
		Until(() => Flag("firstPortalAttempt") && Current() == "Intro", 1f);
		Show("PIDevilIslandSuccess");
		Assert.True(Flag("devilIslandComplete"));
		RunFor(1.4f);
		// The devil island success is slower: after 1.4 seconds the second attempt is not yet
		// flagged, but it is within the next second.
		Assert.False(Flag("secondPortalAttempt"));
		Until(() => Flag("secondPortalAttempt") && Current() == "Intro", 1f);
		// Neither NoPortal sequence activates the portal, so FinalPortal stays hidden and cannot
		// be found.
		Assert.Null(Find("FinalPortal"));
		Assert.Empty(errors);
	}

	[Fact]
	public void SoulFindsThePortalAfterBothAttemptsAndItLeadsToPartTen()
	{
		Scene(() =>
		{
			Add<GMPart9>("GameManager");
			SoulDialogue();
		});
		// With both attempts flagged, Activate plays the FoundPortal sequence, which shows the
		// portal.
		GameManager.progressFlags["firstPortalAttempt"] = GameManager.progressFlags["secondPortalAttempt"] = true;
		SoulDialogueObject.instance.Activate();
		Frame();
		GameObject portal = Find("FinalPortal");
		Assert.NotEmpty(Find("FoundPortal").GetComponent<TextMesh>().text);
		Click(portal);
		// The click stops the soul's line.
		Assert.Equal("", Find("FoundPortal").GetComponent<TextMesh>().text);
		Assert.Contains("corefile_clicked", portal.GetComponent<Animator>().triggers);
		Assert.False(portal.GetComponent<BoxCollider2D>().enabled);
		// The click plays bootup and shows the obscure overlay.
		Assert.True(Chapter1ScreensTests.Playing("bootup") && Find("obscure") != null);
		RunFor(2.5f);
		// The scene was built rather than loaded, so no level name is set yet. After 2.5 seconds
		// part 10 has still not loaded, but it loads within the next 0.3 seconds.
		Assert.Equal("", Application.loadedLevelName);
		Until(() => Application.loadedLevelName == "game_PART10", 0.3f);
	}

	/// <summary>A console screen, the flashback and the screen its 'back' leads to.</summary>
	private static T ConsoleScene<T>(string backScreen, Action more = null) where T : ConsoleScreen
	{
		T console = null;
		Scene(() =>
		{
			// The console object is named Console, which the tests switch back to. The flashback
			// and back screens are added beside it.
			console = Console<T>(Obj("Console", switcher));
			Screen("Flashback");
			Screen(backScreen);
			more?.Invoke();
		});
		return console;
	}

	private static void Answered(string question)
	{
		// An answer is stored as parts joined by '|', and each part must be printed within 2
		// seconds. The asked question is also added to the comma list in the BAPHOMET_QUESTIONS
		// preference.
		foreach (string line in GameStrings.baphometAnswers[question].Split('|')) Printed(line, 2f);
		Assert.Contains(question, PlayerPrefs.GetString("BAPHOMET_QUESTIONS").Split(','));
	}

	[Fact]
	public void FirstDemonConsoleTakesThePasswordShowsThePastAndAnswersOneQuestion()
	{
		// progressFlags is replaced with a dictionary holding only the keys this console reads and
		// sets.
		GameManager.progressFlags = new Dictionary<string, bool> { { "flashbackSeen", false }, { "questionAsked", false } };
		ConsoleScene<SatanFace>("Start");
		Printed(">>> ENTER 'BACK' TO LEAVE THIS PLACE.");
		Say("lucifer");
		Printed(">>> WRONG");
		// The password is accepted with a space inside it.
		Say("Baph omet");
		Printed(">>> BEHOLD...");
		RunFor(3f);
		// Three seconds after BEHOLD the white fade-in plays, Flashback follows within 1.2
		// seconds, and the console returns within 1.1 seconds with the fade-out.
		Assert.Equal("purewhite_fadein", Find("Fade").GetComponent<Animation>().playing);
		Until(() => Current() == "Flashback", 1.2f);
		Assert.True(Chapter1ScreensTests.Playing("bells") && Flag("flashbackSeen"));
		Until(() => Current() == "Console", 1.1f);
		Assert.Equal("purewhite_fadeout", Find("Fade").GetComponent<Animation>().playing);

		// Input that is not a question is refused, and questionAsked stays false.
		Say("hello");
		Printed(">>> YOU MAY ASK ONLY ONE");
		Assert.False(Flag("questionAsked"));
		Say("who are you");
		Answered("who");
		Assert.True(Flag("questionAsked"));
		Assert.Equal("who", GameData.savedStrings[GameData.SavedStringID.BaphometQuestion1ID]);
		// A second question is refused once the first has been answered.
		Say("why");
		Printed(">>> THAT IS ALL FOR NOW");
		Say("BACK");
		// BACK returns to Start and shows the flash overlay.
		Assert.True(Current() == "Start" && Find("flash") != null);
		Assert.Empty(errors);
	}

	[Fact]
	public void LaterDemonConsolesShowTheirVisionOnAskingAndKeepTheirOwnQuestion()
	{
		GameManager.progressFlags = new Dictionary<string, bool> { { "flashback2Seen", false }, { "question2Asked", false } };
		ConsoleScene<SatanFace2>("WorldMap");
		Printed(">>> OR I MAY SHOW YOU A VISION.");
		// Spaces are ignored in back as well.
		Say("b a c k");
		Assert.Equal("WorldMap", Current());
		Show("Console");
		Say("show me");
		Until(() => Current() == "Flashback", 5f);
		Until(() => Current() == "Console" && Flag("flashback2Seen"), 1.1f);
		Say("how do I escape");
		Answered("escape");
		Assert.True(Flag("question2Asked"));
		Assert.Equal("escape", GameData.savedStrings[GameData.SavedStringID.BaphometQuestion2ID]);

		// A second ConsoleScene resets the host and builds the third console, with a GMPart8 game
		// manager added.
		ConsoleScene<SatanFace3>("SecretPathReturn", () => Add<GMPart8>("GameManager"));
		Printed(">>> OR I MAY SHOW YOU ONE FINAL VISION.");
		// A joke is refused; "ok" is accepted and opens the vision.
		Say("riddle");
		Printed(">>> DO NOT JEST");
		Say("ok");
		Printed(">>> OPEN YOUR EYES...");
		Until(() => Current() == "Flashback", 5f);
		Until(() => Current() == "Console" && Flag("flashback3Seen"), 1.1f);
		Say("where am i");
		Answered("where");
		Assert.True(Flag("question3Asked"));
		Assert.Equal("where", GameData.savedStrings[GameData.SavedStringID.BaphometQuestion3ID]);
		Say("back");
		Assert.Equal("SecretPathReturn", Current());
		Assert.Empty(errors);
	}

	[Fact]
	public void SecretGateOpensTheWayToTheSecretScene()
	{
		GameManager.progressFlags = new Dictionary<string, bool> { { "flashbackSeen", false }, { "questionAsked", false } };
		SecretGateButton button = null;
		SpriteRenderer gate = null;
		// The sprites are compared by reference to tell the gate's state.
		Sprite open = Resources.Load<Sprite>("open"), closed = Resources.Load<Sprite>("closed");
		SatanFace face = ConsoleScene<SatanFace>("Start", () =>
		{
			gate = Add<SpriteRenderer>("Gate");
			button = Add<BoxCollider2D>("SecretGate", Find("Console"), 4f).gameObject.AddComponent<SecretGateButton>();
			button.gameObject.AddComponent<MenuItem>();
			button.gameObject.AddComponent<SpriteRenderer>();
			button.gameObject.AddComponent<PIVisibleElement>();
			Set(button, "gate", gate);
			Set(button, "gateOpenSprite", open);
			Set(button, "gateClosedSprite", closed);
		});
		// Set after the build, because the face is only returned once ConsoleScene ends.
		Set(button, "satanFace", face);
		Click(button.gameObject);
		Assert.True(gate.sprite == open && face.jerusalemOpened && Chapter1ScreensTests.Playing("blip1"));
		// After eight more clicks the gate is closed and the flag is off, so the answer "david" is
		// refused.
		for (int i = 0; i < 8; i++) Click(button.gameObject);
		Assert.True(gate.sprite == closed && !face.jerusalemOpened);
		Say("david");
		Printed(">>> YOU HAVE CHOSEN THE WRONG GATE");
		// One more click opens the gate; the same answer then loads the secret level within 4.2
		// seconds.
		Click(button.gameObject);
		Say("david");
		Printed(">>> *YOUR* FUTURE...");
		Until(() => Application.loadedLevelName == "ASDIJOIAS001AKJS0L", 4.2f);
	}

	[Fact]
	public void SecretScenePlaysTheDialogueItsPrefPicksOnce()
	{
		GameObject[] shown = new GameObject[2];
		GameObject six = null, face = null;
		foreach (int key in new[] { 2, 666 })
		{
			Reset();
			// The preference is set before the build so that SecretScene reads it when it starts.
			PlayerPrefs.SetInt("DO NOT SET TO 1!!!", key);
			Build(() =>
			{
				SecretScene scene = Add<SecretScene>("SecretScene");
				List<DialogueSequence> sequences = new List<DialogueSequence>();
				for (int i = 0; i < 2; i++)
				{
					shown[i] = Off(Obj("Line" + i, scene.gameObject));
					DialogueEntry entry = new DialogueEntry { waitTime = 0.5f, activateGameObject = shown[i] };
					sequences.Add(new DialogueSequence { sequenceID = "S" + i, sequence = new List<DialogueEntry> { entry } });
				}
				Set(scene.gameObject.AddComponent<DialogueSequencer>(), "sequences", sequences);
				Set(scene, "sixSixSix", six = Off(Obj("666", scene.gameObject)));
				Set(scene, "satanFace", face = Obj("SatanFace", scene.gameObject));
			});
			Frames(2);
			// After two frames the preference has been reset to 0.
			Assert.Equal(0, PlayerPrefs.GetInt("DO NOT SET TO 1!!!"));
			// 666 shows the sixSixSix object and hides the face. 2 instead plays the second
			// sequence, which shows Line1; Line0 is never shown.
			Assert.Equal(key == 666, six.activeSelf && !face.activeSelf);
			Assert.True(!shown[0].activeSelf && shown[1].activeSelf == (key == 2));
			RunFor(1f);
			// With 2 the main menu loads within a second; with 666 it does not.
			Assert.Equal(key == 2, Application.loadedLevelName == "main_menu");
		}
	}

	[Fact]
	public void ArcadeAnimationLoadsTheNextSceneBehindItAndActivatesItAtTheEnd()
	{
		Reset();
		RegisterScene("game_PART8", () => Obj("Part8"));
		// A time scale below 1 shows whether ArcadeAnimation restores it to 1.
		Time.timeScale = 0.5f;
		Build(() => Obj("Arcade").AddComponent<ArcadeAnimation>());
		Frames(5);
		// After five frames time runs normally, while part 8 is loading behind and not yet active.
		Assert.True(Time.timeScale == 1f && Find("Part8") == null);
		// The animation's end event activates the loaded scene after one frame.
		Find("Arcade").SendMessage("OnAnimComplete");
		Frame();
		Assert.True(Application.loadedLevelName == "game_PART8" && Find("Part8") != null);
	}
}
