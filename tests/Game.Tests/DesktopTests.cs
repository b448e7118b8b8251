/*
 * Drives the chapter desktops through EngineHost. Scene clears static game state and builds a
 * shared base of camera, cursor, effects, audio, tickets, colours and task bar, then adds each
 * test's own objects in the same Build callback. Chapter4 adds the part-four manager and a
 * ScreenSwitcher whose screens Screen creates inactive, and Show sets both conversation flags
 * before switching. Tests click, drag and type with the EngineHost input helpers, then wait
 * through RunUntil on chat lines, screens, flags or found tickets. The static chat boxes, search
 * tool, portals and chat log are set by the scene builders and read by the tests after them.
 */
using System;
using System.Collections.Generic;
using DesignTools;
using MenuGeneric;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

public class DesktopTests
{
	/// <summary>
	/// Prefixes on lines from the two other users. Until and Soul match whole messages as prefix
	/// plus text.
	/// </summary>
	private const string SOUL = "<h0peles$0uL> ", SATAN = "<1U©iF#r> ";
	/// <summary>
	/// Set by Chapter4. Screen parents new screens under it, so Screen only works inside a Chapter4
	/// build.
	/// </summary>
	private static GameObject switcher;
	private static ChatBox soul, satan, guide;
	private static SearchToolPuzzle search;
	private static GameObject broken, working, chatLog;

