using System;
using System.Linq;
using DesignTools;
using MenuGeneric;
using UnityEngine;
using Xunit;
using static PonyRunnerTests;

public class AdventureTests
{
	internal static DialogueSequence Seq(string id, params string[] messages) => new DialogueSequence { sequenceID = id, sequence = messages.Select(m => new DialogueEntry { messageID = m, waitTime = 0.1f }).ToList() };

	internal static void Sequencer(GameObject go, params DialogueSequence[] sequences) => EngineHost.Set(go.AddComponent<DialogueSequencer>(), "sequences", sequences.ToList());

	internal static GameObject Button(GameObject parent, string name, float x = 0f, float y = 0f)
	{
		GameObject go = Child(parent, name, x, y);
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<MenuItem>();
		return go;
	}

	/// <summary>A map node at (x, y) on the section, with its button; entered as the level's screen.</summary>
	private static WorldMapController.MapNode Node(GameObject section, string name, float x, string level = "", int unlocks = -1)
	{
		GameObject node = Child(section, name, x, 0f);
		Button(node, "NodeButton");
		return new WorldMapController.MapNode { node = node.transform, levelScreen = level, unlocksSection = unlocks >= 0, section = (GMPart5.UnlockableMapSection)Math.Max(unlocks, 0) };
	}

	/// <summary>Chapter 5's scene: its core objects, the Start screen and the world map, whose intro types on the dialogue.</summary>
	internal static void Load5(Action<GameObject> more)
	{
		EngineHost.Reset();
		PauseMenu.paused = false;
		GMPart5.levelSuccessFlag = false;
		EngineHost.RegisterScene("game_PART5", () =>
		{
			Child(null, "Main Camera").AddComponent<Camera>().tag = "MainCamera";
			Child(null, "GameManager").AddComponent<GMPart5>();
			ScreenEffects effects = Child(null, "ScreenEffects").AddComponent<ScreenEffects>();
			EngineHost.Set(effects, "flashOverlay", Hidden(Child(effects.gameObject, "flashOverlay")));
			Child(null, "AudioController").AddComponent<AudioController>();
			Child(null, "Cursor").AddComponent<Cursor>();
			GameObject tickets = Child(null, "TicketManager");
			GameObject hand = Child(tickets, "Hand");
			Child(Child(hand, "ticket_hand_left"), "handanim").AddComponent<Animator>();
			EngineHost.Set(tickets.AddComponent<TicketManager>(), "handAnim", hand);
			Child(Child(null, "ScreenSwitcher").AddComponent<ScreenSwitcher>().gameObject, "Start");

			GameObject screen = Screen("WorldMap");
			WorldMapScreen map = screen.AddComponent<WorldMapScreen>();
			TypedText dialogue = Child(screen, "dialogue").AddComponent<TypedText>();
			EngineHost.Set(map, "dialogue", dialogue);
			EngineHost.Set(map, "rainParticles", Child(screen, "rain").AddComponent<ParticleSystem>());
			EngineHost.Set(map, "coinText", Hidden(Child(screen, "coinText")));
			DialogueSequence intro = Seq("WorldMapIntro", "");
			intro.sequence[0].typedText = dialogue;
			intro.sequence[0].dialogueText = "WELCOME";
			Sequencer(screen, intro);
			Child(screen, "MapPony").AddComponent<Animator>().gameObject.AddComponent<WorldMapPony>();
			WorldMapController controller = Child(screen, "Map").AddComponent<WorldMapController>();
			for (int i = 1; i <= 13; i++) controller.mapSections.Add(Child(controller.gameObject, "Section" + i));
			EngineHost.Set(controller, "nodes", new[] { Node(controller.mapSections[0], "MapNodeStart", 0f), Node(controller.mapSections[0], "MapNodeCoin", 4f, "CoinLevel", 1), Node(controller.mapSections[1], "BoatMapNode", 6f) }.ToList());
			controller.currentNode = controller.mapSections[0].transform.GetChild(0);
			more(Screen("CoinLevel"));
		});
		Application.LoadLevel("game_PART5");
		EngineHost.Frame();
	}

