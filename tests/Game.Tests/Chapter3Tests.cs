/*
 * Builds chapter 3's screens by hand after loading game_Part3. It checks the core-file cage, the
 * delete icon's awakening and delete sequence, the guardian's typed taunts, and the rival daemon
 * cursor of puzzles 1 and 2. Scene resets the host and the static pause and grabbing switches,
 * loads the level and optionally saves it with the guardian activated. It then builds the camera,
 * GMPart3, screen effects, audio, cursor and material handler before running the test's own
 * callback. The helpers store what they build in instance fields; xUnit makes a new instance for
 * each test and disposes it afterwards, which loads an empty level. Block adds to program.blocks,
 * so a puzzle's Program must be built before its blocks.
 */
using System;
using System.Collections.Generic;
using DesignTools;
using MenuGeneric;
using UnityEngine;
using Xunit;

/// <summary>Keeps the messages an effect sequence sends.</summary>
public class MessageLog : MonoBehaviour
{
	public readonly List<string> got = new List<string>();

	/// <summary>
	/// Private and not called in this code: the effect entry whose messageID is Shout is expected
	/// to reach it by name on the sequence's messageReceiver, and the delete test expects exactly
	/// one entry.
	/// </summary>
	void Shout() { got.Add("Shout"); }
}

/// <summary>Chapter 3: the core-file cage, the guardian's awakening and taunts, and its rival cursor in the puzzles.</summary>
public class Chapter3Tests : IDisposable
{
	/// <summary>
	/// Filled by Intro and its helpers. Locks and chains are checked with == null, since the cage
	/// removes them as they break.
	/// </summary>
	private GameObject[] locks = new GameObject[4];
	private GameObject[] puzzles = new GameObject[4];
	private GameObject glitch, cageBG, deleteIcon, azazelIcon, confirm, errorText, chain1;
	/// <summary>
	/// Kept so the test can check, by reference, that this sprite is the one shown on the
	/// guardian's icon after the awakening.
	/// </summary>
	private Sprite awake = new Sprite();
	private ChatBox log;
	private MessageLog effectsLog;
	private DaemonCursor daemon;
	private TextMesh output;
	private VirtualKeyboard keyboard;
	private CodeProgram program;
	private CodeBlockDispenser dispenser;
	private Cursor cursor;

	/// <summary>Unloads the scene, so its puzzles let go of the block and program events.</summary>
	public void Dispose()
	{
		// xUnit calls Dispose after each test on that test's own instance, so every test ends with
		// this unload.
		Application.LoadLevel("none");
	}

	/// <summary>Chapter 3's manager and the objects every screen uses, after a save of the chapter at the given progress (none if negative).</summary>
	private void Scene(int savedProgress, Action more)
	{
		EngineHost.Reset();
		// These static switches keep their values between tests, so each scene starts unpaused
		// with block grabbing on.
		PauseMenu.paused = false;
		CodeBlock.grabbingDisabled = false;
		Application.LoadLevel("game_Part3");
		// The save is written after game_Part3 has loaded so that it is a save of this chapter;
		// Chapter1Tests shows that a save is not carried into another scene.
		if (savedProgress >= 0)
		{
			// The saved flags hold only FLAG_AZAZEL_ACTIVATED, so a scene with a saved progress
			// starts with the guardian awake.
			GameManager.progressFlags = new Dictionary<string, bool> { { GMPart3.FLAG_AZAZEL_ACTIVATED, true } };
			GameManager.progress = savedProgress;
			SaveManager.SaveGame();
		}
		EngineHost.Build(() =>
		{
			GameObject cam = Child(null, "Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.transform.position = new Vector3(0f, 0f, -10f);
			new GameObject("GameManager").AddComponent<GMPart3>();
			ScreenEffects effects = new GameObject("ScreenEffects").AddComponent<ScreenEffects>();
			glitch = Child(effects.gameObject, "glitch");
			glitch.SetActive(false);
			EngineHost.Set(effects, "glitchOverlay", glitch);
			// The shake moves this separate ShakenCamera transform, and the delete test reads its
			// localPosition to see the shake start and stop.
			EngineHost.Set(effects, "cameraTransform", new GameObject("ShakenCamera").transform);
			new GameObject("AudioController").AddComponent<AudioController>();
			// Kept in a field because Intro sets the cursor's blockedZone while building.
			cursor = new GameObject("Cursor").AddComponent<Cursor>();
			new GameObject("MaterialHandler").AddComponent<MaterialHandler>();
			// The test's objects are built last, in the same Build, so they can use the cursor and
			// the managers above.
			more();
		});
		// After these two frames the cage has already applied its saved locks when Scene returns,
		// as the first test checks at once.
		EngineHost.Frames(2);
	}

	private static GameObject Child(GameObject parent, string name, Vector2 at = default)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		// The position is set after parenting and in world space, so at is a world point (the
		// origin by default). Chapter1ScreensTests.Child instead keeps the child on its parent.
		go.transform.position = at;
		return go;
	}

