using System;
using System.Collections.Generic;
using System.Linq;
using DesignTools;
using MenuGeneric;
using UnityEngine;
using Xunit;
using static PonyRunnerTests;
using static UnityEngine.EngineHost;

public class AdventureTests
{
	static T Add<T>(GameObject parent, string name, float x = 0f, float y = 0f) where T : Component => Child(parent, name, x, y).AddComponent<T>();
	static GameObject Prefab(GameObject parent, string name) => parent == null ? CreatePrefab(null, name) : CreatePrefabChild(parent, name);
	static GameObject Find(string name) => GameObject.Find(name);
	static void Go(string screen) => ScreenSwitcher.instance.SwitchToScreen(screen);
	static bool Flag(string flag) => GameManager.progressFlags[flag];
	static bool Playing(string clip) => Chapter1ScreensTests.Playing(clip);
	static void SetAll(object target, params (string, object)[] fields) { foreach (var (f, v) in fields) Set(target, f, v); }
	static DialogueSequence Seq(string id, string message = "") => new DialogueSequence { sequenceID = id, sequence = new List<DialogueEntry> { new DialogueEntry { messageID = message, waitTime = 0.1f } } };
	static void Sequencer(GameObject go, params DialogueSequence[] sequences) => Set(go.AddComponent<DialogueSequencer>(), "sequences", sequences.ToList());

	static GameObject Button(GameObject parent, string name, float x = 0f, float y = 0f)
	{
		GameObject go = Child(parent, name, x, y);
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<MenuItem>();
		return go;
	}

	static GameObject Portal(GameObject parent, string name, float x)
	{
		GameObject portal = Child(parent, name, x, -3f);
		portal.AddComponent<BoxCollider2D>();
		Add<Animator>(portal, "anim");
		return portal;
	}

	static WorldMapController.MapNode Node(GameObject section, string name, float x, string level = "", int unlocks = -1)
	{
		Button(Child(section, name, x), "NodeButton");
		return new WorldMapController.MapNode { node = section.transform.Find(name), levelScreen = level, unlocksSection = unlocks >= 0, section = (GMPart5.UnlockableMapSection)Math.Max(unlocks, 0) };
	}

	/// <summary>Chapter 5's scene: core objects, the Start and CoinLevel screens, and the world map with its sequences.</summary>
	static void Load5(Action<GameObject, GameObject> more, params DialogueSequence[] sequences)
	{
		Reset();
		PauseMenu.paused = false;
		GMPart5.levelSuccessFlag = false;
		RegisterScene("game_PART5", () =>
		{
			Child(null, "Main Camera").AddComponent<Camera>().tag = "MainCamera";
			Child(null, "GameManager").AddComponent<GMPart5>();
			Set(Add<ScreenEffects>(null, "ScreenEffects"), "flashOverlay", Hidden(Child(null, "flashOverlay")));
			Child(null, "AudioController").AddComponent<AudioController>();
			Child(null, "Cursor").AddComponent<Cursor>();
			GameObject tickets = Child(null, "TicketManager"), hand = Child(tickets, "Hand");
			Add<Animator>(Child(hand, "ticket_hand_left"), "handanim");
			Set(tickets.AddComponent<TicketManager>(), "handAnim", hand);
			Child(Add<ScreenSwitcher>(null, "ScreenSwitcher").gameObject, "Start");

			GameObject screen = Screen("WorldMap");
			TypedText dialogue = Add<TypedText>(screen, "dialogue");
			SetAll(screen.AddComponent<WorldMapScreen>(), ("dialogue", dialogue), ("rainParticles", Add<ParticleSystem>(screen, "rain")), ("coinText", Hidden(Child(screen, "coinText"))));
			DialogueSequence intro = Seq("WorldMapIntro");
			intro.sequence[0].typedText = dialogue;
			intro.sequence[0].dialogueText = "WELCOME";
			Sequencer(screen, sequences.Append(intro).ToArray());
			Add<Animator>(screen, "MapPony").gameObject.AddComponent<WorldMapPony>();
			WorldMapController map = Add<WorldMapController>(screen, "Map");
			for (int i = 1; i <= 13; i++) map.mapSections.Add(Child(map.gameObject, "Section" + i));
			GameObject s1 = map.mapSections[0];
			Set(map, "nodes", new List<WorldMapController.MapNode> { Node(s1, "MapNodeStart", 0f), Node(s1, "MapNodeCoin", 4f, "CoinLevel", 1), Node(s1, "MapNodeQuitPanel", -4f), Node(map.mapSections[1], "BoatMapNode", 6f) });
			map.currentNode = s1.transform.GetChild(0);
			more(screen, Screen("CoinLevel"));
		});
		Application.LoadLevel("game_PART5");
		Frame();
	}

