/*
 * Tests small display helpers inside the scene built by Chapter1ScreensTests.Load. The cases are
 * objects gated by a progress flag or a found ticket, rainbow colouring, copying text to a shadow
 * child, tally groups of five, and hidden ticket buttons on two screens. Objects are made with
 * Chapter1ScreensTests.Child and configured through EngineHost.Set. Each test then runs frames or
 * seconds and checks active state, text or ticket records.
 */
using System.Collections.Generic;
using System.Linq;
using MenuGeneric;
using UnityEngine;
using Xunit;

public class DisplayHelperTests
{
	private static GameObject Child(GameObject parent, string name)
	{
		return Chapter1ScreensTests.Child(parent, name);
	}

	/// <summary>
	/// Builds a target with a chosen starting state and a gate that acts on it at Start. It returns
	/// the target so the test can read its resulting activeSelf.
	/// </summary>
	private static GameObject Gated(string flag, EnableObjectOnStart.FlagType type, bool enableWhenTrue, bool targetActive)
	{
		GameObject target = Child(null, "target " + flag + " " + enableWhenTrue);
		target.SetActive(targetActive);
		EnableObjectOnStart gate = Child(null, "gate").AddComponent<EnableObjectOnStart>();
		EngineHost.Set(gate, "objectToEnable", target);
		EngineHost.Set(gate, "enableTime", EnableObjectOnStart.EnableTime.OnStart);
		EngineHost.Set(gate, "flagType", type);
		EngineHost.Set(gate, "flagValue", flag);
		EngineHost.Set(gate, "enableWhenTrue", enableWhenTrue);
		return target;
	}