	private static GameObject Button(GameObject parent, string name, Vector2 at)
	{
		// A sprite, a collider and a MenuItem make the object clickable through EngineHost.
		GameObject go = Child(parent, name, at);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<MenuItem>();
		return go;
	}

	/// <summary>The daemon cursor, its virtual keyboard (keys A-Z, half a unit apart) and its output text.</summary>
	private void Guardian(GameObject parent)
	{
		keyboard = Child(parent, "Keyboard", new Vector2(0f, -3f)).AddComponent<VirtualKeyboard>();
		// Key k (A = 0) goes to column k % 9 and row k / 9, at x = -2 + 0.5 × column and y = -2.5
		// - 0.5 × row. So A sits at (-2, -2.5) and K (k = 10) at (-1.5, -3), with rows A-I, J-R
		// and S-Z.
		for (char c = 'A'; c <= 'Z'; c++) Child(keyboard.gameObject, c.ToString(), new Vector2((c - 'A') % 9 * 0.5f - 2f, -2.5f - (c - 'A') / 9 * 0.5f));
		// The keyboard starts hidden; the taunt test expects it to be shown once the guardian has
		// typed.
		keyboard.gameObject.SetActive(false);
		output = Child(parent, "daemon_text", new Vector2(0f, 2f)).AddComponent<TextMesh>();
		output.gameObject.AddComponent<RedBlueEffect>();
		// The daemon starts at (4, -1.75); Intro moves it to (0, -2) and hides it until the
		// awakening.
		daemon = Child(parent, "daemon_cursor", new Vector2(4f, -1.75f)).AddComponent<DaemonCursor>();
		daemon.gameObject.AddComponent<SpriteRenderer>();
		daemon.gameObject.AddComponent<RedBlueEffect>();
		DaemonCursorType type = daemon.gameObject.AddComponent<DaemonCursorType>();
		EngineHost.Set(type, "keyboard", keyboard);
		EngineHost.Set(type, "outputText", output);
	}