	static GameObject NodeButton(string node) => Find(node).transform.Find("NodeButton").gameObject;

	static GameObject Enemy(string name, bool glitched)
	{
		GameObject enemy = Prefab(null, name);
		enemy.AddComponent<BoxCollider2D>();
		enemy.AddComponent<AnimatingEffectSprite>();
		enemy.AddComponent<AdventureModeCollisionObject>();
		enemy.AddComponent<ActIIIPonyEnemy>().isGlitchedEnemy = glitched;
		return enemy;
	}

	static GameObject Turret()
	{
		GameObject turret = Prefab(null, "ProjectileEnemy"), arm = Prefab(turret, "arm"), projectile = Prefab(null, "Projectile");
		turret.AddComponent<BoxCollider2D>();
		Prefab(turret, "body").AddComponent<Animator>().gameObject.AddComponent<SpriteRenderer>();
		arm.AddComponent<PISpriteRenderer>();
		projectile.AddComponent<BaseProjectile>();
		Prefab(projectile, "trail").AddComponent<ParticleSystem>();
		SetAll(turret.AddComponent<ProjectileEnemy>(), ("arm", arm.transform), ("armParticles", Prefab(arm, "particles").AddComponent<ParticleSystem>()), ("projectilePrefab", projectile));
		return turret;
	}

	/// <summary>
	/// An adventure level: the pony prefab at (-4, -2) with its laser; the level scrolls 10 units a
	/// second with a coin 7, a gate 10 and the goal post 20 units ahead; the bar, the back button, the enemies.
	/// </summary>
	static AdventureModeLevel Level(GameObject screen, params (SpawnEntryType, float)[] schedule)
	{
		GameObject prefab = Prefab(null, "Pony"), scrolling = Child(screen, "ScrollingLevel"), goal = null;
		prefab.transform.position = new Vector3(-4f, -2f, 0f);
		prefab.AddComponent<BoxCollider2D>();
		prefab.AddComponent<Pony>();
		PonyHead head = Prefab(prefab, "head").AddComponent<PonyHead>();
		head.laserAnim = Prefab(head.gameObject, "laser").AddComponent<Animator>();
		head.laserAnim.gameObject.AddComponent<BoxCollider2D>();
		head.secondaryLaser = Prefab(head.gameObject, "laser2");

		AdventureModeLevel level = screen.AddComponent<AdventureModeLevel>();
		ScrollingScenery scenery = scrolling.AddComponent<ScrollingScenery>();
		SetAll(scenery, ("fixedStartPosition", false), ("scrollSpeed", -10f), ("screenWidth", 100f));
		foreach (var (name, x) in new[] { ("Coin", 3f), ("Gate", 6f), ("GoalPost", 16f) })
		{
			(goal = Child(scrolling, name, x, -2f)).AddComponent<BoxCollider2D>();
			goal.AddComponent<AdventureModeCollisionObject>();
		}
		ProgressBar bar = Add<ProgressBar>(screen, "bar");
		Set(bar, "pointer", Child(bar.gameObject, "pointer").transform);
		Button(screen, "BackButton", 6f, 4f);

		EnemySpawner spawner = Add<EnemySpawner>(screen, "EnemySpawner");
		Set(spawner, "adventureMode", true);
		spawner.enemyObject = Enemy("FlyingEnemy", false);
		spawner.glitchedEnemyObject = Enemy("GlitchedEnemy", true);
		AdventureModeEnemies enemies = Add<AdventureModeEnemies>(screen, "Enemies");
		SetAll(enemies, ("flyingEnemySpawner", spawner), ("projectileEnemyPrefab", Turret()));
		enemies.spawnSequence = schedule.Select(e => new EnemySpawnEntry { entryType = e.Item1, levelProgress = e.Item2 }).ToList();
		SetAll(level, ("ponyPrefab", prefab), ("pony", Child(screen, "Pony", -4f, -2f)), ("scrollingLevel", scrolling), ("enemies", enemies), ("goalPost", goal), ("progressBar", bar), ("enableLasers", true));
		return level;
	}