	private static GameObject Prefab(GameObject parent, string name)
	{
		return parent == null ? EngineHost.CreatePrefab(null, name) : EngineHost.CreatePrefabChild(parent, name);
	}

	private static GameObject Enemy(string name, bool glitched)
	{
		GameObject enemy = Prefab(null, name);
		enemy.AddComponent<BoxCollider2D>();
		enemy.AddComponent<AnimatingEffectSprite>();
		enemy.AddComponent<AdventureModeCollisionObject>();
		enemy.AddComponent<ActIIIPonyEnemy>().isGlitchedEnemy = glitched;
		return enemy;
	}

	/// <summary>The turret prefab: body, arm with hand and particles, and the projectile it fires.</summary>
	private static GameObject Turret()
	{
		GameObject turret = Prefab(null, "ProjectileEnemy");
		turret.AddComponent<BoxCollider2D>();
		Prefab(turret, "body").AddComponent<Animator>().gameObject.AddComponent<SpriteRenderer>();
		GameObject arm = Prefab(turret, "arm");
		arm.AddComponent<PISpriteRenderer>();
		GameObject projectile = Prefab(null, "Projectile");
		projectile.AddComponent<BoxCollider2D>();
		projectile.AddComponent<AdventureModeCollisionObject>();
		projectile.AddComponent<BaseProjectile>();
		Prefab(projectile, "trail").AddComponent<ParticleSystem>();
		ProjectileEnemy enemy = turret.AddComponent<ProjectileEnemy>();
		EngineHost.Set(enemy, "arm", arm.transform);
		EngineHost.Set(enemy, "hand", Prefab(arm, "hand").transform);
		EngineHost.Set(enemy, "armParticles", Prefab(arm, "particles").AddComponent<ParticleSystem>());
		EngineHost.Set(enemy, "projectilePrefab", projectile);
		return turret;
	}

	/// <summary>
	/// An adventure level on the screen: the pony prefab at (-4, -2) with its laser, the level scrolling
	/// 10 units a second with a coin 7, a gate 10 and the goal post 20 units ahead, the bar, the back
	/// button, and the enemies with their schedule.
	/// </summary>
	internal static AdventureModeLevel Level(GameObject screen, params (SpawnEntryType type, float at)[] schedule)
	{
		GameObject prefab = Prefab(null, "Pony");
		prefab.transform.position = new Vector3(-4f, -2f, 0f);
		prefab.AddComponent<BoxCollider2D>();
		prefab.AddComponent<Pony>();
		PonyHead head = Prefab(prefab, "head").AddComponent<PonyHead>();
		head.laserAnim = Prefab(head.gameObject, "laser").AddComponent<Animator>();
		head.laserAnim.gameObject.AddComponent<BoxCollider2D>();
		head.secondaryLaser = Prefab(head.gameObject, "laser2");

		AdventureModeLevel level = screen.AddComponent<AdventureModeLevel>();
		GameObject scrolling = Child(screen, "ScrollingLevel");
		ScrollingScenery scenery = scrolling.AddComponent<ScrollingScenery>();
		EngineHost.Set(scenery, "fixedStartPosition", false);
		EngineHost.Set(scenery, "scrollSpeed", -10f);
		scenery.screenWidth = 100f;
		GameObject goal = null;
		foreach (var (name, x) in new[] { ("Coin", 3f), ("Gate", 6f), ("GoalPost", 16f) })
		{
			(goal = Child(scrolling, name, x, -2f)).AddComponent<BoxCollider2D>();
			goal.AddComponent<AdventureModeCollisionObject>();
		}
		ProgressBar bar = Child(screen, "bar").AddComponent<ProgressBar>();
		EngineHost.Set(bar, "pointer", Child(bar.gameObject, "pointer").transform);
		Button(screen, "BackButton", 6f, 4f);

		EnemySpawner spawner = Child(screen, "EnemySpawner").AddComponent<EnemySpawner>();
		EngineHost.Set(spawner, "adventureMode", true);
		spawner.enemyObject = Enemy("FlyingEnemy", false);
		spawner.glitchedEnemyObject = Enemy("GlitchedEnemy", true);
		AdventureModeEnemies enemies = Child(screen, "Enemies").AddComponent<AdventureModeEnemies>();
		EngineHost.Set(enemies, "flyingEnemySpawner", spawner);
		EngineHost.Set(enemies, "projectileEnemyPrefab", Turret());
		enemies.spawnSequence = schedule.Select(e => new EnemySpawnEntry { entryType = e.type, levelProgress = e.at }).ToList();

		foreach (var (field, value) in new (string, object)[] { ("ponyPrefab", prefab), ("pony", Child(screen, "Pony", -4f, -2f)), ("scrollingLevel", scrolling), ("enemies", enemies), ("goalPost", goal), ("progressBar", bar) })
		{
			EngineHost.Set(level, field, value);
		}
		return level;
	}