	/// <summary>The switcher with the Intro screen (cage, icons, windows, guardian) and the four puzzle screens; the delete sequence.</summary>
	private void Intro()
	{
		GameObject switcher = new GameObject("ScreenSwitcher");
		switcher.AddComponent<ScreenSwitcher>();
		GameObject intro = Child(switcher, "Intro");
		for (int i = 0; i < 4; i++)
		{
			// CodePuzzle1 to 4 are inactive children of the switcher, so their names serve as the
			// screen ids the lock portals switch to.
			puzzles[i] = Child(switcher, "CodePuzzle" + (i + 1));
			puzzles[i].SetActive(false);
		}
		CoreFileCage cage = Child(intro, "Cage").AddComponent<CoreFileCage>();
		cageBG = Child(cage.gameObject, "cage_bg");
		// The player's cursor is kept out of the cage background. Once every lock is broken, the
		// background is removed and blockedZone becomes null.
		cursor.blockedZone = cageBG.AddComponent<BoxCollider2D>();
		List<GameObject> chains = new List<GameObject>(), walls = new List<GameObject>();
		for (int i = 0; i < 4; i++)
		{
			// The locks stand one unit apart at x = -1.5, -0.5, 0.5 and 1.5, each with a Portal
			// child on the same spot, plus one chain and one wall per lock.
			locks[i] = Button(cage.gameObject, "lock" + i, new Vector2(i - 1.5f, 0f));
			Child(locks[i], "Portal", locks[i].transform.position);
			chains.Add(Child(cage.gameObject, "chain" + i));
			Child(chains[i], "root");
			walls.Add(Child(cage.gameObject, "wall" + i));
		}
		// Only chain 1 is kept, to see it removed after its saved lock has broken.
		chain1 = chains[1];
		EngineHost.Set(cage, "cageBG", cageBG);
		EngineHost.Set(cage, "locks", new List<GameObject>(locks));
		EngineHost.Set(cage, "chains", chains);
		EngineHost.Set(cage, "walls", walls);

		BossPuzzleAzazel boss = intro.AddComponent<BossPuzzleAzazel>();
		deleteIcon = Button(intro, "shortcut_delete", new Vector2(-4f, 3f));
		azazelIcon = Button(intro, "shortcut_azazel", new Vector2(4f, 3f));
		GameObject window = Child(intro, "AzazelWindow");
		Child(window, "Name").AddComponent<TextMesh>();
		GameObject chat = Child(window, "Log");
		chat.AddComponent<TextMesh>();
		log = chat.AddComponent<ChatBox>();
		window.SetActive(false);
		confirm = Child(intro, "ConfirmWindow", new Vector2(0f, 3f));
		GameObject buttons = Child(confirm, "Buttons", new Vector2(0f, 3f));
		Button(buttons, "YesButton", new Vector2(-1f, 2.5f));
		Button(buttons, "NoButton", new Vector2(0f, 2.5f));
		Button(buttons, "Close", new Vector2(1.5f, 3.5f));
		confirm.SetActive(false);
		errorText = Child(intro, "error_text");
		errorText.SetActive(false);
		Child(intro, "soul_dialogue").AddComponent<TypedText>();
		Child(intro, "static");
		Guardian(intro);
		daemon.transform.position = new Vector2(0f, -2f);
		daemon.gameObject.SetActive(false);
		// Pairs of field name and value, set two at a time. azazelWindow receives the ChatBox,
		// while the test reaches the window itself as the ChatBox's parent.
		object[] fields = { "errorText", errorText, "confirmWindow", confirm, "azazelWindow", log, "azazelIcon", azazelIcon, "deleteIcon", deleteIcon,
			"azazelCursor", daemon.gameObject, "azazelAwake", awake, "keyboard", keyboard.gameObject };
		for (int i = 0; i < fields.Length; i += 2) EngineHost.Set(boss, (string)fields[i], fields[i + 1]);

		ScreenEffectsSequencer sequencer = new GameObject("Sequencer").AddComponent<ScreenEffectsSequencer>();
		effectsLog = sequencer.gameObject.AddComponent<MessageLog>();
		// One sequence, CoreFileDelete: a one-second glitch that sends Shout to the sequencer
		// object, then a shake started with a 0.5 second wait after it, and an entry that stops
		// the shake.
		List<ScreenEffectEntry> entries = new List<ScreenEffectEntry>
		{
			new ScreenEffectEntry { type = ScreenEffectType.Glitch, length = 1f, messageID = "Shout" },
			new ScreenEffectEntry { type = ScreenEffectType.ScreenShake, startEffect = true, waitTimeAfter = 0.5f },
			new ScreenEffectEntry { type = ScreenEffectType.ScreenShake, stopEffect = true }
		};
		EngineHost.Set(sequencer, "sequences", new List<ScreenEffectSequence>
		{
			new ScreenEffectSequence { sequenceID = "CoreFileDelete", messageReceiver = sequencer.gameObject, sequence = entries }
		});
	}