	static GameObject Laser() => Pony.instance.GetComponentInChildren<PonyHead>().laserAnim.gameObject;

	[Fact]
	public void WorldMapIntroPlaysOnceThePonyEntersALevelItsWinUnlocksTheBoatThatSpendsTheCoin()
	{
		Load5((map, level) => { });
		Go("WorldMap");
		Assert.Null(Find("Section1"));
		Assert.Contains("WELCOME", Lines("dialogue", 2f));
		Assert.True(Flag("Section1"));
		Assert.True(Playing("adventure"));

		// The map moves beneath the pony until the coin node is under it, then enters the level.
		Transform pony = Find("MapPony").transform, node = Find("MapNodeCoin").transform, mapObject = Find("Map").transform;
		Click(NodeButton("MapNodeCoin"));
		Assert.True(pony.GetComponent<Animator>().GetBool("walking"));
		Assert.True(RunUntil(() => Current() == "CoinLevel", 2f));
		Assert.Equal((Vector2)pony.position, (Vector2)node.position);
		Assert.False(Flag("Section2"));

		GameManager.progressFlags["coinFound"] = GMPart5.levelSuccessFlag = true;
		Go("WorldMap");
		Assert.True(Flag("Section2"));
		Assert.Equal(new[] { "" }, Lines("dialogue", 1f));

		Click(NodeButton("BoatMapNode"));
		RunFor(4f);
		Assert.True(mapObject.position.x > 10f);
		RunFor(15f);
		Assert.True(Flag("coinSpent"));
		Assert.True(TicketManager.instance.IsTicketFound(14));
		Assert.Equal(-6f, mapObject.position.x, 3);
		Assert.Empty(errors);
	}

	[Fact]
	public void LevelRunsToTheGoalAsTheBarFillsAGateResetsItTheCoinIsFoundBackLeaves()
	{
		Load5((map, screen) => Level(screen, (SpawnEntryType.FlyingEnemyStart, 0.1f)));
		Go("CoinLevel");
		Transform pointer = Find("pointer").transform, scrolling = Find("ScrollingLevel").transform;
		RunFor(0.5f);
		// About a quarter of the way, with the flying enemies started.
		Assert.InRange(pointer.localPosition.x, -3f, -2.3f);
		Assert.True(EnemySpawner.instance.enabled);

		GameObject pony = Pony.instance.gameObject;
		Trigger2D(pony, Find("Gate"));
		Frame();
		Assert.True(pony == null);
		Assert.True(scrolling.position.x > -0.5f);
		Assert.False(EnemySpawner.instance.enabled);
		Assert.Single(Find("Enemies").GetComponent<AdventureModeEnemies>().spawnSequence);

		Trigger2D(Pony.instance.gameObject, Find("Coin"));
		Frame();
		Assert.True(Flag("coinFound"));
		Assert.Null(Find("Coin"));

		Trigger2D(Pony.instance.gameObject, Find("GoalPost"));
		Assert.True(Playing("levelup"));
		Assert.True(RunUntil(() => Current() == "WorldMap", 1f));
		Assert.True(GMPart5.levelSuccessFlag);

		Go("CoinLevel");
		Click(Find("BackButton"));
		Assert.Equal("WorldMap", Current());
		Assert.False(GMPart5.levelSuccessFlag);
		Assert.Empty(errors);
	}