	[Fact]
	public void FlagGatedObjectsFollowTheirFlagOrTicket()
	{
		Chapter1ScreensTests.Load();
		// The flag and ticket 5 are set before Build, so the gates see them when Start runs.
		GameManager.progressFlags["firstPortalOpen"] = true;
		TicketManager.instance.CheckFindTicket(5);
		GameObject[] targets = null;
		EngineHost.Build(() => targets = new[]
		{
			Gated("firstPortalOpen", EnableObjectOnStart.FlagType.ProgressFlag, true, false),
			Gated("loadingComplete", EnableObjectOnStart.FlagType.ProgressFlag, true, true),
			Gated("noSuchFlag", EnableObjectOnStart.FlagType.ProgressFlag, true, true),
			Gated("firstPortalOpen", EnableObjectOnStart.FlagType.ProgressFlag, false, true),
			Gated("5", EnableObjectOnStart.FlagType.TicketCollected, true, false),
		});
		EngineHost.Frame();
		// Expected results: the set flag turns its target on, while "loadingComplete" and the
		// unknown flag turn theirs off even though they started active. The inverted gate on the
		// set flag turns its target off, and found ticket "5" turns its target on. So a gate can
		// both enable and disable.
		Assert.Equal(new[] { true, false, false, false, true }, targets.Select(t => t.activeSelf));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void TextHelpersColourCopyAndTally()
	{
		GameObject rainbow = null, tri = null, tally = null;
		Chapter1ScreensTests.Load(() =>
		{
			rainbow = Child(null, "rainbow");
			rainbow.AddComponent<TextMesh>().text = "ABCD";
			// The third colour is blue at half alpha, which shows up as 80 in the hex tag.
			EngineHost.Set(rainbow.AddComponent<RainbowText>(), "colors", new List<Color> { Color.red, Color.green, new Color(0f, 0f, 1f, 0.5f) });

			tri = Child(null, "tri");
			tri.AddComponent<TextMesh>();
			tri.AddComponent<TriText>();
			Child(tri, "shadow").AddComponent<TextMesh>();

			tally = Child(Child(null, "tallies"), "tally");
			TallyDisplay display = tally.AddComponent<TallyDisplay>();
			List<GameObject> marks = Enumerable.Range(1, 5).Select(i => Child(tally, "mark" + i)).ToList();
			EngineHost.Set(display, "tallyObjects", marks);
			EngineHost.Set(display, "tallySpacing", new Vector2(1f, 0f));
		});

		string r = "<color=#FF0000FF>", g = "<color=#00FF00FF>", b = "<color=#0000FF80>", end = "</color>";
		// Letters take the colours in order and wrap, so D, the fourth letter, gets red again.
		Assert.Equal(r + "A" + end + g + "B" + end + b + "C" + end + r + "D" + end, rainbow.GetComponent<TextMesh>().text);
		EngineHost.RunFor(0.55f);
		// After 0.55 s the palette has moved one step, so A starts on green and the wrap moves
		// along with it.
		Assert.Equal(g + "A" + end + b + "B" + end + r + "C" + end + g + "D" + end, rainbow.GetComponent<TextMesh>().text);

		// One ChangeText call updates both the object's TextMesh and the shadow child's.
		tri.GetComponent<TriText>().ChangeText("HI");
		Assert.Equal("HI", tri.GetComponent<TextMesh>().text);
		Assert.Equal("HI", tri.transform.Find("shadow").GetComponent<TextMesh>().text);

		// A count of 12 is split into 5, 5 and 2, one TallyDisplay group for each under "tallies".
		// In each group, only the mark whose number matches its share is active.
		tally.GetComponent<TallyDisplay>().DisplayTally(12);
		TallyDisplay[] groups = GameObject.Find("tallies").GetComponentsInChildren<TallyDisplay>();
		Assert.Equal(new[] { "mark5", "mark5", "mark2" }, groups.Select(t => t.transform.Cast<Transform>().Single(m => m.gameObject.activeSelf).name));
		// Groups are spaced by tallySpacing (1, 0), so they sit at x = 0, 1 and 2.
		Assert.Equal(new[] { 0f, 1f, 2f }, groups.Select(t => t.transform.localPosition.x));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void HiddenTicketButtonsFindTheirTickets()
	{
		GameObject cheerful = null, premium = null, effect = null;
		Chapter1ScreensTests.Load(() =>
		{
			GameObject screens = Child(null, "Screens");
			GameObject intro = Child(screens, "CheerfulIntro");
			intro.AddComponent<CheerfulIntroScreen>();
			cheerful = Child(intro, "TicketButton");
			// The two buttons are placed at x = -3 and x = 3 so each click lands on only one
			// collider.
			cheerful.transform.position = new Vector3(-3f, 0f, 0f);
			cheerful.AddComponent<BoxCollider2D>();
			cheerful.AddComponent<MenuItem>();
			effect = Child(cheerful, "effect");
			effect.AddComponent<ParticleSystem>();
			effect.AddComponent<SpriteRenderer>();
			AnimatingEffectSprite anim = effect.AddComponent<AnimatingEffectSprite>();
			EngineHost.Set(anim, "frames", new[] { new Sprite(), new Sprite(), new Sprite() });
			EngineHost.Set(anim, "animating", false);

			GameObject premiumScreen = Child(screens, "PremiumMode");
			premiumScreen.AddComponent<PremiumModeScreen>();
			premium = Child(premiumScreen, "TicketButton");
			premium.transform.position = new Vector3(3f, 0f, 0f);
			premium.AddComponent<TextMesh>().text = "?";
			premium.AddComponent<MeshRenderer>();
			premium.AddComponent<RedBlueEffect>();
			premium.AddComponent<PITextMesh>();
			premium.AddComponent<BoxCollider2D>();
			premium.AddComponent<MenuItem>();
			premium.AddComponent<HiddenButtonDestroyOnClick>();
		});

		// Clicking plays the particles and the noisemaker sound, and turns off the button's
		// collider.
		EngineHost.Click(cheerful);
		Assert.True(effect.GetComponent<ParticleSystem>().isPlaying);
		Assert.True(Chapter1ScreensTests.Playing("noisemaker"));
		Assert.False(cheerful.GetComponent<BoxCollider2D>().enabled);
		EngineHost.RunFor(0.12f);
		// After 0.12 s the three-frame effect animation has reached its last frame, index 2.
		Assert.Equal(2, effect.GetComponent<AnimatingEffectSprite>().frameIndex);
		Assert.False(TicketManager.instance.IsTicketFound(22));
		EngineHost.RunFor(1f);
		// Ticket 22 is recorded only after a further delay, not on the click itself.
		Assert.True(TicketManager.instance.IsTicketFound(22));

		GameObject e1 = premium.GetComponent<RedBlueEffect>().e1;
		// The premium button's renderer and its red-blue child stay hidden until the mouse hovers
		// over it.
		Assert.False(premium.GetComponent<Renderer>().enabled);
		Assert.False(e1.activeSelf);
		EngineHost.Hover(premium);
		Assert.True(premium.GetComponent<Renderer>().enabled);
		Assert.True(e1.activeSelf);
		EngineHost.Unhover();
		Assert.False(premium.GetComponent<Renderer>().enabled);
		EngineHost.Click(premium);
		// A click destroys the button and finds ticket 20, so the save holds two tickets: 22 and
		// 20.
		Assert.True(premium == null);
		Assert.True(TicketManager.instance.IsTicketFound(20));
		Assert.Equal(2, SaveManager.GetNumTickets());
	}
}
