/*
 * Drives the game_PART5 adventure scenes end to end. Each test registers a game_PART5 scene built
 * from stub objects and loads it, then switches screens, clicks, sends trigger messages and code
 * events, and runs frames. It checks progress flags, screen names, animator triggers, dialogue
 * lines and playing sounds. Load5 builds the shared managers, a WorldMap screen with thirteen
 * sections and four nodes, and an empty CoinLevel screen, then passes both screens to a per-test
 * callback. Level wires a scrolling level onto a screen, with pony, coin, goal, progress bar,
 * turret and scheduled flying enemies. Every test ends by requiring the shared errors collection
 * to be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesignTools;
using MenuGeneric;
using UnityEngine;
using Xunit;
using static PonyRunnerTests;
using static UnityEngine.EngineHost;
using static SpawnEntryType;

public class AdventureTests
{
	/// <summary>
	/// Creates a named child through Child at horizontal offset x and returns the new T, so callers
	/// can chain onto the component or its gameObject.
	/// </summary>
	static T Add<T>(GameObject parent, string name, float x = 0f) where T : Component => Child(parent, name, x).AddComponent<T>();
	/// <summary>
	/// Uses Unity's implicit bool conversion: a null or destroyed parent gives a root prefab
	/// through CreatePrefab, otherwise the prefab is nested under parent, as the pony, head and
	/// laser chain is built.
	/// </summary>
	static GameObject Pre(GameObject parent, string name) => parent ? CreatePrefabChild(parent, name) : CreatePrefab(null, name);
	/// <summary>
	/// Unity's GameObject.Find sees only active objects, so the Assert.Null checks below pass for
	/// an object that is hidden as well as one that is destroyed.
	/// </summary>
	static GameObject Find(string name) => GameObject.Find(name);
	static void Go(string screen) => ScreenSwitcher.instance.SwitchToScreen(screen);
	static bool Flag(string flag) => GameManager.progressFlags[flag];
	/// <summary>
	/// Fails the test when RunUntil returns false, that is when the condition has not held within
	/// seconds (8 by default).
	/// </summary>
	static void Until(Func<bool> condition, float seconds = 8f) => Assert.True(RunUntil(condition, seconds));
	static void Reach(string screen) => Until(() => Current() == screen);
	/// <summary>
	/// Pairs are applied in order, so a later pair naming the same field overwrites an earlier one.
	/// </summary>
	static void SetAll(object o, params (string, object)[] fields) { foreach (var (f, v) in fields) Set(o, f, v); }
	/// <summary>
	/// Every entry's line is WELCOME; only id, message and text vary, and the first test looks for
	/// WELCOME in the map intro.
	/// </summary>
	static DialogueSequence Seq(string id, string message = "", TypedText text = null) => new DialogueSequence { sequenceID = id, sequence = new List<DialogueEntry> { new DialogueEntry { messageID = message, typedText = text, dialogueText = "WELCOME" } } };
	static void Sequencer(GameObject go, params DialogueSequence[] s) => Set(go.AddComponent<DialogueSequencer>(), "sequences", s.ToList());

	/// <summary>
	/// Gives the object a 2D collider and a MenuItem and returns the object itself, the shape Click
	/// and NodeButton work with.
	/// </summary>
	static GameObject Button(GameObject parent, string name, float x = 0f) => Add<BoxCollider2D>(parent, name, x).gameObject.AddComponent<MenuItem>().gameObject;

	/// <summary>
	/// Returns the outer object at x 5 that holds the collider; its Animator sits on child a, which
	/// is why tests read portal triggers through GetComponentInChildren.
	/// </summary>
	static GameObject Portal(GameObject parent, string name) => Add<Animator>(Add<BoxCollider2D>(parent, name, 5f).gameObject, "a").transform.parent.gameObject;

	/// <summary>
	/// The node is a named child of its section at x, holding a NodeButton child; node points at
	/// that outer object, every node unlocks section value 1, and level stays empty unless given.
	/// </summary>
	static WorldMapController.MapNode Node(GameObject section, string name, float x, string level = "") => new WorldMapController.MapNode { node = Button(Child(section, name, x), "NodeButton").transform.parent, levelScreen = level, unlocksSection = true, section = (GMPart5.UnlockableMapSection)1 };

	/// <summary>
	/// Child 0 is the NodeButton made by Node, so clicks land on the button and not on the node
	/// object.
	/// </summary>
	static GameObject NodeButton(string node) => Find(node).transform.GetChild(0).gameObject;

	static void Load5(Action<GameObject, GameObject> more, params DialogueSequence[] sequences)
	{
		// The shared harness is reset and the pause lifted before the scene is registered, loaded
		// and given one frame.
		Reset();
		PauseMenu.paused = false;
		RegisterScene("game_PART5", () =>
		{
			Add<Camera>(null, "Main Camera").tag = "MainCamera";
			Add<GMPart5>(null, "GameManager");
			Add<ScreenEffects>(null, "ScreenEffects");
			Add<AudioController>(null, "AudioController");
			Add<Cursor>(null, "Cursor");
			GameObject tickets = Child(null, "TicketManager"), hand = Child(tickets, "Hand");
			Add<Animator>(Child(hand, "ticket_hand_left"), "handanim");
			Set(tickets.AddComponent<TicketManager>(), "handAnim", hand);
			// The switcher's Start child stays empty here; the last test fills it with
			// start-screen objects.
			Child(Add<ScreenSwitcher>(null, "ScreenSwitcher").gameObject, "Start");

			GameObject screen = Screen("WorldMap");
			Set(screen.AddComponent<WorldMapScreen>(), "rainParticles", Add<ParticleSystem>(screen, "rain"));
			// Per-test sequences come first and WorldMapIntro last; only the intro gets a
			// TypedText, named dialogue, which is what Lines reads.
			Sequencer(screen, sequences.Append(Seq("WorldMapIntro", "", Add<TypedText>(screen, "dialogue"))).ToArray());
			Add<Animator>(screen, "MapPony").gameObject.AddComponent<WorldMapPony>();
			WorldMapController map = Add<WorldMapController>(screen, "Map");
			// Thirteen sections, Section1 to Section13, matching the SectionN flags the tests
			// check; only the first two get nodes.
			for (int i = 1; i <= 13; i++) map.mapSections.Add(Child(map.gameObject, "Section" + i));
			GameObject s1 = map.mapSections[0];
			// The coin node at x 4 is the only one naming a level screen (CoinLevel); the
			// quit-panel node is at -4, and the boat node sits in Section2 at 6.
			Set(map, "nodes", new List<WorldMapController.MapNode> { Node(s1, "MapNodeStart", 0f), Node(s1, "MapNodeCoin", 4f, "CoinLevel"), Node(s1, "MapNodeQuitPanel", -4f), Node(map.mapSections[1], "BoatMapNode", 6f) });
			// Child 0 of Section1 is MapNodeStart, the first node built there, so the map pony
			// begins at the start node.
			map.currentNode = s1.transform.GetChild(0);
			// The callback runs after everything above exists, so it can find the GameManager or
			// the Start child.
			more(screen, Screen("CoinLevel"));
		});
		Application.LoadLevel("game_PART5");
		Frame();
	}

	/// <summary>A level: the pony 3 units from the coin, 16 from the goal, 10 units a second.</summary>
	static AdventureModeLevel Level(GameObject screen, params (SpawnEntryType, float)[] schedule)
	{
		// goal starts null and is filled by the loop below; the scene's own Pony child is passed
		// separately as the level's pony field.
		GameObject pony = Pre(null, "Pony"), head = Pre(pony, "head"), laser = Pre(head, "laser"), scrolling = Child(screen, "ScrollingLevel"), goal = null;
		pony.AddComponent<BoxCollider2D>();
		pony.AddComponent<Pony>();
		laser.AddComponent<BoxCollider2D>();
		SetAll(head.AddComponent<PonyHead>(), ("laserAnim", laser.AddComponent<Animator>()), ("secondaryLaser", Pre(head, "laser2")));
		SetAll(scrolling.AddComponent<ScrollingScenery>(), ("fixedStartPosition", false), ("scrollSpeed", -10f));
		// Each pass reassigns goal, so after the loop it holds GoalPost at x 16, not Coin at x 3;
		// both get a collider and AdventureModeCollisionObject.
		foreach (var (name, x) in new[] { ("Coin", 3f), ("GoalPost", 16f) })
		{
			(goal = Child(scrolling, name, x)).AddComponent<BoxCollider2D>();
			goal.AddComponent<AdventureModeCollisionObject>();
		}
		ProgressBar bar = Add<ProgressBar>(screen, "bar");
		Set(bar, "pointer", Child(bar.gameObject, "pointer").transform);
		Button(screen, "BackButton", 6f);

		// The turret prefab holds its arm, arm particles and a Projectile prefab with a trail;
		// tests find spawned copies by the (Clone) suffix Unity appends.
		GameObject turret = Pre(null, "ProjectileEnemy"), arm = Pre(turret, "arm"), shot = Pre(null, "Projectile");
		arm.AddComponent<PISpriteRenderer>();
		shot.AddComponent<BaseProjectile>();
		Pre(shot, "trail").AddComponent<ParticleSystem>();
		SetAll(turret.AddComponent<ProjectileEnemy>(), ("arm", arm.transform), ("armParticles", Pre(arm, "particles").AddComponent<ParticleSystem>()), ("projectilePrefab", shot));

		EnemySpawner spawner = Add<EnemySpawner>(screen, "EnemySpawner");
		Set(spawner, "adventureMode", true);
		// The plain enemy goes into enemyObject and the glitched one into glitchedEnemyObject;
		// isGlitchedEnemy is what the tests later filter on.
		foreach (bool glitched in new[] { false, true })
		{
			GameObject e = Pre(null, glitched ? "GlitchedEnemy" : "FlyingEnemy");
			e.AddComponent<BoxCollider2D>();
			e.AddComponent<AnimatingEffectSprite>().gameObject.AddComponent<ActIIIPonyEnemy>().isGlitchedEnemy = glitched;
			Set(spawner, glitched ? "glitchedEnemyObject" : "enemyObject", e);
		}
		AdventureModeEnemies enemies = Add<AdventureModeEnemies>(screen, "Enemies");
		SetAll(enemies, ("flyingEnemySpawner", spawner), ("projectileEnemyPrefab", turret));
		// Each (type, progress) pair becomes one EnemySpawnEntry in the given order; e.g.
		// (FlyingEnemyStop, 0.5f) gives entryType FlyingEnemyStop at levelProgress 0.5, and no
		// pairs give an empty list.
		enemies.spawnSequence = schedule.Select(e => new EnemySpawnEntry { entryType = e.Item1, levelProgress = e.Item2 }).ToList();
		AdventureModeLevel level = screen.AddComponent<AdventureModeLevel>();
		SetAll(level, ("ponyPrefab", pony), ("pony", Child(screen, "Pony")), ("scrollingLevel", scrolling), ("enemies", enemies), ("goalPost", goal), ("progressBar", bar), ("enableLasers", true));
		return level;
	}

	/// <summary>
	/// Reads Pony.instance on each call, so after a reset it returns the replacement pony's laser.
	/// </summary>
	static GameObject Laser() => Pony.instance.GetComponentInChildren<PonyHead>().laserAnim.gameObject;

	[Fact]
	public void WorldMapIntroLevelUnlockAndCoin()
	{
		Load5((m, l) => { });
		Go("WorldMap");
		// WELCOME must show within 2 s of entering the map, and entering sets Section1.
		Assert.Contains("WELCOME", Lines("dialogue", 2f));
		Assert.True(Flag("Section1"));

		Transform pony = Find("MapPony").transform, node = Find("MapNodeCoin").transform;
		Click(NodeButton("MapNodeCoin"));
		Reach("CoinLevel");
		// Compared as Vector2, so only x and y must match once the level has opened.
		Assert.Equal((Vector2)pony.position, (Vector2)node.position);

		// Both flags are set directly, as if the coin level had been won with the coin found.
		GameManager.progressFlags["coinFound"] = GMPart5.levelSuccessFlag = true;
		Go("WorldMap");
		Assert.True(Flag("Section2"));
		// On this second visit the dialogue holds a single empty line, so the intro does not
		// replay.
		Assert.Equal(new[] { "" }, Lines("dialogue", 1f));

		Click(NodeButton("BoatMapNode"));
		// The boat trip gets 19 s of frames before coinSpent is checked.
		RunFor(19f);
		Assert.True(Flag("coinSpent"));
		Assert.Empty(errors);
	}

	[Fact]
	public void LevelBarEnemiesTurretResetCoinGoalBack()
	{
		// CoinLevel gets the schedule: flying enemies start at 0.05 and stop at 0.5, the turret
		// comes at 0.1, glitched enemies at 0.6. Level1 is built with lasers off for the final
		// check.
		Load5((map, screen) => { Level(screen, (FlyingEnemyStart, 0.05f), (ProjectileEnemySpawn, 0.1f), (FlyingEnemyStop, 0.5f), (AllGlitchedEnemiesStart, 0.6f)); Set(Level(Screen("Level1")), "enableLasers", false); });
		Go("CoinLevel");
		Transform pointer = Find("pointer").transform, scrolling = Find("ScrollingLevel").transform;
		RunFor(0.5f);
		Assert.InRange(pointer.localPosition.x, -2.6f, -1.8f);
		// The test sets the progress from here: 0 at the start, 1 at the goal.
		scrolling.GetComponent<ScrollingScenery>().enabled = false;
		// Example: p 0.55 puts the scroller at -1 - 8.25 = -9.25, so the goal (local x 16) is at
		// world 6.75, and p 1 brings it to 0; four frames let the level read the new position.
		Action<float> at = p => { scrolling.position = new Vector2(-1f - 15f * p, 0f); Frames(4); };
		// A method group, so each call searches again and sees enemies spawned since the last one.
		Func<ActIIIPonyEnemy[]> flying = GameObject.FindObjectsOfType<ActIIIPonyEnemy>;
		GameObject turret = Find("ProjectileEnemy(Clone)");
		// The null-conditional yields null until a projectile exists, and null < 0.5f is false, so
		// the wait continues until one is fired and passes x 0.5.
		Until(() => Find("Projectile(Clone)")?.transform.position.x < 0.5f);

		// X is pressed before the laser touches the first flying enemy; the hit is confirmed by
		// the whee sound.
		KeyDown(KeyCode.X);
		Trigger2D(Laser(), flying()[0].gameObject);
		Assert.True(Chapter1ScreensTests.Playing("whee"));
		at(0.55f);
		// Past progress 0.5 the FlyingEnemyStop entry has turned the shared spawner off.
		Assert.False(EnemySpawner.instance.enabled);
		at(0.65f);
		Until(() => flying().Any(e => e.isGlitchedEnemy));
		GameObject pony = Pony.instance.gameObject;
		Trigger2D(Laser(), flying().First(e => e.isGlitchedEnemy).gameObject);
		// Unity's overloaded == makes a destroyed pony compare equal to null; the turret found
		// earlier goes with it, yet the schedule still holds all four entries.
		Until(() => pony == null);
		Assert.True(turret == null);
		Assert.Equal(4, Find("Enemies").GetComponent<AdventureModeEnemies>().spawnSequence.Count);

		// Pony.instance is read again, so coin and goal are touched by the pony that replaced the
		// destroyed one.
		Trigger2D(Pony.instance.gameObject, Find("Coin"));
		Assert.True(Flag("coinFound"));
		Trigger2D(Pony.instance.gameObject, Find("GoalPost"));
		Assert.True(Chapter1ScreensTests.Playing("levelup"));
		Reach("WorldMap");
		Assert.True(GMPart5.levelSuccessFlag);
		// Leaving by BackButton returns to the map at once and clears the success flag that
		// reaching the goal had set.
		Go("CoinLevel");
		Click(Find("BackButton"));
		Assert.Equal("WorldMap", Current());
		Assert.False(GMPart5.levelSuccessFlag);

		// Lasers fixed from Level 1: the level's fresh pony, not the old one, fires.
		Go("Level1");
		Go("CoinLevel");
		// The event is raised while CoinLevel shows; the test then waits for Level1 to come back
		// before checking the pony there.
		GameManager.instance.CodeEvent("EnableLasers");
		Reach("Level1");
		Assert.True(Pony.instance.GetComponentInChildren<PonyHead>().lasersEnabled);
		Assert.Empty(errors);
	}

	[Fact]
	public void ExpWingsQuitPanelInvisibleNodes()
	{
		// Kept in a local so the builder can set its messageReceiver to the quit panel.
		DialogueSequence quit = Seq("QuitPanelPuzzle");
		Load5((map, _) =>
		{
			// The box starts hidden and holds the No button, the glitch and coords markers and the
			// quit portal.
			GameObject exp = Child(map, "ExpPuzzle"), bar = Button(exp, "expBar"), panel = Child(map, "QuitPanel"), box = Hidden(Child(panel, "box"));
			LevelUpPuzzle up = exp.AddComponent<LevelUpPuzzle>();
			Set(Find("GameManager").GetComponent<GMPart5>(), "levelUpPuzzle", up);
			Set(bar.AddComponent<LoadBar>(), "fill", Child(bar, "fill").transform);
			// MapNodeExp is a bare map child that serves as the current node before Level3.
			Child(map, "MapNodeExp");
			Screen("Level3");
			SetAll(up, ("particles", Add<ParticleSystem>(exp, "particles")), ("puzzle", Child(exp, "puzzle")), ("expBar", bar.GetComponent<LoadBar>()), ("levelText", Add<PITextMesh>(exp, "levelText")),
				("expText", Add<MeshRenderer>(exp, "expText").gameObject.AddComponent<PITextMesh>()), ("rewardText", Add<RainbowText>(exp, "rewardText").gameObject.AddComponent<PITextMesh>()), ("portal", Portal(exp, "ExpPortal").AddComponent<PuzzlePortal>()));

			quit.messageReceiver = panel;
			SetAll(panel.AddComponent<QuitPanelPuzzle>(), ("puzzleObject", box), ("noButton", Button(box, "NoButton")), ("buttonGlitch", Hidden(Child(box, "glitch"))), ("buttonCoords", Hidden(Child(box, "coords"))), ("portal", Portal(box, "QuitPortal").AddComponent<PuzzlePortal>()));
			Screen("ButtonPuzzle");
			// The Tutorial sequencer has an empty id, giving the story level a sequencer of its
			// own to wake.
			Sequencer(Screen("Tutorial"), Seq(""));

			// hiddenNode is given offsets -6 and 3 and a hidden found child; the puzzle reports
			// completion to the map.
			Hidden(Child(Child(map, "hiddenNode", -6f, 3f), "found"));
			SetAll(Add<InvisibleNodesPuzzle>(map, "InvisibleNodes"), ("onPuzzleCompleteReceiver", map), ("nodes", new List<Transform> { map.transform.Find("hiddenNode") }));
		}, Seq("ExpPuzzleSequence1"), Seq("ExpPuzzleSequence2"), quit);
		// Back from the exp level with a point, the bar waits for a press to open the portal.
		Go("WorldMap");
		// Set before Level3, so the success flagged next is credited to the exp node, which the
		// exp text 1 then shows.
		WorldMapController.instance.currentNode = Find("MapNodeExp").transform;
		Go("Level3");
		GMPart5.levelSuccessFlag = true;
		Go("WorldMap");
		Until(() => Find("expText").GetComponent<PITextMesh>().Text == "1");
		Until(() => Chapter1ScreensTests.Playing("adventure"));
		// The point alone does not open the portal; only the click on expBar does.
		Assert.DoesNotContain("open", Find("ExpPortal").GetComponentInChildren<Animator>().triggers);
		Click(Find("expBar"));
		Assert.Contains("open", Find("ExpPortal").GetComponentInChildren<Animator>().triggers);
		// A story level's own sequencer wakes after the map's; back on the map, the map's plays.
		Go("WorldMap");
		// One frame on each screen lets its sequencer start before the next switch.
		Frame();
		Go("Tutorial");
		Frame();
		// LevelUp must lead to wingsUnlocked and the text LEVEL 2 within 3 s.
		GameManager.instance.CodeEvent("LevelUp");
		RunFor(3f);
		Assert.True(Flag("wingsUnlocked"));
		Assert.Equal("LEVEL 2", Find("levelText").GetComponent<PITextMesh>().Text);

		Click(NodeButton("MapNodeQuitPanel"));
		// 0.3 s of frames let the quit panel open before NoButton is clicked.
		RunFor(0.3f);
		Click(Find("NoButton"));
		Assert.Contains("open", Find("QuitPortal").GetComponentInChildren<Animator>().triggers);
		Go("ButtonPuzzle");
		GameManager.instance.CodeEvent("ButtonPuzzleComplete");
		RunFor(0.5f);
		// Once the button puzzle is complete, GameObject.Find no longer sees coords.
		Assert.Null(Find("coords"));
		Click(Find("NoButton"));
		// The second No click removes the box and unlocks Section13.
		Assert.Null(Find("box"));
		Assert.True(Flag("Section13"));

		// Only the mouse position is set and no click is sent; resting over the node for 0.3 s
		// reveals found and sets Section9.
		SetMouse(Find("hiddenNode").transform.position);
		RunFor(0.3f);
		Assert.NotNull(Find("found"));
		Assert.True(Flag("Section9"));
		Assert.Empty(errors);
	}

	[Fact]
	public void StoryLevelsLoueyAndFinalPortal()
	{
		GameObject louey = null, portal = null;
		Load5((map, _) =>
		{
			// Bare screens that serve only as switch targets.
			foreach (string id in new[] { "PBreak", "PBreak2", "Portal" }) Screen(id);
			GameObject t = Screen("Tutorial"), l4 = Screen("Level4"), l5 = Screen("Level5"), fin = Screen("FinalLevel"), tutorial = Hidden(Child(l5, "tutorialObj"));
			Set(t.AddComponent<ActIIITutorialScreen>(), "speechBubble", Child(t, "bubble"));
			Sequencer(t, Seq("", "OnMalfunctioningFlagComplete"));
			Level4Screen s4 = l4.AddComponent<Level4Screen>();
			// Each listed field gets a child of the same name.
			foreach (string f in new[] { "sun", "hills", "ground", "glitchedGround", "tutorial", "jesusText", "jesusSavedText", "sky" }) Set(s4, f, Child(l4, f));
			Sequencer(l4, Seq(""));

			AdventureModeLevel level = Level(l5);
			Level5Screen s5 = l5.AddComponent<Level5Screen>();
			Sequencer(l5, Seq(""));
			(louey = Child(l5, "IngameLouey")).AddComponent<LerpPosition>();
			// The collider starts off; the test waits for it to come on before firing the laser.
			louey.AddComponent<BoxCollider2D>().enabled = false;
			Add<SpriteRenderer>(louey, "Louey");
			Set(Add<DialogueAnimation>(tutorial, "louey"), "targetText", Add<TypedText>(tutorial, "text"));
			Set(louey.AddComponent<IngameLouey>(), "level5Screen", s5);
			// enemies is read back from the level with Get, and the spawner search includes
			// inactive children.
			SetAll(s5, ("hillsBG", Child(l5, "hills")), ("skyBG", Child(l5, "skyBG")), ("tutorialObj", tutorial), ("level", level), ("enemies", Get(level, "enemies")), ("enemySpawner", l5.GetComponentInChildren<EnemySpawner>(true)), ("loueyObj", louey.GetComponent<IngameLouey>()), ("deathParticles", Add<ParticleSystem>(l5, "death")));

			Sequencer(fin, Seq("FinalLevelSequence"), Seq("PortalSequence", "PortalOpen"));
			(portal = Hidden(Portal(fin, "FinalPortal"))).AddComponent<MenuItem>();
			Add<BinaryColumn>(portal, "Binary");
			// The devil starts disabled; FinalLevel is expected to enable it and show the portal.
			SetAll(fin.AddComponent<FinalAdventureLevelScreen>(), ("devilFace", Add<SatanBossEnemy>(fin, "devil").gameObject), ("portal", portal), ("scrollingBG", Child(fin, "bg")));
			fin.GetComponentInChildren<SatanBossEnemy>(true).enabled = false;
		});
		// Tutorial hit with MalfunctioningFlag must move on to PBreak, and Level4 hit with
		// GlitchedFlag to PBreak2.
		foreach (var (level, flag, next) in new[] { ("Tutorial", "MalfunctioningFlag", "PBreak"), ("Level4", "GlitchedFlag", "PBreak2") })
		{
			Go(level);
			// SendMessage calls OnPonyCollision on the level's components with a fresh root object
			// named after the flag.
			Find(level).SendMessage("OnPonyCollision", Child(null, flag));
			Reach(next);
		}

		Go("Level5");
		Find("Level5").SendMessage("OnPonyCollision", Child(null, "LoueySequenceTrigger"));
		// Allows 10 s for the IngameLouey collider to switch on.
		Until(() => louey.GetComponent<Collider2D>().enabled, 10f);
		KeyDown(KeyCode.X);
		Trigger2D(Laser(), louey);
		Reach("Portal");

		Go("FinalLevel");
		Until(() => portal.activeSelf);
		Assert.True(Find("devil").GetComponent<SatanBossEnemy>().enabled);
		Click(portal);
		// Clicking the portal must end in game_PART6 being loaded.
		Until(() => Application.loadedLevelName == "game_PART6");
		Assert.Empty(errors);
	}

	[Fact]
	public void AdventureModeRevealAndPortal()
	{
		Load5((map, _) =>
		{
			GameObject start = Find("Start"), ss = Child(start, "StartScreen"), buttons = Child(ss, "falseButtons"), face = Child(ss, "staticFace");
			// falseButtons starts kinematic; clicking Options must turn that off.
			buttons.AddComponent<Rigidbody2D>().isKinematic = true;
			Button(buttons, "Options");
			face.AddComponent<BoxCollider2D>();
			SetAll(ss.AddComponent<AdventureStartScreen>(), ("adventureModeItem", Button(start, "AdventureMode").AddComponent<RainbowText>().gameObject), ("falseButtons", buttons), ("leftParticles", Add<ParticleSystem>(ss, "l")), ("rightParticles", ss.GetComponentInChildren<ParticleSystem>()),
				("dialogue", Add<TypedText>(ss, "devilText")), ("objectsToDeactivate", new List<GameObject> { Child(ss, "logo") }), ("staticDevilFace", face), ("devilFace", Add<PISpriteRenderer>(ss, "devil")),
				("adventureModePointer", Add<Rigidbody2D>(start, "pointer")), ("portal", Portal(start, "AdventurePortal").AddComponent<PuzzlePortal>()));
		});
		Click(Find("Options"));
		Assert.False(Find("falseButtons").GetComponent<Rigidbody2D>().isKinematic);
		// Allows up to 40 s for the devil text to reach SO HAVE I.
		Assert.Contains("SO HAVE I", Lines("devilText", 40f));
		Click(Find("AdventureMode"));
		Assert.Contains("open", Find("AdventurePortal").GetComponentInChildren<Animator>().triggers);
		Assert.Empty(errors);
	}
}
