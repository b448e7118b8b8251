/*
 * Checks chapter 1's later opening screens. Each test builds the opening scene through EngineHost,
 * adds its own objects, and then drives the scene with simulated clicks, hovers, frames and
 * elapsed time. Load registers a builder that runs Program.BuildOpening and adds a TicketManager
 * with its hand animator. Only then does it call the test's callback, so test objects can look up
 * screens such as Start2 or ScreenSwitcher by name. The small builders Child, Screen,
 * LoadingObjects and PortalWithAnimator hang new objects under those screens; Screen needs
 * ScreenSwitcher to exist, so it is called inside the callback. Current and Playing read the
 * ScreenSwitcher and AudioController singletons of the loaded scene, and Playing is also used by
 * the other chapter test classes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MenuGeneric;
using UnityEngine;
using Xunit;

public class Chapter1ScreensTests
{
	/// <summary>Chapter 1's opening, as the start builds it, plus what the test adds to its scene.</summary>
	internal static void Load(System.Action more = null)
	{
		// The host is reset before the scene is registered. The lambda below runs only when
		// LoadLevel builds the scene, so variables a test captures in its callback are filled only
		// once Load returns.
		EngineHost.Reset();
		EngineHost.RegisterScene("game_PART1", () =>
		{
			Program.BuildOpening();
			GameObject manager = new GameObject("TicketManager");
			GameObject hand = Child(manager, "Hand");
			Child(Child(hand, "ticket_hand_left"), "handanim").AddComponent<Animator>();
			// Set stores the Hand object itself in the manager's handAnim field; the Animator sits
			// two levels below it, at ticket_hand_left/handanim.
			EngineHost.Set(manager.AddComponent<TicketManager>(), "handAnim", hand);
			// The test's callback runs last, so it can find the objects that BuildOpening and the
			// ticket manager code above have already made.
			if (more != null) more();
		});
		Application.LoadLevel("game_PART1");
		// Two frames after loading give the newly built components their first updates before the
		// test acts or asserts.
		EngineHost.Frames(2);
	}

	internal static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// With worldPositionStays false the default local transform is kept, so the child sits
		// exactly on its parent; a null parent leaves it at the scene root.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	internal static GameObject Screen(string id, bool active = false)
	{
		// The new child of ScreenSwitcher is named by the id that tests later pass to
		// SwitchToScreen and compare with Current(). It is inactive unless asked, so it is not
		// shown before a switch.
		GameObject screen = Child(GameObject.Find("ScreenSwitcher"), id);
		screen.SetActive(active);
		return screen;
	}

	internal static bool Playing(string clip)
	{
		// True when any AudioSource on the controller is playing a clip with that name; sources
		// with no clip are skipped before the name is read.
		return AudioController.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);
	}

	private static string Current()
	{
		return ScreenSwitcher.instance.GetCurrentScreen();
	}

	/// <summary>The loading screen's bar and text, as the scene holds them.</summary>
	internal static Transform LoadingObjects(GameObject screen)
	{
		// The returned fill sits under load_bar, which sits under the screen, so tests reach the
		// screen again through fill.parent.parent. Its localScale.x is what they read as the bar's
		// progress.
		GameObject bar = Child(screen, "load_bar");
		Transform fill = Child(bar, "fill").transform;
		EngineHost.Set(bar.AddComponent<LoadBar>(), "fill", fill);
		GameObject text = Child(screen, "loadingtext");
		text.AddComponent<TextMesh>();
		// Tests later read the text either from loadingtext itself or from an e1 child, which this
		// method does not create.
		text.AddComponent<RedBlueEffect>();
		return fill;
	}

	private static GameObject PortalWithAnimator(GameObject screen, string name)
	{
		GameObject portal = Child(screen, name);
		// A 2 by 2 collider lets simulated hovers and clicks at the portal's position hit it; the
		// animator sits on an anim child and is reached with GetComponentInChildren.
		portal.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
		Child(portal, "anim").AddComponent<Animator>();
		return portal;
	}

	/// <summary>
	/// Runs once with loading on start and once without. In both runs the Loading screen is the
	/// only one shown, and its bar is preset to 30 percent.
	/// </summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void LoadingScreenLoadsOnlyWithLoadOnStart(bool loadOnStart)
	{
		Transform fill = null;
		Load(() =>
		{
			// Start, built by BuildOpening, is hidden so that Loading is the screen shown when the
			// scene starts.
			GameObject.Find("Start").SetActive(false);
			GameObject loading = Screen("Loading", true);
			fill = LoadingObjects(loading);
			fill.localScale = new Vector3(0.3f, 1f, 1f);
			LoadBarController controller = loading.AddComponent<LoadBarController>();
			EngineHost.Set(controller, "loadOnStart", loadOnStart);
			// When the bar completes the controller is expected to switch to Start, which ends the
			// sampling loop below.
			EngineHost.Set(controller, "onCompleteScreenSwitch", "Start");
		});
		List<float> shown = new List<float>();
		// Each step turns the bar's width into a whole percent (0.342 becomes 34) and records it
		// only when it differs from the last entry. Sampling stops when the screen leaves Loading
		// or after 8 seconds; the result is not asserted because the no-load run runs out the 8
		// seconds.
		EngineHost.RunUntil(() =>
		{
			float x = Mathf.Round(fill.localScale.x * 100f);
			if (shown.Count == 0 || shown.Last() != x) shown.Add(x);
			return Current() != "Loading";
		}, 8f);
		if (!loadOnStart)
		{
			// Without loadOnStart nothing moves: the preset 30 is the only value seen, and the
			// screen is still Loading after 8 seconds.
			Assert.Equal(new List<float> { 30f }, shown);
			Assert.Equal("Loading", Current());
			return;
		}
		// Every step is +4 and the last value is 100, so every value is a multiple of 4 and the
		// preset 30 is never sampled. For example, 0, 4, ..., 100 gives 26 entries, above the 20
		// required.
		Assert.True(shown.Count > 20);
		Assert.All(shown.Zip(shown.Skip(1)), step => Assert.Equal(4f, step.Second - step.First));
		Assert.Equal(100f, shown.Last());
		Assert.Equal("Start", Current());
		// The completion text is checked on the e1 copy under loadingtext.
		Assert.Equal("LOADING COMPLETE", fill.parent.parent.Find("loadingtext/e1").GetComponent<TextMesh>().text);
		Assert.True(Playing("blip1"));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void StageOneToThreeFlow()
	{
		GameObject start2Button = null;
		Transform fill = null;
		Load(() =>
		{
			GameObject start2 = GameObject.Find("Start2");
			start2Button = Child(start2, "start");
			start2Button.AddComponent<BoxCollider2D>();
			start2Button.AddComponent<MenuItem>();
			PortalWithAnimator(start2, "Portal0_1");
			GameObject start3Button = Child(Screen("Start3"), "start");
			start3Button.AddComponent<BoxCollider2D>();
			start3Button.AddComponent<MenuItem>();
			GameObject load = Screen("Load");
			fill = LoadingObjects(load);
			PortalWithAnimator(load, "Portal1");
			Child(load, "dialogue").AddComponent<TypedText>();
			// These screens are created empty and inactive only so the switcher has targets with
			// these ids.
			foreach (string id in new[] { "Game", "Success", "Success2", "Continue", "OS" }) Screen(id);
		});
		// Stage 1 is the progress Chapter1Tests reaches when the repaired menu switches to Start2.
		GameManager.progress = 1;
		ScreenSwitcher.instance.SwitchToScreen("Start2");
		EngineHost.Click(start2Button);
		Assert.Null(GameObject.Find("Start2").transform.Find("start"));
		Assert.Contains("open", GameObject.Find("Portal0_1").GetComponentInChildren<Animator>().triggers);
		Assert.True(GameManager.progressFlags["firstPortalOpen"]);

		GameManager.instance.CodeEvent("goToLoad");
		EngineHost.RunFor(0.4f);
		Assert.Equal("Start3", Current());
		Assert.True(GameManager.progressFlags["menuFixedFinal"]);

		// GameObject.Find returns only active objects, and Start2's button has been removed, so
		// this finds the start button on the now current Start3 screen.
		EngineHost.Click(GameObject.Find("start"));
		Assert.Equal("Load", Current());
		float opened = Time.time;
		// The portal on the Load screen must open between 6.5 and 14 seconds after arrival; the
		// time is taken right after the switch.
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("Portal1").GetComponentInChildren<Animator>().triggers.Contains("open"), 14f));
		Assert.True(Time.time - opened > 6.5f);
		// For the next five seconds (20 steps of 0.25) the bar stays stalled at 50 or 55 percent,
		// until the code lock is solved.
		for (int i = 0; i < 20; i++)
		{
			EngineHost.RunFor(0.25f);
			Assert.Contains(Mathf.Round(fill.localScale.x * 100f), new[] { 50f, 55f });
		}

		GameManager.instance.CodeEvent("codeLockSuccess");
		Assert.True(GameManager.progressFlags["loadPuzzleComplete"]);
		Assert.Equal(2, GameManager.progress);
		TextMesh dialogue = GameObject.Find("dialogue").GetComponent<TextMesh>();
		HashSet<string> shown = new HashSet<string>();
		// Every dialogue text shown until the Game screen appears is gathered in a set, so the
		// checks hold whatever the typing speed; the dialogue ends cleared to an empty string.
		Assert.True(EngineHost.RunUntil(() => { shown.Add(dialogue.text); return Current() == "Game"; }, 60f));
		Assert.Contains("YOU JUST HAD TO FIX IT, DIDN'T YOU?", shown);
		Assert.Contains("I TESTED IT 1000 TIMES", shown);
		Assert.Equal("", dialogue.text);
		Assert.True(GameManager.progressFlags["loadingComplete"]);
		// Here the text is read from loadingtext itself, while the loading test read its e1 copy.
		Assert.Equal("LOADING COMPLETE", fill.parent.parent.Find("loadingtext").GetComponent<TextMesh>().text);
		Assert.True(Playing("enter_pony"));

		GameManager.instance.OnPonyJumpingSuccess();
		Assert.Equal("Success", Current());
		// The second pony success moves on from Success to Success2 and raises the stage to 3.
		GameManager.instance.OnPonyJumpingSuccess();
		Assert.Equal("Success2", Current());
		Assert.Equal(3, GameManager.progress);

		GameManager.instance.CodeEvent("crash");
		EngineHost.RunFor(0.35f);
		Assert.Equal("Continue", Current());
		Assert.True(EngineHost.RunUntil(() => Current() == "OS", 3f));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void SuccessScreenLevelsUpEachSecondUntilOverflow()
	{
		// level is a private static field, and a static value outlives earlier tests and scene
		// reloads. It is therefore set to 50 before loading, to match the LEVEL 50 text.
		typeof(SuccessScreen).GetField("level", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 50);
		SuccessScreen success = null;
		Load(() =>
		{
			GameObject screen = Screen("Success");
			success = screen.AddComponent<SuccessScreen>();
			GameObject bar = Child(screen, "bar");
			EngineHost.Set(bar.AddComponent<LoadBar>(), "fill", Child(bar, "fill").transform);
			success.bar = bar.GetComponent<LoadBar>();
			success.levelText = Child(screen, "level").AddComponent<TextMesh>();
			success.levelText.text = "LEVEL 50";
			success.levelText.gameObject.AddComponent<RedBlueEffect>();
			success.particles = Child(screen, "particles").AddComponent<ParticleSystem>();
		});
		ScreenSwitcher.instance.SwitchToScreen("Success");
		EngineHost.RunFor(0.5f);
		// With a precision of 1 the value is rounded to one decimal, so half a second in the fill
		// reads about 0.5: 0.46 would pass, 0.56 would not.
		Assert.Equal(0.5f, GameObject.Find("fill").transform.localScale.x, 1);
		Assert.Equal("LEVEL 50", success.levelText.text);
		// At 1.1 seconds the level has risen once, with particles and the levelup clip. At 2.1
		// seconds it is 52, so the counter gains one level per second.
		EngineHost.RunFor(0.6f);
		Assert.Equal("LEVEL 51", success.levelText.text);
		Assert.True(success.particles.isPlaying);
		Assert.True(Playing("levelup"));
		EngineHost.RunFor(1f);
		Assert.Equal("LEVEL 52", success.levelText.text);
		// From 52 the counter needs about 47 more seconds to reach 99. One second later it shows
		// the overflow text instead of LEVEL 100.
		Assert.True(EngineHost.RunUntil(() => success.levelText.text == "LEVEL 99", 50f));
		EngineHost.RunFor(1.05f);
		Assert.Equal("!INT OVERFLOW ERROR!", success.levelText.text);
	}

	[Fact]
	public void CreditsScrollShowBackAndFindTicketOne()
	{
		Load(() =>
		{
			// GameObject.Find skips inactive objects, so the still hidden Credits screen is
			// reached through the switcher's transform.
			GameObject screen = GameObject.Find("ScreenSwitcher").transform.Find("Credits").gameObject;
			GameObject line = Child(screen, "CreditLine");
			line.AddComponent<TextMesh>();
			line.AddComponent<TriText>();
			Child(line, "shadow").AddComponent<TextMesh>();
			// The inactive line serves as the template: each of the 58 lines checked below carries
			// its shadow child.
			line.SetActive(false);
			CreditsScroller scroller = Child(screen, "Scroller").AddComponent<CreditsScroller>();
			scroller.textObject = line;
			scroller.backButton = screen.transform.Find("credits_back").gameObject;
		});
		EngineHost.Click(GameObject.Find("credits"));
		Transform scroller = GameObject.Find("Scroller").transform;
		// The 58 lines are spaced 0.75 apart downward from 0, so the last line, index 57, sits at
		// -42.75.
		Assert.Equal(58, scroller.childCount);
		Assert.Equal("Producer - Stan Tehdvil", scroller.GetChild(0).Find("shadow").GetComponent<TextMesh>().text);
		Assert.Equal(-0.75f * 57, scroller.GetChild(57).localPosition.y, 3);
		Assert.Null(GameObject.Find("credits_back"));
		// After 5 seconds the scroller has risen past y = 60 with the back button still hidden.
		// The button appears within the next 0.6 seconds, and ticket 1 is found at that point.
		EngineHost.RunFor(5f);
		Assert.True(scroller.position.y > 60f);
		Assert.Null(GameObject.Find("credits_back"));
		EngineHost.RunFor(0.6f);
		Assert.NotNull(GameObject.Find("credits_back"));
		Assert.True(TicketManager.instance.IsTicketFound(1));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void PortalOpensHoversAndReportsItsClick()
	{
		GameObject portal = null, direct = null;
		Load(() =>
		{
			portal = PortalWithAnimator(GameObject.Find("Start2"), "Portal0_1");
			// startOpen makes Portal0_1 open without a click, so one frame after switching to
			// Start2 its animator has the open trigger.
			portal.AddComponent<PuzzlePortal>().startOpen = true;
			direct = PortalWithAnimator(Screen("CodePuzzle0"), "ExitPortal");
			PuzzlePortal exit = direct.AddComponent<PuzzlePortal>();
			// With specifiedDestination set, the exit portal leads to its destinationScreen,
			// Credits.
			exit.specifiedDestination = true;
			exit.destinationScreen = "Credits";
		});
		GameManager.progress = 1;
		ScreenSwitcher.instance.SwitchToScreen("Start2");
		EngineHost.Frame();
		Animator anim = portal.GetComponentInChildren<Animator>();
		Assert.Contains("open", anim.triggers);
		EngineHost.Hover(portal);
		Assert.True(anim.GetBool("mouseover"));
		// Clicking clears the mouseover flag; with no destination specified, Portal0_1 leads to
		// CodePuzzle0.
		EngineHost.Click(portal);
		Assert.False(anim.GetBool("mouseover"));
		Assert.Equal("CodePuzzle0", Current());

		EngineHost.Frame();
		EngineHost.Click(direct);
		Assert.Equal("Credits", Current());
		// The direct switch also shows the FlashOverlay.
		Assert.True(GameObject.Find("FlashOverlay").activeSelf);
		Assert.Empty(EngineHost.errors);
	}
}