	/// <summary>A program on the screen: threads of '|'-separated lines ("slot", "event" or text), three units apart from x = -5.</summary>
	private static CodeProgram Program(GameObject screen, params string[] threads)
	{
		GameObject pointer = Child(screen, "Pointer");
		pointer.AddComponent<SpriteRenderer>();
		CodeProgram p = Child(screen, "Program").AddComponent<CodeProgram>();
		p.pointer = pointer.transform;
		for (int t = 0; t < threads.Length; t++)
		{
			GameObject thread = Child(p.gameObject, "Thread" + (t + 1), new Vector2(3f * t - 6f, 0f));
			string[] lines = threads[t].Split('|');
			for (int l = 0; l < lines.Length; l++)
			{
				GameObject go = Child(thread, lines[l], new Vector2(3f * t - 5f, 1f - 1.5f * l));
				CodeLine line = go.AddComponent<CodeLine>();
				// Every line carries the event id lockBroken, but only lines written as event are
				// CodeEvent lines.
				line.eventID = "lockBroken";
				line.type = lines[l] == "slot" ? CodeLine.LineType.BlockSlot : lines[l] == "event" ? CodeLine.LineType.CodeEvent : CodeLine.LineType.Nothing;
				if (lines[l] == "slot")
				{
					go.AddComponent<SpriteRenderer>();
					// A slot keeps just its sprite and skips the text components given to every
					// other line.
					continue;
				}
				go.AddComponent<TextMesh>();
				go.AddComponent<MeshRenderer>();
			}
		}
		return p;
	}

	private CodeBlock Block(GameObject screen, CodeBlock.BlockType type, Vector2 at = default)
	{
		GameObject go = Child(screen, type.ToString(), at);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>();
		CodeBlock block = go.AddComponent<CodeBlock>();
		block.type = type;
		// The block joins program.blocks, so the program field must already hold this puzzle's
		// program.
		program.blocks.Add(block);
		return block;
	}

	private static string Screen()
	{
		return ScreenSwitcher.instance.GetCurrentScreen();
	}

