/*
 * Runs boss fights of later game scenes end to end. Each test registers a stub scene under its
 * game_PARTn name through Scene and Load, then drives it with frames, clicks, trigger messages and
 * laser holds. It checks enabled states, animator triggers and bools, health-bar scale, positions,
 * texts and the next scene loaded. Scene lays out the managers and passes the ScreenSwitcher to a
 * callback that adds screens. Runner gives a screen a pony with a laser child, and HoldLaser keeps
 * that laser on a target until a condition holds. Every test ends by requiring the shared errors
 * collection to be empty.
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

public class BossTests
{
	static T Add<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();
	/// <summary>
	/// Returns the object carrying a 2D collider and a T: GenericButton, BeelzebubHitzone or
	/// MenuItem here.
	/// </summary>
	static GameObject Button<T>(GameObject parent, string name) where T : Component => Add<BoxCollider2D>(parent, name).gameObject.AddComponent<T>().gameObject;
	static void Fields(object o, params (string, object)[] f) { foreach (var (n, v) in f) Set(o, n, v); }
	static void Until(Func<bool> condition, float seconds) => Assert.True(RunUntil(condition, seconds));
	static GameObject Find(string name) => GameObject.Find(name);
	/// <summary>
	/// dialogueText equals the sequence id, so a test can tell which sequence played from the text
	/// left behind; clearAfterWait is false.
	/// </summary>
	static DialogueSequence Seq(string id, TypedText text = null) => new DialogueSequence { sequenceID = id, sequence = new List<DialogueEntry> { new DialogueEntry { typedText = text, dialogueText = id, clearAfterWait = false } } };
	static DialogueSequencer Sequencer(GameObject go, params DialogueSequence[] s) { DialogueSequencer d = go.AddComponent<DialogueSequencer>(); Set(d, "sequences", s.ToList()); return d; }
	/// <summary>
	/// A TextMesh child named chat with an AutoScrollChatBox given the lines, the receiver and
	/// whether it scrolls on enable.
	/// </summary>
	static void Chat(GameObject parent, GameObject receiver, bool onEnable, params string[] lines) => Fields(Add<TextMesh>(parent, "chat").gameObject.AddComponent<AutoScrollChatBox>(), ("lines", lines.ToList()), ("receiver", receiver), ("scrollOnEnable", onEnable));

	/// <summary>
	/// A talking face: sprite, PISpriteRenderer, an Animator, and a DialogueAnimation aimed at the
	/// object's own TypedText.
	/// </summary>
	static GameObject Face(GameObject parent, string name)
	{
		GameObject face = Add<SpriteRenderer>(parent, name).gameObject;
		face.AddComponent<PISpriteRenderer>();
		Set(face.AddComponent<DialogueAnimation>(), "targetText", face.AddComponent<TypedText>());
		face.AddComponent<Animator>();
		return face;
	}

	/// <summary>A chapter's scene: manager, core objects, switcher and more.</summary>
	static Action Scene<T>(Action<GameObject> more) where T : GameManager => () =>
	{
		// The lambda is returned unrun, so RegisterScene can run it later; the last test registers
		// game_PART11 this way before loading it.
		Add<Camera>(null, "Main Camera").tag = "MainCamera";
		Add<T>(null, "GameManager");
		Add<ScreenEffects>(null, "ScreenEffects");
		Add<AudioController>(null, "AudioController");
		Add<Cursor>(null, "Cursor");
		Add<MaterialHandler>(null, "MaterialHandler");
		// The switcher comes last and is handed to more, so the callback's screens go under it.
		more(Add<ScreenSwitcher>(null, "ScreenSwitcher").gameObject);
	};

	static void Load<T>(string scene, Action<GameObject> more) where T : GameManager
	{
		// Resets the harness and lifts the pause, then registers, loads and runs one frame so the
		// new objects start.
		Reset();
		PauseMenu.paused = false;
		RegisterScene(scene, Scene<T>(more));
		Application.LoadLevel(scene);
		Frame();
	}

	static GameObject Runner(GameObject screen)
	{
		// The pony starts at -4, -2; its laser child has both a 2D and a 3D collider, so it can
		// hit 2D hitzones and the 3D minion of phase 3.
		GameObject pony = Child(screen, "Pony", -4f, -2f);
		pony.AddComponent<Pony>().gameObject.AddComponent<BoxCollider2D>();
		Add<BoxCollider2D>(pony, "laser").gameObject.AddComponent<BoxCollider>();
		return pony;
	}

	/// <summary>
	/// Looks up the laser on Pony.instance at each call, so after a boss reset it belongs to the
	/// new pony.
	/// </summary>
	static GameObject Laser() => Pony.instance.transform.Find("laser").gameObject;

	/// <summary>The laser on the target while its collider is on, entering every 10 frames.</summary>
	static void HoldLaser(GameObject target, Func<bool> until, float seconds = 60f) => Until(() =>
	{
		// Frames 120 and 130 send Enter, frames 121 to 129 Stay; while the target's 2D collider is
		// off nothing is sent, but until() is still checked.
		if (target.GetComponent<Collider2D>().enabled) Trigger2D(target, Laser(), Time.frameCount % 10 == 0 ? "Enter" : "Stay");
		return until();
	}, seconds);

	[Fact]
	public void BeelzebubFightAndCoreFile()
	{
		GameObject screen = null, shortcut = null, deleted = null;
		Load<GMPart6>("game_PART6", switcher =>
		{
			screen = Child(switcher, "Battle");
			// Four sequences in order: BattleIntro, BattleEnd, ShortcutClicked and
			// CoreFileDestroyed.
			Sequencer(screen, Seq("BattleIntro"), Seq("BattleEnd"), Seq("ShortcutClicked"), Seq("CoreFileDestroyed"));
			GameObject Off(string name) => Hidden(Child(screen, name));
			GameObject boss = Child(screen, "Beelzebub", 6f), window = Off("Window");
			// Each part starts hidden with its own Animator.
			Animator Part(string name) => Hidden(Child(boss, name)).AddComponent<Animator>();
			Animator head = Part("HeadAnim"), front = Part("FrontArmAnim"), back = Part("BackArmAnim");
			foreach (string zone in new[] { "RuneHitzone", "EyeHitzone", "JawHitzone" }) Button<BeelzebubHitzone>(head.gameObject, zone);
			foreach (string part in new[] { "beelzebub_forehead", "beelzebub_eye", "beelzebub_jaw" }) Add<SpriteRenderer>(head.gameObject, part);
			// Starts disabled; the test waits for the intro to enable it.
			DaemonBeelzebub beelzebub = boss.AddComponent<DaemonBeelzebub>();
			beelzebub.enabled = false;
			// ReinstantiableObject on the boss and on the pony lets a reset replace both, as the
			// spike test checks.
			boss.AddComponent<ReinstantiableObject>();
			Fields(beelzebub, ("spikeAttackObject", Prefab<BeelzebubSpike>("SpikeEnemy")), ("mouthTransform", head.transform), ("headAnim", head), ("backArmAnim", back), ("frontArmAnim", front),
				("jawCollisionObject", Child(boss, "JawCollision")), ("headParticles", Add<ParticleSystem>(boss, "particles")));
			Chat(window, screen, false, "1", "2", "3");
			// The delete shortcut starts hidden and only shows after the boss falls.
			shortcut = Hidden(Button<GenericButton>(screen, "shortcut_delete"));
			Fields(screen.AddComponent<BeelzebubScreen>(), ("scrollingLevel", Child(screen, "ScrollingLevel").transform), ("beelzebubWindow", window),
				("beelzebubShortcut", Child(screen, "beelzebub_shortcut")), ("coreFileShortcut", shortcut), ("beelzebub", beelzebub),
				("beelzebubBackArm", back.gameObject), ("beelzebubFrontArm", front.gameObject), ("beelzebubHead", head.gameObject),
				("beelzebubParticles", Child(screen, "BossParticles")), ("satanFace", Off("SatanFace")), ("soulFace", Face(screen, "SoulFace")),
				("gasParticles", Off("Gas")), ("securityText", Child(screen, "Security")), ("fadeScreen", Hidden(Add<Animation>(screen, "Fade").gameObject)),
				("deletedText", deleted = Off("Deleted")), ("deleteWindow", Off("DeleteWindow")));
			Runner(screen).AddComponent<ReinstantiableObject>();
			Child(null, "BG");
			Add<Animation>(null, "stripe");
			Add<SpriteRenderer>(null, "AdventureModeGround");
		});
		// The intro reveals the parts and enables the boss.
		DaemonBeelzebub boss = screen.GetComponentInChildren<DaemonBeelzebub>();
		Until(() => boss.enabled, 5f);
		// Three Animators: head, front arm and back arm; SoulFace's Animator is under the screen,
		// not the boss.
		Assert.Equal(3, boss.GetComponentsInChildren<Animator>().Length);

		// It roars spikes every 3 s, punches or stomps every 5.3 s.
		RunFor(5.5f);
		Assert.Contains("roar", boss.GetComponentInChildren<Animator>().triggers);
		Assert.Contains(Find("FrontArmAnim").GetComponent<Animator>().triggers, t => t == "punch" || t == "stomp");
		BeelzebubSpike[] spikes = screen.GetComponentsInChildren<BeelzebubSpike>();
		// Three spikes after 5.5 s of frames.
		Assert.Equal(3, spikes.Length);
		// A spike that reaches the pony waits, then homes in again wherever the pony has gone.
		Until(() => Vector2.Distance(spikes[1].transform.position, Pony.instance.transform.position) < 0.2f, 6f);
		// The pony moves to x 0 after the spike reaches it, and the spike must reach the new place
		// within 3 s.
		Pony.instance.MoveToXPosition(0f, 10f);
		RunFor(1f);
		Until(() => Vector2.Distance(spikes[1].transform.position, Pony.instance.transform.position) < 0.2f, 3f);

		// A spike on the pony resets: a fresh boss, a fresh pony from the left.
		Pony pony = Pony.instance;
		Trigger2D(pony.gameObject, spikes[0].gameObject);
		// Unity's == treats the destroyed boss as null; the replacement is looked up again on the
		// screen.
		Until(() => boss == null, 2f);
		boss = screen.GetComponentInChildren<DaemonBeelzebub>();
		Assert.True(boss.enabled);
		Assert.NotSame(pony, Pony.instance);
		// The fresh pony must start between x -11.5 and -10.
		Assert.InRange(Pony.instance.transform.position.x, -11.5f, -10f);

		// A laser on each hitzone destroys its part; the jaw falls onto the level.
		Transform head = boss.transform.Find("HeadAnim");
		HoldLaser(head.Find("JawHitzone").gameObject, () => head.Find("beelzebub_jaw") == null);
		// The jaw survives as a child of ScrollingLevel while head.Find no longer finds it.
		Assert.Equal("ScrollingLevel", Find("beelzebub_jaw").transform.parent.name);
		HoldLaser(head.Find("RuneHitzone").gameObject, () => Find("beelzebub_forehead") == null);
		// The eye is last, and the fight ends when the boss is disabled.
		HoldLaser(head.Find("EyeHitzone").gameObject, () => !boss.enabled);

		// Then the core file: a click, a taunt, and a double click deletes it.
		Until(() => shortcut.activeSelf, 15f);
		Click(shortcut);
		// The second and third clicks are sent only once the shortcut's collider is back on.
		Until(() => shortcut.GetComponent<BoxCollider2D>().enabled, 2f);
		Click(shortcut);
		Click(shortcut);
		Until(() => deleted.activeSelf, 3f);
		// Allows up to 30 s for game_PART7 to load.
		Until(() => Application.loadedLevelName == "game_PART7", 30f);
		Assert.Empty(errors);
	}

	static T Soul<T>(GameObject screen) where T : HopelessSoulBoss
	{
		GameObject soul = Child(screen, "HopelessSoul");
		// The soul's 2D collider starts off, so HoldLaser sends nothing until the fight turns it
		// on.
		soul.AddComponent<BoxCollider2D>().enabled = false;
		soul.AddComponent<BoxCollider>();
		T boss = soul.AddComponent<T>();
		// anim is the Animator on the face child; healthBar is a screen child whose x scale Bar
		// reads.
		Fields(boss, ("anim", Face(soul, "face").GetComponent<Animator>()), ("healthBar", Child(screen, "HealthBar").transform));
		return boss;
	}

	static GameObject Prefab<T>(string name) where T : Component
	{
		// A root prefab with T, a sprite, 2D and 3D colliders and a particle child named fx.
		GameObject prefab = CreatePrefab(null, name);
		prefab.AddComponent<T>();
		prefab.AddComponent<SpriteRenderer>().gameObject.AddComponent<PISpriteRenderer>();
		prefab.AddComponent<BoxCollider2D>().gameObject.AddComponent<BoxCollider>();
		CreatePrefabChild(prefab, "fx").AddComponent<ParticleSystem>();
		return prefab;
	}

	/// <summary>
	/// Full health reads 19.8, the value checked after a restore.
	/// </summary>
	static float Bar(GameObject screen) => screen.transform.Find("HealthBar").localScale.x;

	[Fact]
	public void HopelessSoulPhases()
	{
		HopelessSoulPhase1 soul1 = null;
		HopelessSoulPhase2 soul2 = null;
		HopelessSoulPhase3 soul3 = null;
		Load<GMPart9>("game_PART9", switcher =>
		{
			GameObject p1 = Child(switcher, "Phase1"), p2 = Screen("Phase2"), p3 = Screen("Phase3");
			Sequencer(p1, Seq("EndPhase1"));
			soul1 = Soul<HopelessSoulPhase1>(p1);
			HopelessSoulGroundAttack ground = Add<HopelessSoulGroundAttack>(p1, "GroundAttack");
			Fields(ground, ("risingGround", Child(ground.gameObject, "RisingGround")), ("spikePrefab", CreatePrefab(null, "GroundSpike")));
			GameObject portal = Prefab<HopelessSoulPortal>("Portal");
			CreatePrefabChild(portal, "anim").AddComponent<Animator>();
			Set(portal.GetComponent<HopelessSoulPortal>(), "projectilePrefab", Prefab<HopelessSeekingProjectile>("SeekingProjectile"));
			Fields(soul1, ("projectilePrefab", Prefab<BaseProjectile>("Projectile")), ("groundAttack", ground), ("portalPrefab", portal));
			Fields(p1.AddComponent<SoulPhase1Screen>(), ("hopelessSoul", soul1), ("fadeScreenAnim", Add<Animation>(p1, "Fade")));
			Runner(p1);

			soul2 = Soul<HopelessSoulPhase2>(p2);
			soul2.enabled = false;
			Fields(soul2, ("pony", Runner(p2).transform), ("voidZonePrefab", Prefab<Animator>("VoidZone")), ("enemyPrefab", CreatePrefab(null, "Enemy")));
			Set(Sequencer(p2, Seq("StartPhase2"), Seq("EndPhase2")), "startSequenceID", "StartPhase2");
			Set(p2.AddComponent<SoulPhase2Screen>(), "hopelessSoul", soul2);

			soul3 = Soul<HopelessSoulPhase3>(p3);
			// Phase 3 sits at z 30, so its home is compared as a full 3D position.
			soul3.transform.position = new Vector3(0f, -1.95f, 30f);
			Fields(soul3, ("enemyPrefab", Prefab<HopelessEnemy3D>("Minion")), ("gatePrefab", CreatePrefab(null, "Gate")));
			Runner(p3);
		});
		// Phase 1 starts once its 2D collider is on, within 3 s.
		Until(() => soul1.GetComponent<BoxCollider2D>().enabled, 3f);
		// The cast types the tuple array as HopelessSoulBoss for both phases; each pair names the
		// attack clone to hit the pony with and the screen that follows.
		foreach (var (soul, attack, next) in new[] { ((HopelessSoulBoss)soul1, "Portal(Clone)", "Phase2"), (soul2, "VoidZone(Clone)", "Phase3") })
		{
			// The soul is a child of its phase screen, and Bar reads HealthBar from there.
			GameObject screen = soul.transform.parent.gameObject;
			if (soul == soul2)
			{
				// The side sweep rises from its own start.
				Until(() => soul2.GetComponentInChildren<Animator>().GetBool("sideshooting"), 15f);
				RunFor(3.5f);
				Assert.InRange(soul2.transform.position.y, 1.5f, 2.6f);
			}
			// Lasers lower its health; a pony hit restores it in full and clears its attacks.
			HoldLaser(soul.gameObject, () => Bar(screen) < 17f && Find(attack) != null);
			Frame();
			// The attack touching the pony must restore the bar to 19.8 and remove the attack
			// within a frame.
			Trigger2D(Pony.instance.gameObject, Find(attack));
			Frame();
			Assert.Equal(19.8f, Bar(screen));
			Assert.Null(Find(attack));
			// At zero the end dialogue moves on.
			HoldLaser(soul.gameObject, () => Current() == next);
		}

		// Phase 3 summons minions that a laser kills.
		Vector3 home = soul3.transform.position;
		Until(() => Find("Minion(Clone)") != null, 15f);
		GameObject minion = Find("Minion(Clone)");
		// Trigger sends a 3D trigger, matching the minion's BoxCollider and the laser's 3D
		// collider; a hit minion has its sprite turned off.
		Trigger(minion, Laser());
		Assert.False(minion.GetComponent<SpriteRenderer>().enabled);
		// It strafes edge to edge, then settles back on its 3D target to summon.
		Until(() => soul3.transform.position.x < -19f, 20f);
		Until(() => soul3.transform.position.x > 19f, 3f);
		Until(() => soul3.GetComponentInChildren<Animator>().GetBool("groundattack") && Vector3.Distance(soul3.transform.position, home) < 0.1f, 10f);
		// Exact equality, not just the 0.1 closeness waited for above.
		Assert.Equal(home, soul3.transform.position);
		Assert.Empty(errors);
	}

	[Fact]
	public void ThirdCoreFileRecoveryAndFinalBoss()
	{
		GameObject shortcut = null, confirm = null;
		Load<GMPart10>("game_PART10", switcher =>
		{
			GameObject desktop = Child(switcher, "Desktop");
			shortcut = Button<GenericButton>(desktop, "corefile_delete");
			confirm = Hidden(Child(desktop, "Confirm"));
			Button<MenuItem>(confirm, "YesButton");
			Button<MenuItem>(confirm, "NoButton");
			Fields(desktop.AddComponent<ThirdCoreFileDeleteScreen>(), ("deleteShortcut", shortcut), ("confirmWindow", confirm), ("deleteWindow", Hidden(Child(desktop, "DeleteWindow"))));
			Button<MenuItem>(Screen("CoreFileMissing"), "option_restart");
			Child(null, "static");
		});
		// Registered before the restart that loads it.
		RegisterScene("game_PART11", Scene<GMPart11>(switcher =>
		{
			// The red colour checked in recovery mode comes from this setting.
			Set(Find("GameManager").GetComponent<GMPart11>(), "recoveryModeLightColor", Color.red);
			Child(null, "SceneLight").AddComponent<Light>().gameObject.AddComponent<ColorSceneLight>();
			Chat(Child(switcher, "Intro"), Find("GameManager"), true, "BOOT");
			GameObject recovery = Screen("RecoveryMode"), soul = Hidden(Face(recovery, "Soul")), finale = Screen("Finale"), louey = Child(finale, "ZombieLouey", 6f);
			// SoulIntroSequence writes to the soul face's TypedText, so the Soul's TextMesh later
			// reads the sequence id.
			Sequencer(recovery, Seq("SoulIntroSequence", soul.GetComponent<TypedText>()), Seq("ButtonPressedSequence"));
			Fields(recovery.AddComponent<RecoveryModeScreen>(), ("hopelessSoul", soul), ("dumpButton", Hidden(Button<MenuItem>(recovery, "DumpOption"))),
				("loadText", Hidden(Child(recovery, "LoadText")).AddComponent<PITextMesh>()), ("screenAnimation", Add<Animation>(recovery, "ScreenAnim")));
			Sequencer(finale, Seq("LoueyDestroyed", Add<TypedText>(finale, "dialogue")));
			finale.AddComponent<FinaleScreen>();
			louey.AddComponent<BoxCollider2D>();
			Fields(louey.AddComponent<ZombieLouey>(), ("head", Face(louey, "head").GetComponent<PISpriteRenderer>()), ("body", Child(louey, "body").transform));
			Runner(finale);
		}));
		// No closes the confirm window; Yes deletes the file.
		Click(shortcut);
		Click(Find("NoButton"));
		// No must hide the confirm window; Yes must delete and switch to CoreFileMissing within 3
		// s.
		Assert.False(confirm.activeSelf);
		Click(shortcut);
		Click(Find("YesButton"));
		Until(() => Current() == "CoreFileMissing", 3f);
		Assert.False(shortcut.activeSelf);
		// Restart shuts down and loads the last chapter.
		Click(Find("option_restart"));
		Assert.True(Chapter1ScreensTests.Playing("shutdown"));
		// Restart plays shutdown and must load game_PART11 within 7 s.
		Until(() => Application.loadedLevelName == "game_PART11", 7f);

		// Recovery mode: the light turns red and the soul talks.
		Light light = Find("SceneLight").GetComponent<Light>();
		Until(() => Current() == "RecoveryMode", 2f);
		Assert.Equal(Color.red, light.color);
		Until(() => Find("DumpOption") != null, 7f);
		Assert.Equal("SoulIntroSequence", Find("Soul").GetComponent<TextMesh>().text);
		// The dump counts, and its sequence ends in the finale.
		Click(Find("DumpOption"));
		Assert.Equal("COMMENCING DUMP.", Find("LoadText").GetComponent<TextMesh>().text);
		Until(() => Current() == "Finale", 3f);
		// On reaching Finale the light is back to white.
		Assert.Equal(Color.white, light.color);

		// Louey teleports when hit; the laser wears it down until it dies.
		GameObject louey = Find("ZombieLouey");
		RunFor(1f);
		// Taken after a second of frames; the first HoldLaser ends when the position changes, the
		// second when louey is destroyed, allowing 90 s.
		Vector3 place = louey.transform.position;
		HoldLaser(louey, () => louey.transform.position != place);
		HoldLaser(louey, () => louey == null, 90f);
		// The LoueyDestroyed text must show within 2 s of the kill.
		Until(() => Find("dialogue").GetComponent<TextMesh>().text == "LoueyDestroyed", 2f);
		Assert.Empty(errors);
	}
}