	[Fact]
	public void ScheduleRunsFlyingEnemiesAndATurretLasersKillEnemiesAGlitchedOneResetsTheLevel()
	{
		Load5((map, screen) => Level(screen, (SpawnEntryType.FlyingEnemyStart, 0.05f), (SpawnEntryType.ProjectileEnemySpawn, 0.1f), (SpawnEntryType.FlyingEnemyStop, 0.5f), (SpawnEntryType.AllGlitchedEnemiesStart, 0.6f)));
		Go("CoinLevel");
		Transform scrolling = Find("ScrollingLevel").transform;
		scrolling.GetComponent<ScrollingScenery>().enabled = false;
		// The level put at a progress from 0 (start) to 1 (goal post).
		Action<float> at = p => { scrolling.position = new Vector2(-1f - 19f * p, 0f); Frames(4); };
		Func<ActIIIPonyEnemy[]> flying = () => Find("CoinLevel").GetComponentsInChildren<ActIIIPonyEnemy>();

		at(0.07f);
		Assert.True(RunUntil(() => flying().Length > 0, 1.5f));
		KeyDown(KeyCode.X);
		ActIIIPonyEnemy shot = flying()[0];
		Trigger2D(Laser(), shot.gameObject);
		Assert.False(shot.GetComponent<Collider2D>().enabled);
		Assert.True(Playing("whee"));

		at(0.2f);
		GameObject turret = Find("ProjectileEnemy(Clone)");
		Assert.InRange(turret.transform.position.x, 9f, 10f);
		Assert.True(RunUntil(() => Find("Projectile(Clone)") != null, 3.5f));
		Transform projectile = Find("Projectile(Clone)").transform;
		Func<float> distance = () => Vector2.Distance(projectile.position, Pony.instance.transform.position);
		float before = distance();
		RunFor(0.2f);
		Assert.True(distance() < before - 0.5f);

		at(0.55f);
		Assert.False(EnemySpawner.instance.enabled);
		at(0.65f);
		Assert.True(RunUntil(() => flying().Any(e => e.isGlitchedEnemy), 4f));
		GameObject pony = Pony.instance.gameObject;
		Trigger2D(Laser(), flying().First(e => e.isGlitchedEnemy).gameObject);
		Assert.True(RunUntil(() => pony == null, 1f));
		Assert.True(turret == null);
		Assert.Equal(0f, scrolling.position.x);
		Assert.Empty(errors);
	}