	[Fact]
	public void CageBreaksSavedLocksAndTheLockOfEachSolvedPuzzle()
	{
		Scene(-1, () =>
		{
			// The cage reads this string when it starts. Index 1 holds the only 0, and lock 1 is
			// gone right away, so a 0 marks a broken lock.
			PlayerPrefs.SetString(CoreFileCage.LOCKS_PREFS_ID, "1011");
			Intro();
			// Puzzle 1's program ends in a line raising lockBroken, which the test expects to
			// bring progress to 1 and the screen back to Intro.
			program = Program(puzzles[0], "text|event");
		});
		Assert.True(locks[1] == null);
		Assert.True(locks[0] != null && locks[2] != null && chain1 != null);
		EngineHost.RunFor(2f);
		Assert.True(chain1 == null);

		// Before the guardian wakes a lock does not open.
		EngineHost.Click(locks[2]);
		Assert.False(glitch.activeSelf);
		Assert.Equal("Intro", Screen());

		// Pressing the lock's Portal child through the game manager enters a puzzle: lock 2 opens
		// CodePuzzle1, and the saved string already reads 1001 on entry.
		GameManager.instance.ButtonPress(locks[2].transform.Find("Portal").gameObject);
		Assert.Equal("CodePuzzle1", Screen());
		Assert.Equal("1001", PlayerPrefs.GetString(CoreFileCage.LOCKS_PREFS_ID));
		Assert.True(EngineHost.RunUntil(() => GameManager.progress == 1, 5f));
		Assert.Equal("Intro", Screen());
		Assert.True(locks[2] == null);
		Assert.True(locks[3] != null && cageBG != null);
		Assert.Empty(EngineHost.errors);

		// A second scene, with every lock saved as broken, removes the cage background and frees
		// the cursor.
		Scene(-1, () =>
		{
			PlayerPrefs.SetString(CoreFileCage.LOCKS_PREFS_ID, "0000");
			Intro();
		});
		Assert.True(cageBG == null);
		Assert.Null(Cursor.instance.blockedZone);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void FirstDeletePressWakesTheGuardianLaterPressesAskToConfirm()
	{
		Scene(-1, Intro);
		Vector3 deleteAt = deleteIcon.transform.position, azazelAt = azazelIcon.transform.position;
		EngineHost.Click(deleteIcon);
		EngineHost.RunFor(1.5f);
		// A second click during the boot log does not start the awakening again.
		EngineHost.Click(deleteIcon);
		// The awakening swaps the two icons' positions and gives the guardian's icon the awake
		// sprite.
		Assert.Equal(azazelAt, deleteIcon.transform.position);
		Assert.Equal(deleteAt, azazelIcon.transform.position);
		Assert.Same(awake, azazelIcon.GetComponent<SpriteRenderer>().sprite);
		Assert.True(log.transform.parent.gameObject.activeSelf);
		Assert.Equal(">> start azezel.exe", log.messages[0]);
		Assert.False(GameManager.progressFlags["azazelActivated"]);
		// The flag is set only once the boot log has finished, after its 76 messages.
		Assert.True(EngineHost.RunUntil(() => GameManager.progressFlags["azazelActivated"], 15f));
		Assert.Equal(76, log.messages.Count);
		Assert.True(daemon.gameObject.activeSelf);

		EngineHost.Click(deleteIcon);
		Assert.True(confirm.activeSelf);
		EngineHost.Click(confirm.transform.Find("Buttons/NoButton").gameObject);
		Assert.False(confirm.activeSelf);

		EngineHost.Click(deleteIcon);
		// Yes closes the window and starts the delete. The error text appears, the chat window's
		// title changes, the effect sequence plays, and the game then moves on to game_Part4.
		EngineHost.Click(confirm.transform.Find("Buttons/YesButton").gameObject);
		Assert.False(confirm.activeSelf);
		Assert.True(EngineHost.RunUntil(() => errorText.activeSelf, 15f));
		Assert.Equal("DELETE_CORE_FILE.EXE", log.transform.parent.Find("Name").GetComponent<TextMesh>().text);
		// The sequence's glitch, then a shake from its start entry to its stop entry.
		Transform shaken = GameObject.Find("ShakenCamera").transform;
		// The shake is measured by the ShakenCamera's local offset: nonzero once the glitch is
		// over, and back under 1e-5 after the stop entry.
		Assert.True(EngineHost.RunUntil(() => effectsLog.got.Count == 1 && glitch.activeSelf, 1f));
		Assert.True(EngineHost.RunUntil(() => !glitch.activeSelf && shaken.localPosition.magnitude > 1e-5f, 2f));
		Assert.True(EngineHost.RunUntil(() => shaken.localPosition.magnitude < 1e-5f, 1f));
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "game_Part4", 20f));
		Assert.Equal(new[] { "Shout" }, effectsLog.got);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void AfterEachSolvedPuzzleTheGuardianTypesItsTaunt()
	{
		string[] firstLines = { "CHILDS PLAY", "YOU HAVE LUCK ON YOUR SIDE", "WHAT ARE YOU DOING?", "FOOL" };
		for (int progress = 1; progress <= 4; progress++)
		{
			// Each progress from 1 to 4 loads a fresh scene with a save at that stage, and the
			// guardian types a different first line for each.
			Scene(progress, Intro);
			string line = firstLines[progress - 1];
			List<string> shown = new List<string>();
			bool onKeys = true;
			Assert.True(EngineHost.RunUntil(() =>
			{
				string text = output.text;
				if (text.Length > 0 && (shown.Count == 0 || shown[shown.Count - 1] != text))
				{
					shown.Add(text);
					Transform key = keyboard.transform.Find(text.Substring(text.Length - 1));
					onKeys &= key == null || Vector2.Distance(daemon.transform.position, key.position) < DaemonCursor.GOAL_REACHED_DIST;
				}
				return text == line;
			}, 20f));
			// Every recorded text is a prefix of the line and there is one per character, so the
			// line is typed one letter at a time: 11 steps for CHILDS PLAY.
			Assert.Equal(line.Length, shown.Count);
			Assert.True(shown.TrueForAll(s => line.StartsWith(s)));
			Assert.True(onKeys);
			Assert.True(keyboard.gameObject.activeSelf);
		}
		Assert.True(Chapter1ScreensTests.Playing("azazel_type"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void RivalCursorPlacesTheLooseBlockFarthestFromThePlayer()
	{
		CodeBlock near = null, far = null;
		GameObject screen = null;
		Scene(-1, () =>
		{
			screen = new GameObject("CodePuzzle1");
			Guardian(screen);
			program = Program(screen, "text|slot|text");
			// Two loose blocks: near sits at (-4, -3), where the player's mouse will hover, and
			// far sits at (4, 3).
			near = Block(screen, CodeBlock.BlockType.Continue, new Vector2(-4f, -3f));
			far = Block(screen, CodeBlock.BlockType.Continue, new Vector2(4f, 3f));
			AzazelPuzzle1AI ai = screen.AddComponent<AzazelPuzzle1AI>();
			EngineHost.Set(ai, "daemon", daemon);
			EngineHost.Set(ai, "program", program);
		});
		// Hovering marks where the player is; the rival is expected to take the block farther from
		// that point.
		EngineHost.Hover(near.gameObject);
		CodeLine slot = program.threads[0][1];
		// The daemon's behaviour is recorded at each change until the slot is filled.
		List<DaemonCursorBehaviour> seen = new List<DaemonCursorBehaviour> { daemon.currentBehaviour };
		Assert.True(EngineHost.RunUntil(() =>
		{
			if (seen[seen.Count - 1] != daemon.currentBehaviour) seen.Add(daemon.currentBehaviour);
			return slot.currentBlock != null;
		}, 10f));
		Assert.Equal(new[] { DaemonCursorBehaviour.Idle, DaemonCursorBehaviour.GrabBlock, DaemonCursorBehaviour.HoldingBlock, DaemonCursorBehaviour.PlaceBlock, DaemonCursorBehaviour.Idle }, seen);
		Assert.Same(far, slot.currentBlock);
		// After placing, the far block hangs under the screen again, not under the daemon that
		// carried it.
		Assert.Same(screen.transform, far.transform.parent);
		Assert.False(near.slotted);
		EngineHost.Frames(2);
		// Two frames after the slot is filled, the program is still running.
		Assert.False(program.paused);
		Assert.Empty(EngineHost.errors);
	}

	/// <summary>Puzzle 2 with its dispenser away from the daemon's resting place, and its reset button.</summary>
	private void Dispensing(string[] threads, params CodeBlock.BlockType[] types)
	{
		// Saved at progress 1, so the guardian is awake. The blocks go to the dispenser in the
		// order of types, and the dispenser at (-3, 3) lies away from the daemon's resting place.
		Scene(1, () =>
		{
			GameObject screen = new GameObject("CodePuzzle2");
			Guardian(screen);
			program = Program(screen, threads);
			dispenser = Child(screen, "Dispenser", new Vector2(-3f, 3f)).AddComponent<CodeBlockDispenser>();
			EngineHost.Set(dispenser, "blocks", new List<CodeBlock>(Array.ConvertAll(types, t => Block(screen, t))));
			AzazelPuzzle2AI ai = screen.AddComponent<AzazelPuzzle2AI>();
			EngineHost.Set(ai, "daemon", daemon);
			EngineHost.Set(ai, "program", program);
			EngineHost.Set(ai, "dispenser", dispenser);
			Button(screen, "ResetButton", new Vector2(-5f, 4f));
		});
		// Half a second gives the dispenser time to put out its first block.
		EngineHost.RunFor(0.5f);
	}

	/// <summary>The player drags the block into the slot.</summary>
	private static void Place(CodeBlock block, CodeLine slot)
	{
		// Hovering first puts the mouse on the block, so the drag picks it up and drops it at the
		// slot's position.
		EngineHost.Hover(block.gameObject);
		EngineHost.Drag(block.gameObject, slot.transform.position);
	}

	[Fact]
	public void DispenserFeedsTheRivalWhoPlacesByItsPuzzlesPreference()
	{
		Dispensing(new[] { "text|slot|text|slot", "text|text|text|slot" }, CodeBlock.BlockType.Continue, CodeBlock.BlockType.RightShift, CodeBlock.BlockType.Continue);
		CodeBlock[] blocks = program.blocks.ToArray();
		Assert.Equal(dispenser.transform.position, blocks[0].transform.position);
		Assert.False(blocks[1].gameObject.activeSelf);

		// Placing the first block brings out the second at once, and the third within 0.4 seconds
		// at the dispenser; the second is the block the rival takes.
		Place(blocks[0], program.threads[0][1]);
		Assert.True(blocks[1].gameObject.activeSelf);
		Assert.False(blocks[2].gameObject.activeSelf);
		EngineHost.RunFor(0.4f);
		Assert.True(blocks[2].gameObject.activeSelf);
		Assert.Equal(dispenser.transform.position, blocks[2].transform.position);
		// A right shift goes to the second thread's slot, not the first empty one.
		Assert.True(EngineHost.RunUntil(() => blocks[1].slotted, 5f));
		Assert.Same(blocks[1], program.threads[1][3].currentBlock);
		Assert.Null(program.threads[0][3].currentBlock);

		GameManager.progress = 3;
		// Reset brings progress from 3 back to 1, the stage this scene was saved at, and rewinds
		// the first pointer to line -1.
		EngineHost.Click(GameObject.Find("ResetButton"));
		Assert.Equal(1, GameManager.progress);
		Assert.Equal(-1, program.pointers[0].lineIndex);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void RivalWaitsAtASlotThePlayerFilledFirst()
	{
		Dispensing(new[] { "text|slot|text|text", "text|text|text|slot" }, CodeBlock.BlockType.Continue, CodeBlock.BlockType.RightShift, CodeBlock.BlockType.Continue);
		CodeBlock[] blocks = program.blocks.ToArray();
		CodeLine slot = program.threads[1][3];
		Place(blocks[0], program.threads[0][1]);
		EngineHost.RunUntil(() => blocks[2].gameObject.activeSelf, 1f);
		// The player picks up the next block before the daemon reaches its own, and drops it in
		// the slot the daemon is carrying its block to.
		EngineHost.Hover(blocks[2].gameObject);
		EngineHost.MouseDown(blocks[2].gameObject);
		EngineHost.DragTo(slot.transform.position);
		// The mouse is held until the daemon is in PlaceBlock and then released, so the player's
		// block fills the slot first.
		Assert.True(EngineHost.RunUntil(() => daemon.currentBehaviour == DaemonCursorBehaviour.PlaceBlock, 3f));
		EngineHost.MouseUp();
		Assert.Same(blocks[2], slot.currentBlock);
		// Two seconds on, the daemon is still in PlaceBlock at its target and still holds its
		// block as a child. The slot keeps the player's block, and the program is not paused.
		EngineHost.RunFor(2f);
		Assert.Equal(DaemonCursorBehaviour.PlaceBlock, daemon.currentBehaviour);
		Assert.True(daemon.IsInRangeOfTarget(DaemonCursor.GOAL_REACHED_DIST));
		Assert.Same(daemon.transform, blocks[1].transform.parent);
		Assert.False(blocks[1].slotted);
		Assert.Same(blocks[2], slot.currentBlock);
		Assert.False(program.paused);
		Assert.Empty(EngineHost.errors);
	}
}