	/// <summary>
	/// Makes a named object at a local position under parent, or at the scene root when parent is
	/// null.
	/// </summary>
	internal static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent != null ? parent.transform : null);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	internal static T Add<T>(string name, GameObject parent = null, float x = 0f, float y = 0f) where T : Component => Obj(name, parent, x, y).AddComponent<T>();

	internal static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Adds a collider and a GenericButton on a new child, then returns the first child of that
	/// name under parent; parent must not be null.
	/// </summary>
	private static GameObject Button(string name, GameObject parent, float x = 0f, float y = 0f)
	{
		Add<BoxCollider2D>(name, parent, x, y).gameObject.AddComponent<GenericButton>();
		return parent.transform.Find(name).gameObject;
	}

	/// <summary>A desktop window holding a chat box and its field.</summary>
	private static ChatBox Chat(string window, GameObject parent, float x = 0f)
	{
		// The window holds two TextMesh children: Chat, which carries the ChatBox, and Field, the
		// text field typed into. Win finds the window again through the chat's parent.
		GameObject w = Add<OSWindow>(window, parent, x).gameObject;
		ChatBox chat = Add<TextMesh>("Chat", w).gameObject.AddComponent<ChatBox>();
		chat.field = Add<TextMesh>("Field", w).gameObject.AddComponent<TextMeshField>();
		return chat;
	}

	private static OSWindow Win(Component c) => c.transform.parent.GetComponent<OSWindow>();

	private static GameObject Shortcuts(GameObject parent, params OSWindow[] windows)
	{
		// Each given window goes into the shortcuts' windows list; buttons are added under the
		// returned object.
		OSShortcuts s = Add<OSShortcuts>("Shortcuts", parent);
		s.windows.AddRange(windows);
		return s.gameObject;
	}

	/// <summary>Camera, cursor, effects, audio, tickets, colours and task bar, then the test's own.</summary>
	private static void Scene(Action more)
	{
		// Clears static state an earlier test may have changed (game manager, OS screen, pause,
		// eye, found tickets and typed input) so each test starts from the same values.
		Reset();
		GameManager.instance = null;
		OSScreen.instance = null;
		PauseMenu.paused = false;
		EvilEyeButton.attached = false;
		TicketManager.foundTickets.Clear();
		GameData.PlayerInput.Clear();
		Build(() =>
		{
			Add<Camera>("Main Camera").tag = "MainCamera";
			Add<Cursor>("Cursor");
			ScreenEffects effects = Add<ScreenEffects>("ScreenEffects");
			// The flash and glitch overlays are inactive children assigned by field name, e.g.
			// flashOverlay.
			foreach (string o in new[] { "flash", "glitch" }) Set(effects, o + "Overlay", Off(Obj(o, effects.gameObject)));
			Add<AudioController>("AudioController");
			TicketManager tickets = Add<TicketManager>("TicketManager");
			// handAnim gets the Hand object. The Animator sits on handanim two levels down, so
			// parent.parent climbs back to Hand.
			Set(tickets, "handAnim", Add<Animator>("handanim", Obj("ticket_hand_left", Obj("Hand", tickets.gameObject))).transform.parent.parent.gameObject);
			Add<MaterialHandler>("MaterialHandler");
			Set(Add<OSBottomBar>("BottomBar"), "tabsText", Add<TextMesh>("Tabs"));
			// The test's own objects come after the base, in the same callback.
			more();
		});
		// One frame runs once everything exists.
		Frame();
	}

	private static void Chapter4(Action more)
	{
		Scene(() =>
		{
			Add<GMPart4>("GMPart4");
			switcher = Add<ScreenSwitcher>("Screens").gameObject;
			Obj("Black", switcher);
			more();
		});
	}

	private static GameObject Screen(string name) => Off(Obj(name, switcher));

	private static void Show(string screen, bool first = false, bool second = false)
	{
		// Both flags are written on every call, so the screen sees exactly the values given, false
		// unless passed.
		GameManager.progressFlags[GMPart4.FLAG_FIRST_CONVERSATION_COMPLETE] = first;
		GameManager.progressFlags[GMPart4.FLAG_SECOND_CONVERSATION_COMPLETE] = second;
		ScreenSwitcher.instance.SwitchToScreen(screen);
		Frame();
	}

	private static string Current() => ScreenSwitcher.instance.GetCurrentScreen();

	private static GameObject Find(string name) => GameObject.Find(name);

	private static void Press(string name) => Click(Find(name));

	private static void Say(string text)
	{
		TypeText(text);
		TypeText("\n");
	}

	/// <summary>
	/// Fails with the awaited line as the message if the chat never holds exactly that line within
	/// the time, 30 s by default.
	/// </summary>
	private static void Until(ChatBox chat, string line, float seconds = 30f) => Assert.True(RunUntil(() => chat.messages.Contains(line), seconds), line);

	/// <summary>
	/// Soul lines are matched with the SOUL prefix.
	/// </summary>
	private static void Soul(string line, float seconds = 30f) => Until(soul, SOUL + line, seconds);

	private static void Until(Func<bool> condition, float seconds) => Assert.True(RunUntil(condition, seconds));

	private static bool Found(int id) => TicketManager.instance.IsTicketFound(id);

	/// <summary>
	/// Builds the first OS screen with three chats, opens the soul chat through its shortcut and
	/// waits for the first question. The shortcut lists only the soul and walkthrough windows.
	/// </summary>
	private static void FirstDesktop()
	{
		Scene(() =>
		{
			OSScreen screen = Add<OSScreen>("OS");
			GameObject os = screen.gameObject;
			soul = Chat("Window_Chat_Soul", os);
			satan = Chat("Window_Chat_Satan", os);
			guide = Chat("Window_Walkthrough", os);
			Button("Shortcut_Chat_Soul", Shortcuts(os, Win(soul), Win(guide)), -3f);
			screen.soulChat = Win(soul);
			screen.satanChat = Win(satan);
			screen.ponyIcon = Add<BoxCollider2D>("PonyIcon", os, 1f);
			screen.gameWindow = Off(Obj("GameWindow", os));
			Obj("ScreenCamera");
			Obj("BackCamera");
			// The chat log starts inactive; the first test enables it at the end and reads its
			// text.
			chatLog = Off(Add<TextMesh>("ChatLog").gameObject.AddComponent<RedBlueEffect>().gameObject.AddComponent<DisplayChatLog>().gameObject);
		});
		Press("Shortcut_Chat_Soul");
		Say("hey there");
		Soul("Who are you?");
	}

	[Fact]
	public void FirstDesktopChatNamesThePlayerAndEndsInChapterTwo()
	{
		FirstDesktop();
		// The typed line is posted and kept, the field emptied; a blank line is dropped.
		Say("  ");
		Assert.Equal(new[] { "hey there" }, GameData.PlayerInput);
		// The echoed line is fourth from the end, with three soul replies after it.
		Assert.Equal(">> hey there", soul.messages[soul.messages.Count - 4]);
		Assert.Equal("", soul.field.GetText());
		Assert.Equal(new[] { GameStrings.GetString(GameStrings.GStrings.Part1Walkthrough) }, guide.messages);
		// Opening the chat hid the walkthrough window and turned off the shortcut's collider.
		Assert.False(Win(guide).gameObject.activeSelf || Find("Shortcut_Chat_Soul").GetComponent<BoxCollider2D>().enabled);

		// Only the prompt marker: an empty name, asked again.
		Say(">>");
		Soul("Huh?");
		// The spaced, lower-case entry comes back as one capitalised name.
		Say("da vid");
		Soul("Will you help me?");
		Assert.Equal("David", GameData.playerName);
		Assert.Contains(SOUL + "Hello David", soul.messages);
		Assert.Contains(SOUL + "Your name is key.", soul.messages);

		Say("yes");
		// Agreeing adds the demon chat as a second tab in the bottom bar.
		Assert.Equal("Chat_Soul  Chat_Satan", Find("Tabs").GetComponent<TextMesh>().text);
		Say("who is this");
		Soul("Who is messaging you?");
		Click(soul.field.gameObject);
		Say("the devil");
		Soul("Do you understand me?");
		Assert.Contains(SOUL + "Of course it is him. Do not speak to him.", soul.messages);
		// The box shows its last eight lines, wrapped at forty letters.
		string[] shown = soul.GetComponent<TextMesh>().text.Split('\n');
		Assert.Equal(8, shown.Length);
		Assert.Equal("FILES that this entire operating system", shown[2]);
		Say("yes");
		Until(satan, SATAN + "WHO ARE YOU TALKING TO?!");
		Click(satan.field.gameObject);
		Say("nobody");
		Until(satan, SATAN + "Say 'yes master'");
		// Asserts with ==, because Unity's == also counts a destroyed component as null.
		Assert.True(Win(soul) == null);
		// The demon chat prefills its wanted reply; one more Return sends it and leads to part
		// two.
		Assert.Equal("yes master ", satan.field.GetText());
		chatLog.SetActive(true);
		// The log joins typed lines with " | ", four to a row. It keeps the lone ">>" and the
		// spaced name as typed, and leaves out the blank line.
		Assert.Equal("hey there | >> | da vid | yes | \nwho is this | the devil | yes | nobody | \n", chatLog.GetComponent<TextMesh>().text);
		TypeText("\n");
		Until(() => Application.loadedLevelName == "game_PART2", 15f);
		Assert.Empty(errors);
	}

	[Fact]
	public void NameOverTwelveLettersGetsItsOwnRemark()
	{
		FirstDesktop();
		Say("mephistopheles");
		// A name over twelve letters gets its own remark and is still greeted capitalised.
		Soul("Wow, that is a mouthful", 5f);
		Assert.Contains(SOUL + "Hello Mephistopheles", soul.messages);
	}

	private static GameObject Profile(string name) => Find("UserProfile_" + name).transform.Find("Button").gameObject;

	/// <summary>The login screen: five profiles, and the password panel with both fields.</summary>
	private static void Login()
	{
		// The five profile objects sit 2 units apart, from x = -4 to 4, each with a Button child
		// that Profile finds.
		UserProfiles profiles = Screen("Login").AddComponent<UserProfiles>();
		List<GameObject> list = new List<GameObject>();
		foreach (string p in new[] { "Guest", "Soul", "Satan", "Corrupted", "CorruptedDisabled" })
		{
			list.Add(Obj("UserProfile_" + p, profiles.gameObject, list.Count * 2f - 4f));
			Button("Button", list[list.Count - 1]);
		}
		GameObject panel = Off(Obj("PasswordPanel", profiles.gameObject, 0f, -2f));
		TextMesh text = Add<TextMesh>("CorruptedPassword", panel);
		// The corrupted field starts inactive with a kinematic body; the eleventh-letter test
		// checks that it turns non-kinematic.
		Off(text.gameObject).AddComponent<Rigidbody2D>().isKinematic = true;
		text.gameObject.AddComponent<BoxCollider2D>();
		TextMeshField field = text.gameObject.AddComponent<TextMeshField>();
		Set(field, "textMesh", text);
		// The TextMeshField and the CorruptedField both point at the same text.
		Set(text.gameObject.AddComponent<CorruptedField>(), "targetTextMesh", text);
		Button("SubmitButton", panel, 2f);
		Set(profiles, "profileObjects", list);
		Set(profiles, "passwordPanel", panel);
		Set(profiles, "passwordField", Add<TextMesh>("Password", panel).gameObject.AddComponent<TextMeshField>());
		Set(profiles, "corruptedPasswordField", field);
		// corruptedProfile and corruptedDisabledProfile are the fourth and fifth entries.
		Set(profiles, "corruptedProfile", list[3]);
		Set(profiles, "corruptedDisabledProfile", list[4]);
		// Each profile's target screen exists, inactive, so the login can switch to it by name.
		foreach (string s in new[] { "GuestProfile", "SoulProfile", "SatanProfile", "CorruptedProfile" }) Screen(s);
	}

	private static void Scroller(GameObject go, GameObject receiver)
	{
		// A one-line box that scrolls on enable, with receiver set to the given object. The boot
		// test expects it to lead to Login within two seconds.
		AutoScrollChatBox box = go.AddComponent<AutoScrollChatBox>();
		go.AddComponent<TextMesh>();
		Set(box, "lines", new List<string> { "BOOT" });
		Set(box, "receiver", receiver);
		Set(box, "scrollOnEnable", true);
	}

	[Fact]
	public void BootReachesLoginWhereEachProfileTakesItsPassword()
	{
		Chapter4(() =>
		{
			Button("option_proceed", Screen("CoreFileMissing"));
			Scroller(Screen("OSBootup"), Find("GMPart4"));
			Login();
		});
		Show("CoreFileMissing");
		Press("option_proceed");
		Assert.Equal("OSBootup", Current());
		Until(() => Current() == "Login", 2f);
		Frame();
		Assert.True(Chapter1ScreensTests.Playing("hum") && Chapter1ScreensTests.Playing("login_jingle"));

		// The guest profile needs no password: Return alone switches to GuestProfile.
		Click(Profile("Guest"));
		PressKey(KeyCode.Return);
		Assert.Equal("GuestProfile", Current());

		ScreenSwitcher.instance.SwitchToScreen("Login");
		Click(Profile("Soul"));
		// A wrong password keeps Login and plays blip2; the right one then goes through.
		TypeText("nope");
		Press("SubmitButton");
		Assert.True(Chapter1ScreensTests.Playing("blip2") && Current() == "Login");
		TypeText(GameStrings.soulProfilePassword);
		PressKey(KeyCode.Return);
		Assert.Equal("SoulProfile", Current());

		ScreenSwitcher.instance.SwitchToScreen("Login");
		Click(Profile("Satan"));
		// The demon password is accepted in upper case, so the match ignores case.
		TypeText(GameStrings.satanProfilePassword.ToUpper());
		PressKey(KeyCode.Return);
		Assert.Equal("SatanProfile", Current());
		Assert.Empty(errors);
	}

	[Fact]
	public void CorruptedFieldTiltsAndBreaksOffOnTheEleventhLetter()
	{
		Chapter4(Login);
		Show("Login", true, true);
		// With both conversations done the disabled corrupted profile is gone, leaving the active
		// one to click.
		Assert.Null(Find("UserProfile_CorruptedDisabled"));
		Click(Profile("Corrupted"));
		GameObject field = Find("CorruptedPassword");
		TypeText("a");
		// The first letter tilts the field by one degree about z and plays negate1.
		Assert.True(field.transform.localRotation == Quaternion.Euler(0f, 0f, 1f) && Chapter1ScreensTests.Playing("negate1"));
		// Nine more letters make ten.
		for (int i = 0; i < 9; i++) TypeText("a");
		// A wrong text clears the field; the shorter text is no step.
		PressKey(KeyCode.Return);
		Assert.True(Current() == "Login" && field.GetComponent<Rigidbody2D>().isKinematic);

		// The eleventh letter frees the body and disables the field; Return then opens the
		// corrupted profile.
		TypeText("b");
		Assert.False(field.GetComponent<Rigidbody2D>().isKinematic || field.GetComponent<TextMeshField>().enabled);
		PressKey(KeyCode.Return);
		Assert.Equal("CorruptedProfile", Current());
	}

	[Fact]
	public void GuestChatPlaysBothConversationsAndRevealsTheSoulPassword()
	{
		Chapter4(() =>
		{
			Screen("Login");
			GuestOSScreen screen = Screen("GuestProfile").AddComponent<GuestOSScreen>();
			guide = Chat("Window_Walkthrough", screen.gameObject);
			soul = Chat("Window_Chat", screen.gameObject);
			Button("Shortcut_Chat", Shortcuts(screen.gameObject, Win(guide), Add<OSWindow>("Window_Notes"), Win(soul)));
			// The chat window starts off, so the shortcut has something to open.
			Off(Win(soul).gameObject);
			Button("LogOutButton", screen.gameObject, 4f);
			Set(screen, "targetChatBox", soul);
			Set(screen, "walkthroughWin", Win(guide).gameObject);
		});
		Show("GuestProfile");
		Assert.Equal(new[] { GameStrings.GetString(GameStrings.GStrings.Part2Walkthrough) }, guide.messages);
		Press("Shortcut_Chat");
		Say("hello");
		// Logging out during the first conversation only glitches and stays on GuestProfile, and
		// the chat ends up holding a single line.
		Press("LogOutButton");
		Assert.True(Find("glitch") != null && Current() == "GuestProfile");
		Soul("Still there?");
		Assert.Single(soul.messages);

		Say("yes");
		// Saying yes leads to the password line and, a frame later, to the first conversation
		// flag.
		Until(soul, SOUL + "The password is '" + GameStrings.soulProfilePassword + "'");
		Frame();
		Assert.True(GameManager.progressFlags["firstConversationComplete"]);
		Say("where now?");
		Soul("Meet me over there.", 1f);
		// With the conversation done, logging out returns to Login.
		Press("LogOutButton");
		Assert.Equal("Login", Current());
	}

	private static GameObject Portal(string name, GameObject parent)
	{
		// Each portal is an inactive "Portal" child with collider, Animator and PuzzlePortal under
		// its own named parent. The tests move and search beside that parent.
		GameObject portal = Off(Add<BoxCollider2D>("Portal", Obj(name, parent)).gameObject);
		portal.AddComponent<Animator>();
		portal.AddComponent<PuzzlePortal>();
		return portal;
	}

	private static void SoulDesktop()
	{
		Chapter4(() =>
		{
			Screen("Login");
			SoulOSScreen screen = Screen("SoulProfile").AddComponent<SoulOSScreen>();
			GameObject desk = screen.gameObject;
			Obj("Desktop", desk, 3f, -1f);
			soul = Chat("Window_Chat", desk, -4f);
			search = Add<SearchToolPuzzle>("Window_Search_Progs", desk);
			GameObject tool = Off(search.gameObject);
			// The entry prefab is registered with no path and serves only as the template for the
			// list's 15 rows.
			GameObject entry = CreatePrefab(null, "Entry");
			entry.AddComponent<PITextMesh>();
			GameObjectList list = Add<GameObjectList>("Results", tool);
			Set(list, "entryPrefab", entry);
			Set(list, "numEntries", 15);
			Set(search, "searchResults", list);
			foreach (string s in new[] { "speed", "accuracy" })
			{
				BaseSlider slider = Add<BaseSlider>(s, tool);
				// Each slider runs from x -1 to 1 at a y set by its name's length, so speed is at
				// -5 and accuracy at -8.
				Set(slider, "lowPosition", new Vector2(-1f, -s.Length));
				Set(slider, "highPosition", new Vector2(1f, -s.Length));
				Set(search, s + "Slider", slider);
			}
			foreach (string s in new[] { "securityToggle", "leastToGreatest" })
			{
				// The option boxes sit at x equal to their name's length, 14 and 15.
				MenuItem option = Add<MenuItem>(s, tool, s.Length, 3f);
				option.optionBox = true;
				Set(search, s + "Option", option);
			}
			// The search window is also the tool's OSWindow for the shortcuts.
			GameObject shortcuts = Shortcuts(desk, tool.AddComponent<OSWindow>());
			Button("Shortcut_Search_Progs", shortcuts, -2f, 4f);
			Button("Shortcut_Portal_Tool", shortcuts, 2f, 4f);
			broken = Portal("PortalBroken", desk);
			Add<PITextMesh>("ExceptionText", broken.transform.parent.gameObject);
			working = Portal("PortalWorking", desk);
			working.AddComponent<GenericButton>();
			Add<BinaryColumn>("Binary", working);
			Set(screen, "targetChatBox", soul);
			Set(screen, "searchTool", search);
			Set(screen, "portalToolPortalBroken", broken);
			Set(screen, "portalToolPortalWorking", working);
		});
	}

	private static void UsePortalTool()
	{
		Press("Shortcut_Portal_Tool");
		// Opens the portal tool, waits 0.6 s, then aims it by clicking the Desktop object at (3,
		// -1).
		RunFor(0.6f);
		Press("Desktop");
	}

	[Fact]
	public void SoulDesktopLeadsThroughTheSearchToolToTheCorruptedProfile()
	{
		SoulDesktop();
		Show("SoulProfile", true);
		Until(soul, ">> Open up the 'Search_Progs' tool.");
		Press("Shortcut_Search_Progs");
		List<PITextMesh> rows = search.GetComponentInChildren<GameObjectList>().GetEntryComponents<PITextMesh>();
		// Before any setting changes, every row is 18 binary digits.
		Assert.All(rows, r => Assert.Matches("^[01]{18}$", r.Text));
		Until(soul, ">> It would need to be incredibly poorly programmed...");

		// Accuracy dragged to its high end (1, -8) plus the security toggle puts C.exe at 99% on
		// top. The puzzle is solved only once the order is set least to greatest.
		Drag(Find("accuracy"), new Vector3(1f, -8f, 0f));
		Press("securityToggle");
		Until(() => rows[0].Text == "C.exe - 99%", 5f);
		Assert.False(search.solved);
		Press("leastToGreatest");
		Assert.True(search.solved && GameManager.progressFlags["secondConversationComplete"]);
		Until(() => rows[0].Text == "PonyIsland.exe - 1%", 5f);
		Assert.Equal(MaterialHandler.instance.continueBlock, rows[0].PColor);
		Until(soul, ">> The CORRUPTED profile next to mine may be worth investigating.");

		UsePortalTool();
		// The portal tool moved the broken portal's parent to the Desktop's position.
		Assert.Equal(new Vector3(3f, -1f, 0f), broken.transform.parent.position);
		Until(() => Find("ExceptionText").GetComponent<TextMesh>().text == "SECURITY__\nEXCEPTION_", 1f);
		Until(soul, ">> If only it were so easy.", 3f);
		Assert.False(broken.activeSelf);
		Assert.Empty(errors);
	}

	[Fact]
	public void PortalToolOnAFreshVisitOpensTheWayToChapterSix()
	{
		SoulDesktop();
		Show("SoulProfile");
		UsePortalTool();
		Assert.Contains("open", working.GetComponent<Animator>().triggers);
		Click(working);
		Assert.Contains("corefile_clicked", working.GetComponent<Animator>().triggers);
		Until(() => Application.loadedLevelName == "game_PART6", 4f);
		// On this visit no guidance lines starting with ">> " are posted.
		Assert.DoesNotContain(soul.messages, m => m.StartsWith(">> "));
	}

	[Fact]
	public void DemonDesktopAnswersFewMessagesAndItsShortcutStartsChapterFive()
	{
		Chapter4(() =>
		{
			SatanOSScreen screen = Screen("SatanProfile").AddComponent<SatanOSScreen>();
			satan = Chat("Window_Chat", screen.gameObject);
			Set(screen, "targetChatBox", satan);
			Set(screen, "otherUsername", SATAN);
			GameObject game = Off(Add<LerpScale>("Window_Pony_Island", screen.gameObject).gameObject);
			Button("Shortcut_Pony_Island", Shortcuts(screen.gameObject, game.AddComponent<OSWindow>()), 3f);
		});
		Show("SatanProfile");
		List<int> answered = new List<int>();
		// Fifteen messages, 1.1 s apart. One counts as answered when more than its own echo was
		// added; only the 2nd, 5th, 8th and 15th get replies.
		for (int i = 1; i <= 15; i++)
		{
			int before = satan.messages.Count;
			Say("hello " + i);
			RunFor(1.1f);
			if (satan.messages.Count > before + 1) answered.Add(i);
		}
		Assert.Equal(new[] { 2, 5, 8, 15 }, answered);

		Press("Shortcut_Pony_Island");
		RunFor(1f);
		// One second after the shortcut, the game window has grown past scale 3.
		Assert.True(Find("Window_Pony_Island").transform.localScale.x > 3f);
		Until(() => Application.loadedLevelName == "game_PART5", 5f);
	}

	[Fact]
	public void CorruptedSpritesAndTheEyeInTheTriangleFindTheirTickets()
	{
		AnimatingEffectSprite[] sprites = new AnimatingEffectSprite[2];
		GameObject triangle = null, eye = null, text = null;
		Scene(() =>
		{
			CorruptedOSScreen screen = Add<CorruptedOSScreen>("CorruptedProfile");
			for (int i = 0; i < 2; i++)
			{
				Button("Shortcut_Sprite" + (i + 1), screen.gameObject, i * 2f, 3f);
				sprites[i] = Add<AnimatingEffectSprite>("glitched" + i, screen.gameObject);
				Set(sprites[i], "frames", new Sprite[2]);
				Set(screen, "glitchedSprite" + (i + 1), sprites[i].gameObject);
			}
			triangle = Add<BoxCollider2D>("Window_Triangle", screen.gameObject, -3f).gameObject;
			triangle.AddComponent<Draggable>();
			text = Off(Obj("illuminati", triangle));
			Set(triangle.AddComponent<TriangleWindow>(), "illuminatiText", text);
			eye = Button("EvilEye", Obj("Wallpaper", screen.gameObject), -3f, -3f);
			eye.AddComponent<EvilEyeButton>();
		});
		Press("Shortcut_Sprite1");
		// The first shortcut moves the second sprite to frame 1. The next Sprite2 press finds no
		// ticket, another returns the sprite to frame 0, and the third finds ticket 15.
		Until(() => sprites[1].frameIndex == 1, 1f);
		Press("Shortcut_Sprite2");
		Assert.False(Found(15));
		Press("Shortcut_Sprite2");
		Until(() => sprites[1].frameIndex == 0, 1f);
		Press("Shortcut_Sprite2");
		Assert.True(Found(15));

		// The window only snaps once the eye has been taken.
		Drag(triangle, new Vector3(3.3f, 2.6f, 0f));
		Assert.False(Found(12));
		// Clicking the eye snaps the dropped window from (3.3, 2.6) to (3.25, 2.7), shows its text
		// and finds ticket 12. It also moves the eye beside the window and turns its collider off.
		Click(eye);
		Assert.Equal(new Vector3(3.25f, 2.7f, 0f), triangle.transform.position);
		Assert.True(text.activeSelf && Found(12));
		Assert.False(eye.transform.parent != triangle.transform.parent || eye.GetComponent<BoxCollider2D>().enabled);
	}

	private static GameObject BuerScene()
	{
		BuerEncounter buer = null;
		Scene(() =>
		{
			buer = Add<BuerEncounter>("Buer");
			// A single dialogue entry with a half-second wait.
			DialogueSequence sequence = new DialogueSequence { sequence = new List<DialogueEntry> { new DialogueEntry { waitTime = 0.5f } } };
			Set(buer.gameObject.AddComponent<DialogueSequencer>(), "sequences", new List<DialogueSequence> { sequence });
			GameObject window = Obj("Window_Buer", buer.gameObject);
			// The Buer window gets a scroller whose receiver is the Buer object.
			Scroller(window, buer.gameObject);
			Set(buer, "daemonShortcut", Button("Shortcut_Daemon", buer.gameObject));
			Set(buer, "buerAnim", Off(Obj("BuerAnim", buer.gameObject)));
			Set(buer, "buerWindow", Off(window));
		});
		return buer.gameObject;
	}

	[Fact]
	public void BuerEncounterRunsOnceAndIsRemembered()
	{
		// The saved string is emptied so the encounter runs; afterwards a rebuilt scene has the
		// Buer object inactive.
		GameData.savedStrings[GameData.SavedStringID.BuerEncountered] = string.Empty;
		BuerScene();
		AudioSource music = AudioController.Instance.GetComponent<AudioSource>();
		Press("Shortcut_Daemon");
		Assert.True(Find("Window_Buer") != null && Chapter1ScreensTests.Playing("bootup"));
		Until(() => Find("BuerAnim") != null, 1f);
		// During the encounter the music drops to 0.3 and the shortcut is gone. Once ticket 21 is
		// found the volume is back at 1 and the animation is removed.
		Assert.True(music.volume == 0.3f && Find("Shortcut_Daemon") == null);
		Until(() => Found(21), 2f);
		Assert.True(music.volume == 1f && Find("BuerAnim") == null);

		Assert.False(BuerScene().activeSelf);
	}

	[Fact]
	public void HopelessSoulPointsTheWayOnlyBeforeTheFirstChat()
	{
		Animator anim = null;
		foreach (bool chatted in new[] { false, true })
		{
			// progressFlags is replaced with just the first-conversation flag, false on the first
			// pass and true on the second.
			GameManager.progressFlags = new Dictionary<string, bool> { { GMPart4.FLAG_FIRST_CONVERSATION_COMPLETE, chatted } };
			Scene(() => anim = Add<SecretHopelessSoul>("HopelessSoul").gameObject.AddComponent<Animator>());
			RunFor(2.8f);
			// Before the first chat the soul triggers pointleft three times in 2.8 s and is still
			// present. After it, the soul never points and is already gone. Either way it is gone
			// a second later.
			Assert.Equal(chatted ? 0 : 3, anim.triggers.FindAll(t => t == "pointleft").Count);
			Assert.Equal(!chatted, Find("HopelessSoul") != null);
			RunFor(1f);
			Assert.Null(Find("HopelessSoul"));
		}
	}
}