	[Fact]
	public void ExpLevelUpUnlocksWingsTheQuitPanelAndTheInvisibleNodesComplete()
	{
		DialogueSequence quit = Seq("QuitPanelPuzzle");
		Transform fill = null;
		Load5((map, _) =>
		{
			GameObject exp = Child(map, "ExpPuzzle"), bar = Child(exp, "expBar");
			LevelUpPuzzle up = exp.AddComponent<LevelUpPuzzle>();
			Set(Find("GameManager").GetComponent<GMPart5>(), "levelUpPuzzle", up);
			Set(bar.AddComponent<LoadBar>(), "fill", fill = Child(bar, "fill").transform);
			bar.AddComponent<BoxCollider2D>();
			SetAll(up, ("puzzle", Child(exp, "puzzle")), ("expBar", bar.GetComponent<LoadBar>()), ("particles", Add<ParticleSystem>(exp, "particles")), ("levelText", Add<PITextMesh>(exp, "levelText")),
				("expText", Add<MeshRenderer>(exp, "expText").gameObject.AddComponent<PITextMesh>()), ("rewardText", Add<RainbowText>(exp, "rewardText").gameObject.AddComponent<PITextMesh>()), ("portal", Portal(exp, "ExpPortal", 0f).AddComponent<PuzzlePortal>()));

			GameObject panel = Child(map, "QuitPanel"), box = Hidden(Child(panel, "box"));
			quit.messageReceiver = panel;
			SetAll(panel.AddComponent<QuitPanelPuzzle>(), ("puzzleObject", box), ("noButton", Button(box, "NoButton", 0f, -1f)), ("buttonGlitch", Hidden(Child(box, "glitch"))), ("buttonCoords", Hidden(Child(box, "coords"))), ("portal", Portal(box, "QuitPortal", 3f).AddComponent<PuzzlePortal>()));
			Screen("ButtonPuzzle");

			Hidden(Child(Child(map, "hiddenNode", -6f, 3f), "found"));
			SetAll(Add<InvisibleNodesPuzzle>(map, "InvisibleNodes"), ("onPuzzleCompleteReceiver", map), ("nodes", new List<Transform> { map.transform.Find("hiddenNode") }));
		}, Seq("ExpPuzzleSequence2"), quit);
		GameManager.progressFlags["Section1"] = true;
		Go("CoinLevel");
		GameManager.instance.CodeEvent("LevelUp");
		RunFor(3f);
		Assert.True(Flag("wingsUnlocked"));
		Assert.Equal("LEVEL 2", Find("levelText").GetComponent<TextMesh>().text);
		Assert.Equal(1f, fill.localScale.x);

		Click(NodeButton("MapNodeQuitPanel"));
		RunFor(0.3f);
		Click(Find("NoButton"));
		Assert.Contains("open", Find("QuitPortal").GetComponentInChildren<Animator>().triggers);
		Assert.NotNull(Find("coords"));
		Go("ButtonPuzzle");
		GameManager.instance.CodeEvent("ButtonPuzzleComplete");
		RunFor(0.5f);
		Assert.Null(Find("coords"));
		Click(Find("NoButton"));
		Assert.Null(Find("box"));
		Assert.True(Flag("Section13"));

		SetMouse(Find("hiddenNode").transform.position);
		RunFor(0.3f);
		Assert.NotNull(Find("found"));
		Assert.True(Flag("Section9"));
		Assert.Empty(errors);
	}

	[Fact]
	public void StoryLevelsBreakAtTheirFlagsLoueyFallsToTheLaserAndTheFinalPortalLeadsToPart6()
	{
		GameObject sky = null, louey = null, portal = null;
		Load5((map, _) =>
		{
			foreach (string id in new[] { "PBreak", "PBreak2", "Portal" }) Screen(id);
			GameObject t = Screen("Tutorial"), l4 = Screen("Level4"), l5 = Screen("Level5"), fin = Screen("FinalLevel");
			Set(t.AddComponent<ActIIITutorialScreen>(), "speechBubble", Child(t, "bubble"));
			Sequencer(t, Seq("Flag", "OnMalfunctioningFlagComplete"));
			Level4Screen s4 = l4.AddComponent<Level4Screen>();
			foreach (string f in new[] { "sky", "sun", "hills", "ground", "glitchedGround", "tutorial", "jesusText", "jesusSavedText" }) Set(s4, f, Child(l4, f));
			sky = l4.transform.Find("sky").gameObject;
			Sequencer(l4, Seq("Glitched"));

			AdventureModeLevel level = Level(l5);
			Level5Screen s5 = l5.AddComponent<Level5Screen>();
			Sequencer(l5, Seq("Louey"));
			(louey = Child(l5, "IngameLouey", 12f)).AddComponent<LerpPosition>();
			louey.AddComponent<BoxCollider2D>().enabled = false;
			Add<SpriteRenderer>(louey, "Louey");
			GameObject tutorial = Hidden(Child(l5, "tutorialObj"));
			Set(Add<DialogueAnimation>(tutorial, "louey"), "targetText", Add<TypedText>(tutorial, "text"));
			Set(louey.AddComponent<IngameLouey>(), "level5Screen", s5);
			AdventureModeEnemies enemies = (AdventureModeEnemies)Get(level, "enemies");
			SetAll(s5, ("hillsBG", Child(l5, "hills")), ("skyBG", Child(l5, "skyBG")), ("tutorialObj", tutorial), ("level", level), ("enemies", enemies), ("enemySpawner", Get(enemies, "flyingEnemySpawner")), ("loueyObj", louey.GetComponent<IngameLouey>()), ("deathParticles", Add<ParticleSystem>(l5, "death")));

			Sequencer(fin, Seq("FinalLevelSequence"), Seq("PortalSequence", "PortalOpen"));
			(portal = Hidden(Portal(fin, "FinalPortal", 0f))).AddComponent<MenuItem>();
			Add<BinaryColumn>(portal, "Binary");
			Add<SatanBossEnemy>(fin, "devil").enabled = false;
			SetAll(fin.AddComponent<FinalAdventureLevelScreen>(), ("devilFace", fin.transform.Find("devil").gameObject), ("portal", portal), ("scrollingBG", Child(fin, "bg")));
		});
		Go("Tutorial");
		Find("Tutorial").SendMessage("OnPonyCollision", Child(null, "MalfunctioningFlag"));
		Assert.True(RunUntil(() => Current() == "PBreak", 1f));
		Go("Level4");
		Find("Level4").SendMessage("OnPonyCollision", Child(null, "GlitchedFlag"));
		Assert.True(RunUntil(() => Current() == "PBreak2", 8f));
		Assert.False(sky.activeSelf);

		Go("Level5");
		Find("Level5").SendMessage("OnPonyCollision", Child(null, "LoueySequenceTrigger"));
		Assert.True(RunUntil(() => louey.GetComponent<Collider2D>().enabled, 10f));
		KeyDown(KeyCode.X);
		Trigger2D(Laser(), louey);
		Assert.True(RunUntil(() => Current() == "Portal", 8f));
		Assert.False(louey.activeSelf);

		Go("FinalLevel");
		Assert.True(RunUntil(() => portal.activeSelf, 1f));
		Assert.True(Find("devil").GetComponent<SatanBossEnemy>().enabled);
		Click(portal);
		Assert.True(RunUntil(() => Application.loadedLevelName == "game_PART6", 3f));
		Assert.Empty(errors);
	}

