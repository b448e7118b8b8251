/*
 * Tests for chapter 2's pony runner, its enemy waves, the rage screen and the flashback returns.
 * LoadPart2 registers the chapter scene with its managers, a TicketManager and a ScreenSwitcher
 * holding an active Start screen, calls back so the test can add its own objects, then loads the
 * level and runs one frame. GameScreen puts a GateSpawner and a pony on a hidden Game screen. Step
 * and StepUntil advance frames and send the gate trigger messages themselves, recording each
 * touched gate in a static set. The tests switch screens, press keys, click and run time, then
 * assert on the current screen, progress flags, positions and EngineHost.errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PonyRunnerTests
{
	internal static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		// With worldPositionStays false, x and y are local to the parent. A null parent leaves the
		// object at the scene root.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	internal static GameObject Hidden(GameObject go)
	{
		// Returns the same object, so it can wrap a creation call. Screens start hidden and are
		// shown by the switcher.
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Screens are children of the object named ScreenSwitcher, so that object must already exist,
	/// as it does inside the scene callbacks.
	/// </summary>
	internal static GameObject Screen(string id) => Hidden(Child(GameObject.Find("ScreenSwitcher"), id));

	internal static string Current() => ScreenSwitcher.instance.GetCurrentScreen();

	/// <summary>Chapter 2's scene: its manager, the core objects, the dialogue and the Start screen.</summary>
	internal static void LoadPart2(Action more)
	{
		EngineHost.Reset();
		// The pause flag is static; a value left by another test is cleared here.
		PauseMenu.paused = false;
		EngineHost.RegisterScene("game_PART2", () =>
		{
			// Tagged MainCamera so that code looking up the main camera finds it.
			Child(null, "Main Camera").AddComponent<Camera>().tag = "MainCamera";
			Child(null, "GameManager").AddComponent<GMPart2>();
			ScreenEffects effects = Child(null, "ScreenEffects").AddComponent<ScreenEffects>();
			// The flash overlay starts hidden, for the effects to show when they flash.
			EngineHost.Set(effects, "flashOverlay", Hidden(Child(effects.gameObject, "flashOverlay")));
			Child(null, "AudioController").AddComponent<AudioController>();
			Child(null, "Cursor").AddComponent<Cursor>();
			GameObject tickets = Child(null, "TicketManager");
			EngineHost.Set(tickets.AddComponent<TicketManager>(), "handAnim", Child(tickets, "Hand"));
			Child(null, "dialogue").AddComponent<TypedText>();
			Child(null, "ScreenSwitcher").AddComponent<ScreenSwitcher>();
			// Start is left active, unlike the screens that Screen creates hidden.
			Child(GameObject.Find("ScreenSwitcher"), "Start");
			// The test's own objects are added inside the scene builder, so they exist when the
			// level loads.
			more();
		});
		Application.LoadLevel("game_PART2");
		EngineHost.Frame();
	}

	/// <summary>The jumping game's screen: the spawner on it, the pony at (-4, -2), gates from the prefab.</summary>
	internal static GateSpawner GameScreen(float goalMin)
	{
		// The gate prefab sits at the pony's height, y -2, with a 0.5 by 1 box. A gate moving
		// along that line meets the pony at x -4 unless the pony is in the air.
		GameObject gate = EngineHost.CreatePrefab("gate", "gate");
		gate.transform.position = new Vector3(0f, -2f, 0f);
		gate.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1f);
		GameObject screen = Screen("Game");
		GateSpawner spawner = screen.AddComponent<GateSpawner>();
		EngineHost.Set(spawner, "gatePrefab", gate);
		// With no random wait, gate timing is the same on every run, which the time limits below
		// rely on.
		EngineHost.Set(spawner, "waitRandom", 0f);
		EngineHost.Set(spawner, "waitStep", 0.25f);
		spawner.waitMin = 1f;
		spawner.goalMin = goalMin;
		// The pony needs a collider so that Step can read its bounds.
		Child(screen, "Pony", -4f, -2f).AddComponent<Pony>().gameObject.AddComponent<BoxCollider2D>();
		return spawner;
	}

	/// <summary>
	/// Static and never cleared, so a given gate object sends at most one trigger during the whole
	/// class run. Every spawned gate is a new object and triggers afresh.
	/// </summary>
	private static readonly HashSet<GameObject> touched = new HashSet<GameObject>();

	/// <summary>One frame, then the physics' part: a trigger message when a gate first overlaps the pony.</summary>
	private static void Step(GameObject pony)
	{
		EngineHost.Frame();
		// After a game over the Game screen, and with it the pony, is hidden, so no more overlaps
		// are checked.
		if (!pony.activeInHierarchy) return;
		Bounds body = pony.GetComponent<Collider2D>().bounds;
		// Only colliders on the pony's screen whose names start with "gate" count, so the pony's
		// own collider is skipped. The first overlapping gate is taken.
		GameObject hit = pony.transform.parent.GetComponentsInChildren<Collider2D>().FirstOrDefault(c => c.name.StartsWith("gate") && c.bounds.Intersects(body))?.gameObject;
		// HashSet.Add is false for a gate already touched, so a gate that overlaps across several
		// frames sends one message.
		if (hit != null && touched.Add(hit)) EngineHost.Trigger2D(pony, hit);
	}

	private static bool StepUntil(GameObject pony, Func<bool> condition, float seconds)
	{
		// Runs at most seconds / frameTime frames, checking before each one and once more after
		// the loop, so a condition met on the last frame still counts.
		for (float t = 0f; t < seconds; t += EngineHost.frameTime)
		{
			if (condition()) return true;
			Step(pony);
		}
		return condition();
	}

	[Fact]
	public void PonyJumpsGatesAndAHitEndsTheRunWhileClearingThemWins()
	{
		GateSpawner spawner = null;
		Transform pointer = null;
		// Chapter 1's scene loader from Chapter1ScreensTests, with this test's screens added in
		// its callback.
		Chapter1ScreensTests.Load(() =>
		{
			spawner = GameScreen(0.5f);
			OldProgressBar bar = Child(spawner.gameObject, "bar").AddComponent<OldProgressBar>();
			bar.spawner = spawner;
			// The progress bar follows the spawner; its pointer moves along local x.
			bar.pointer = pointer = Child(bar.gameObject, "pointer").transform;
			Screen("Success");
			Screen("GameOver");
		});
		ScreenSwitcher.instance.SwitchToScreen("Game");
		GameObject pony = GameObject.Find("Pony");
		// Standing still, the first gate runs into the pony.
		Assert.True(StepUntil(pony, () => Current() != "Game", 4f));
		Assert.Equal("GameOver", Current());

		ScreenSwitcher.instance.SwitchToScreen("Game");
		// A gate between x -4 and -1.2 is close ahead of the pony, which is the moment to jump.
		Func<bool> gateNear = () => spawner.GetComponentsInChildren<Transform>().Any(t => t.name.StartsWith("gate") && t.position.x > -4f && t.position.x < -1.2f);
		for (int gate = 0; gate < 2; gate++)
		{
			// Back on the ground each time, with the pointer halfway once the first gate is cleared.
			Assert.Equal(-2f, pony.transform.position.y);
			// The pointer moves 4.5 per cleared gate: -4.5 before the first gate and 0 after it.
			Assert.Equal(4.5f * gate - 4.5f, pointer.localPosition.x);
			Assert.True(StepUntil(pony, gateNear, 4f));
			EngineHost.PressKey(KeyCode.Space);
			// The jump has already lifted the pony when PressKey returns.
			Assert.True(pony.transform.position.y > -2f);
			// Waits up to a second for the landing while the gate passes underneath.
			StepUntil(pony, () => pony.GetComponent<Pony>().grounded, 1f);
		}
		// Clearing two gates ends on Success and sets the chapter's success flag.
		Assert.Equal("Success", Current());
		Assert.True(GameManager.progressFlags["firstPonyJumpingSucceeded"]);
		Assert.Empty(EngineHost.errors);
	}

	internal static HashSet<string> Lines(string dialogue, float seconds)
	{
		TextMesh text = GameObject.Find(dialogue).GetComponent<TextMesh>();
		HashSet<string> shown = new HashSet<string>();
		// The condition returns false every time, so RunUntil runs the full time and each distinct
		// text is collected.
		EngineHost.RunUntil(() => { shown.Add(text.text); return false; }, seconds);
		return shown;
	}

	/// <summary>A new run on the Game screen, ended by the first gate that the host reports touching the pony.</summary>
	private static void RunIntoAGate()
	{
		ScreenSwitcher.instance.SwitchToScreen("Game");
		// Waits up to 3 seconds for the first gate clone, then sends the hit at once instead of
		// waiting for the gate to reach the pony.
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("gate(Clone)") != null, 3f));
		EngineHost.Trigger2D(GameObject.Find("Pony"), GameObject.Find("gate(Clone)"));
		Assert.Equal("GameOver", Current());
	}

	[Fact]
	public void Part2GameOversTauntThenHintAndTheSecondSuccessGoesToRage()
	{
		LoadPart2(() =>
		{
			GateSpawner spawner = GameScreen(0.75f);
			// The enemy spawner starts disabled, so the first runs contain only gates.
			Child(spawner.gameObject, "EnemySpawner").AddComponent<EnemySpawner>().enabled = false;
			Child(spawner.gameObject, "RainParticles").AddComponent<ParticleSystem>();
			foreach (string id in new[] { "Success", "Rage", "GameOver" }) Screen(id);
			GameObject start = GameObject.Find("Start");
			// The start button gets a collider and a MenuItem so that EngineHost.Click can reach
			// it.
			Child(start, "start").AddComponent<BoxCollider2D>().gameObject.AddComponent<MenuGeneric.MenuItem>();
			Child(start, "options").AddComponent<SpriteRenderer>();
			Child(start, "options_particles").AddComponent<ParticleSystem>();
			Chapter1ScreensTests.LoadingObjects(Screen("Load"));
		});
		RunIntoAGate();
		// The first game over clears firstTimePonyRunning.
		Assert.False(GameManager.progressFlags["firstTimePonyRunning"]);
		// Within 25 seconds the dialogue types both lines; Superset allows other texts in between.
		Assert.Superset(new HashSet<string> { "MY GAME IS CHALLENGING BUT FAIR", "JUST SURRENDER YOUR SOUL" }, Lines("dialogue", 25f));
		// Start loads the next run; the dialogue stays there for the hint.
		ScreenSwitcher.instance.SwitchToScreen("Start");
		EngineHost.Click(GameObject.Find("start"));
		Assert.True(EngineHost.RunUntil(() => Current() == "Game", 6f));
		// With lasers off, the second game over after the first run types the hint, the first does not.
		RunIntoAGate();
		// The first game over of the next run types nothing for 5 seconds; the second one types
		// the hint.
		Assert.Equal(new HashSet<string> { "" }, Lines("dialogue", 5f));
		RunIntoAGate();
		Assert.Contains("STOP TRYING AND LOOK ELSEWHERE", Lines("dialogue", 12f));

		// The wave's strike ends a run with the pony in the air; the continued run starts clean.
		EnemySpawner wave = EnemySpawner.instance;
		wave.enemyObject = Enemy("FlyingEnemy", false);
		wave.SetSpawnParams(0.5f, 0f);
		wave.enabled = true;
		ScreenSwitcher.instance.SwitchToScreen("Game");
		GameObject pony = GameObject.Find("Pony");
		Func<ActIIIPonyEnemy[]> enemies = () => GameObject.Find("Game").GetComponentsInChildren<ActIIIPonyEnemy>();
		// Waits until the first enemy is within 0.5 units of the pony, jumps, then sends the hit
		// while the pony is in the air.
		Assert.True(EngineHost.RunUntil(() => enemies().Length > 0 && Vector2.Distance(enemies()[0].transform.position, pony.transform.position) < 0.5f, 2f));
		EngineHost.PressKey(KeyCode.Space);
		EngineHost.Trigger2D(pony, enemies()[0].gameObject);
		Assert.Equal("GameOver", Current());
		ScreenSwitcher.instance.SwitchToScreen("Game");
		EngineHost.Frame();
		// One frame after the new run starts, no enemies remain, the spawner's striking field is
		// false and the pony is back at (-4, -2).
		Assert.Empty(enemies());
		Assert.False((bool)EngineHost.Get(wave, "striking"));
		Assert.Equal(new Vector3(-4f, -2f, 0f), pony.transform.position);
		// Disabled again, so the next runs contain only gates.
		wave.enabled = false;

		ScreenSwitcher.instance.SwitchToScreen("Game");
		Assert.True(EngineHost.RunUntil(() => Current() == "Success", 4f));
		ScreenSwitcher.instance.SwitchToScreen("Game");
		// The run after the first success plays rain and ends on Rage.
		Assert.True(GameObject.Find("RainParticles").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(EngineHost.RunUntil(() => Current() == "Rage", 4f));
		Assert.Empty(EngineHost.errors);
	}

	/// <summary>Makes the object a pony whose head holds the laser, its trigger collider named "laser".</summary>
	internal static GameObject Laser(GameObject pony)
	{
		pony.AddComponent<Pony>();
		PonyHead head = Child(pony, "head").AddComponent<PonyHead>();
		GameObject laser = Child(head.gameObject, "laser");
		head.laserAnim = laser.AddComponent<Animator>();
		// The laser collider is a trigger; the test sends the laser's trigger messages itself.
		laser.AddComponent<BoxCollider2D>().isTrigger = true;
		return laser;
	}

	private static GameObject Enemy(string name, bool glitched)
	{
		// A prefab whose glitched flag marks which of the spawner's two kinds it is.
		GameObject enemy = EngineHost.CreatePrefab(null, name);
		enemy.AddComponent<BoxCollider2D>();
		enemy.AddComponent<AnimatingEffectSprite>();
		enemy.AddComponent<ActIIIPonyEnemy>().isGlitchedEnemy = glitched;
		return enemy;
	}

	[Fact]
	public void EnemyWavesCircleThePonyLasersKillThemAndTheGlitchChanceDecidesTheirKind()
	{
		EnemySpawner spawner = null;
		GameObject laser = null, pony = null;
		LoadPart2(() =>
		{
			GameObject screen = Screen("Game");
			laser = Laser(pony = Child(screen, "Pony", -4f, -2f));
			spawner = Child(screen, "EnemySpawner").AddComponent<EnemySpawner>();
			spawner.enemyObject = Enemy("FlyingEnemy", false);
			spawner.glitchedEnemyObject = Enemy("GlitchedEnemy", true);
		});
		// Lasers are enabled before the Game screen shows, so the X key fires them.
		GameManager.progressFlags["lasersEnabled"] = true;
		ScreenSwitcher.instance.SwitchToScreen("Game");
		Func<List<ActIIIPonyEnemy>> wave = () => GameObject.Find("Game").GetComponentsInChildren<ActIIIPonyEnemy>().ToList();
		Assert.True(EngineHost.RunUntil(() => wave().Count > 0, 2f));
		EngineHost.RunFor(1f);
		List<ActIIIPonyEnemy> first = wave();
		// One second after the wave appears, 6 to 11 enemies sit 3.3 to 3.6 units from the pony,
		// in a ring around it.
		Assert.InRange(first.Count, 6, 11);
		Assert.All(first, e => Assert.InRange(Vector2.Distance(e.transform.position, pony.transform.position), 3.3f, 3.6f));
		Assert.All(first, e => Assert.False(e.isGlitchedEnemy));

		// Holding X turns on the laser collider. Each enemy is then hit, which also sets
		// lasersMusicStarted.
		EngineHost.KeyDown(KeyCode.X);
		Assert.True(laser.GetComponent<Collider2D>().enabled);
		foreach (ActIIIPonyEnemy enemy in first) EngineHost.Trigger2D(laser, enemy.gameObject);
		Assert.True(GameManager.progressFlags["lasersMusicStarted"]);
		EngineHost.RunFor(0.6f);
		// A destroyed object compares equal to null through the engine's == operator, so within
		// 0.6 seconds every enemy of the first wave is destroyed.
		Assert.All(first, e => Assert.True(e == null));
		Assert.True(EngineHost.RunUntil(() => wave().Count > 0, 1.5f));

		// After Reset, a glitch chance of 1 makes every enemy in the next wave glitched.
		spawner.Reset();
		spawner.SetGlitchedSpawnChance(1f);
		Assert.True(EngineHost.RunUntil(() => wave().Count > 0, 1.5f));
		Assert.All(wave(), e => Assert.True(e.isGlitchedEnemy));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void RageScreensCoreFilePortalLeadsToPart3()
	{
		RageScreen rage = null;
		GameObject portal = null;
		LoadPart2(() =>
		{
			GameObject screen = Screen("Rage");
			rage = Child(screen, "RageScreen").AddComponent<RageScreen>();
			Child(screen, "RageAnim2").AddComponent<Animation>();
			EngineHost.Set(rage, "handsAnim", Child(screen, "hands"));
			rage.hodgePodge = Child(screen, "hodgepodge");
			rage.smoke1 = rage.smoke2 = Child(screen, "smoke").AddComponent<ParticleSystem>();
			// These cameras only need to exist under their names.
			Child(null, "ScreenCamera");
			Child(null, "BackCamera");
			GameObject.Find("Main Camera").AddComponent<Animation>();
			Child(screen, "soul_dialogue").AddComponent<TypedText>();
			portal = Child(screen, "FinalPortal", 3f, 0f);
			portal.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
			Child(portal, "anim").AddComponent<Animator>();
			Child(portal, "Binary").AddComponent<BinaryColumn>();
			rage.portal = portal.AddComponent<PuzzlePortal>();
		});
		ScreenSwitcher.instance.SwitchToScreen("Rage");
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("RageAnim2").GetComponent<Animation>().isPlaying, 10f));
		// Sends the face-smash message that RageAnim2 raises as an animation event.
		rage.SendMessage("OnFaceSmash"); // the animation's event
		Animator portalAnim = portal.GetComponentInChildren<Animator>();
		// The portal opens within 20 seconds; a click sets corefile_clicked, and part 3 loads
		// within 3 seconds.
		Assert.True(EngineHost.RunUntil(() => portalAnim.triggers.Contains("open"), 20f));
		EngineHost.Click(portal);
		Assert.Contains("corefile_clicked", portalAnim.triggers);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "game_PART3", 3f));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void FlashbackReturnLeavesOnlyOnceTheFlashbackWasSeen()
	{
		LoadPart2(() =>
		{
			foreach (string id in new[] { "Flashback", "Flashback2" })
			{
				Child(Screen(id), "return").AddComponent<FlashbackReturn>().returnScreen = "Start";
			}
		});
		// Until flashbackSeen is set the return stays on Flashback. Once it is set, the return
		// goes to Start after one frame.
		ScreenSwitcher.instance.SwitchToScreen("Flashback");
		EngineHost.Frame();
		Assert.Equal("Flashback", Current());
		GameManager.progressFlags["flashbackSeen"] = true;
		ScreenSwitcher.instance.SwitchToScreen("Flashback2");
		EngineHost.Frame();
		Assert.Equal("Start", Current());
	}
}