	private static bool Found(int ticket) => TicketManager.instance.IsTicketFound(ticket);

	[Fact]
	public void WorldMapIntroPlaysOnceThePonyEntersALevelAndItsWinUnlocksTheBoatThatSpendsTheCoin()
	{
		Load5(_ => { });
		ScreenSwitcher.instance.SwitchToScreen("WorldMap");
		Assert.False(GameObject.Find("Map").transform.Find("Section1").gameObject.activeSelf);
		Assert.Contains("WELCOME", Lines("dialogue", 2f));
		Assert.True(GameManager.progressFlags["Section1"]);
		Assert.True(Chapter1ScreensTests.Playing("adventure"));

		// The pony walks to the coin node, the map moving beneath it, and enters its level.
		Transform pony = GameObject.Find("MapPony").transform, coinNode = GameObject.Find("MapNodeCoin").transform;
		EngineHost.Click(coinNode.Find("NodeButton").gameObject);
		Assert.True(pony.GetComponent<Animator>().GetBool("walking"));
		Assert.True(EngineHost.RunUntil(() => Current() == "CoinLevel", 2f));
		Assert.Equal((Vector2)pony.position, (Vector2)coinNode.position);
		Assert.False(GameManager.progressFlags["Section2"]);

		// The coin found, the level beaten: back on the map the next section opens and the intro stays over.
		GameManager.progressFlags["coinFound"] = GMPart5.levelSuccessFlag = true;
		ScreenSwitcher.instance.SwitchToScreen("WorldMap");
		Assert.True(GameObject.Find("Section2").activeSelf);
		Assert.Equal(new[] { "" }, Lines("dialogue", 1f));

		// The boat takes the coin and gives ticket 14; the map comes back where it was.
		EngineHost.Click(GameObject.Find("BoatMapNode").transform.Find("NodeButton").gameObject);
		EngineHost.RunFor(4f);
		Assert.True(GameObject.Find("Map").transform.position.x > 10f);
		EngineHost.RunFor(15f);
		Assert.True(GameManager.progressFlags["coinSpent"]);
		Assert.True(Found(14));
		Assert.Equal(-6f, GameObject.Find("Map").transform.position.x, 3);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void LevelRunsToItsGoalWhileTheBarFillsAGateResetsItTheCoinIsFoundAndBackLeaves()
	{
		Load5(screen => Level(screen, (SpawnEntryType.FlyingEnemyStart, 0.1f)));
		ScreenSwitcher.instance.SwitchToScreen("CoinLevel");
		Transform pointer = GameObject.Find("pointer").transform, scrolling = GameObject.Find("ScrollingLevel").transform;
		EnemySpawner spawner = EnemySpawner.instance;
		EngineHost.RunFor(0.5f);
		// About five units run: the pointer is near a quarter along the nine-unit bar, the flying enemies have started.
		Assert.InRange(pointer.localPosition.x, -3f, -2.3f);
		Assert.True(spawner.enabled);

		GameObject pony = Pony.instance.gameObject;
		EngineHost.Trigger2D(pony, GameObject.Find("Gate"));
		EngineHost.Frame();
		Assert.True(pony == null);
		Assert.True(scrolling.position.x > -0.5f);
		Assert.False(spawner.enabled);
		Assert.Single(GameObject.Find("Enemies").GetComponent<AdventureModeEnemies>().spawnSequence);

		EngineHost.Trigger2D(Pony.instance.gameObject, GameObject.Find("Coin"));
		EngineHost.Frame();
		Assert.True(GameManager.progressFlags["coinFound"]);
		Assert.Null(GameObject.Find("Coin"));

		EngineHost.Trigger2D(Pony.instance.gameObject, GameObject.Find("GoalPost"));
		Assert.True(Chapter1ScreensTests.Playing("levelup"));
		Assert.True(EngineHost.RunUntil(() => Current() == "WorldMap", 1f));
		Assert.True(GMPart5.levelSuccessFlag);

		ScreenSwitcher.instance.SwitchToScreen("CoinLevel");
		EngineHost.Click(GameObject.Find("BackButton"));
		Assert.Equal("WorldMap", Current());
		Assert.False(GMPart5.levelSuccessFlag);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ScheduleRunsFlyingEnemiesAndATurretThatFiresLasersKillEnemiesAndAGlitchedOneResetsTheLevel()
	{
		Load5(screen => EngineHost.Set(Level(screen, (SpawnEntryType.FlyingEnemyStart, 0.05f), (SpawnEntryType.ProjectileEnemySpawn, 0.1f), (SpawnEntryType.FlyingEnemyStop, 0.5f), (SpawnEntryType.AllGlitchedEnemiesStart, 0.6f)), "enableLasers", true));
		ScreenSwitcher.instance.SwitchToScreen("CoinLevel");
		Transform scrolling = GameObject.Find("ScrollingLevel").transform;
		scrolling.GetComponent<ScrollingScenery>().enabled = false;
		// The level scrolled to the given progress, 0 at the start and 1 at the goal post.
		Action<float> at = p => { scrolling.position = new Vector2(-1f - 19f * p, 0f); EngineHost.Frames(4); };
		Func<ActIIIPonyEnemy[]> flying = () => GameObject.Find("CoinLevel").GetComponentsInChildren<ActIIIPonyEnemy>();
		Func<GameObject> laser = () => Pony.instance.GetComponentInChildren<PonyHead>().laserAnim.gameObject;
		EnemySpawner spawner = EnemySpawner.instance;

		at(0.07f);
		Assert.True(spawner.enabled);
		Assert.True(EngineHost.RunUntil(() => flying().Length > 0, 1.5f));
		EngineHost.KeyDown(KeyCode.X);
		ActIIIPonyEnemy shot = flying()[0];
		EngineHost.Trigger2D(laser(), shot.gameObject);
		Assert.False(shot.GetComponent<Collider2D>().enabled);
		Assert.True(Chapter1ScreensTests.Playing("whee"));

		// The turret comes in at x = 10 and fires at the pony.
		at(0.2f);
		GameObject turret = GameObject.Find("ProjectileEnemy(Clone)");
		Assert.InRange(turret.transform.position.x, 9f, 10f);
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("Projectile(Clone)") != null, 3.5f));
		Transform shotAtPony = GameObject.Find("Projectile(Clone)").transform;
		float distance = Vector2.Distance(shotAtPony.position, Pony.instance.transform.position);
		EngineHost.RunFor(0.2f);
		Assert.True(Vector2.Distance(shotAtPony.position, Pony.instance.transform.position) < distance - 0.5f);
		Assert.True(Chapter1ScreensTests.Playing("projectile_fire"));

		at(0.55f);
		Assert.False(spawner.enabled);
		at(0.65f);
		Assert.True(spawner.enabled);
		Assert.True(EngineHost.RunUntil(() => flying().Any(e => e.isGlitchedEnemy), 4f));
		ActIIIPonyEnemy glitched = flying().First(e => e.isGlitchedEnemy);
		GameObject pony = Pony.instance.gameObject;
		EngineHost.Trigger2D(laser(), glitched.gameObject);
		Assert.True(EngineHost.RunUntil(() => pony == null, 1f));
		Assert.True(turret == null);
		Assert.False(spawner.enabled);
		Assert.Equal(0f, scrolling.position.x);
		Assert.Empty(EngineHost.errors);
	}
}