	[Fact]
	public void FalseMenuButtonsFallTheDevilIntroducesAdventureModeAndItsButtonOpensThePortal()
	{
		Load5((map, _) =>
		{
			GameObject start = Find("Start"), ss = Child(start, "StartScreen"), buttons = Child(ss, "falseButtons"), face = Child(ss, "staticFace");
			buttons.AddComponent<Rigidbody2D>().isKinematic = true;
			Button(buttons, "Options", 0f, 1f);
			face.AddComponent<BoxCollider2D>();
			SetAll(ss.AddComponent<AdventureStartScreen>(), ("adventureModeItem", Button(start, "AdventureMode", 0f, -1f)), ("falseButtons", buttons), ("leftParticles", Add<ParticleSystem>(ss, "l")), ("rightParticles", Add<ParticleSystem>(ss, "r")),
				("dialogue", Add<TypedText>(ss, "devilText")), ("objectsToDeactivate", new List<GameObject> { Child(ss, "logo") }), ("staticDevilFace", face), ("devilFace", Hidden(Child(ss, "devil")).AddComponent<PISpriteRenderer>()),
				("adventureModePointer", Add<Rigidbody2D>(start, "pointer")), ("portal", Portal(start, "AdventurePortal", 3f).AddComponent<PuzzlePortal>()));
			Find("AdventureMode").AddComponent<RainbowText>();
		});
		Click(Find("Options"));
		Assert.False(Find("falseButtons").GetComponent<Rigidbody2D>().isKinematic);
		Assert.False(Find("Options").GetComponent<Collider2D>().enabled);
		Assert.Contains("ADVENTURE MODE IS A GAME DESIGN REVOLUTION", Lines("devilText", 40f));
		Assert.Null(Find("logo"));
		Click(Find("AdventureMode"));
		Assert.Contains("open", Find("AdventurePortal").GetComponentInChildren<Animator>().triggers);
		Assert.False(Find("pointer").GetComponent<Rigidbody2D>().isKinematic);
		Assert.Empty(errors);
	}
}
