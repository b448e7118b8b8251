/*
 * Tests dialogue playback against the simulated engine in EngineHost. Each test goes through
 * BuildScene, which resets the host and builds the shared screen effects and audio before the
 * test's own objects. It then advances frames or seconds and checks text, current screen, sprites
 * and active state. Private component fields are filled by name with EngineHost.Set, so those
 * strings must match the components' field names.
 */
using System;
using System.Collections.Generic;
using DesignTools;
using UnityEngine;
using Xunit;

public class DialogueTests
{
	/// <summary>The effects and audio objects every scene holds, then the test's own.</summary>
	private static void BuildScene(Action more)
	{
		// Reset is called before Build so that each test starts from the host's reset state and
		// not from the previous test's scene.
		EngineHost.Reset();
		EngineHost.Build(() =>
		{
			ScreenEffects effects = new GameObject("ScreenEffects").AddComponent<ScreenEffects>();
			// Each overlay is a child of the effects object, starts inactive and is stored in
			// glitchOverlay or staticOverlay. Tests detect a running effect with
			// GameObject.Find("glitch"), which in Unity returns only active objects.
			foreach (string name in new[] { "glitch", "static" })
			{
				GameObject overlay = new GameObject(name);
				overlay.transform.SetParent(effects.transform);
				overlay.SetActive(false);
				EngineHost.Set(effects, name + "Overlay", overlay);
			}
			EngineHost.Set(effects, "cameraTransform", new GameObject("Camera").transform);
			new GameObject("AudioController").AddComponent<AudioController>();
			// The test's own objects are created inside the same Build call, after the shared
			// effects and audio objects already exist.
			more();
		});
	}

	/// <summary>
	/// Builds one dialogue line. The caller sets any other entry fields, such as sound or screen
	/// effect, on the returned object.
	/// </summary>
	private static DialogueEntry Entry(TypedText text, string line, float speed, float wait)
	{
		return new DialogueEntry { typedText = text, dialogueText = line, typeSpeed = speed, waitTime = wait };
	}

	private static DialogueSequence Sequence(string id, float delay, params DialogueEntry[] entries)
	{
		// The params array is copied into a new List, which is the type the sequence field holds.
		return new DialogueSequence { sequenceID = id, startDelay = delay, sequence = new List<DialogueEntry>(entries) };
	}

	private static string Text(Component c)
	{
		return c.GetComponent<TextMesh>().text;
	}

	[Fact]
	public void IntroAndSecondDialoguesMoveOnWhenTheirSequencesEnd()
	{
		TypedText text = null;
		BuildScene(() =>
		{
			GameObject switcher = new GameObject("ScreenSwitcher");
			switcher.AddComponent<ScreenSwitcher>();
			text = new GameObject("Speech").AddComponent<TypedText>();
			foreach (string id in new[] { "Intro", "Tutorial1", "Second", "Level2" })
			{
				GameObject screen = new GameObject(id);
				screen.transform.SetParent(switcher.transform);
				// Only Intro starts active, so it is the current screen after the first frame.
				screen.SetActive(id == "Intro");
			}
			GameObject intro = switcher.transform.Find("Intro").gameObject;
			DialogueEntry greeting = Entry(text, "Hello", 0.02f, 0.2f);
			// With clearAfterWait off, "Hello" stays on the TypedText after the entry ends. The
			// later checks after the switch to Tutorial1, and during the Second screen's start
			// delay, rely on this.
			greeting.clearAfterWait = false;
			greeting.soundID = "voice";
			greeting.doScreenEffect = true;
			greeting.screenEffect = ScreenEffectType.Glitch;
			// An empty "Other" sequence is listed before "GreetingSequence". The checks that
			// follow expect the greeting's sound, glitch effect and text.
			EngineHost.Set(intro.AddComponent<DesignTools.DialogueSequencer>(), "sequences",
				new List<DialogueSequence> { Sequence("Other", 0f), Sequence("GreetingSequence", 0f, greeting) });
			intro.AddComponent<IntroDialogueScreen>();

			GameObject second = switcher.transform.Find("Second").gameObject;
			DesignTools.DialogueSequencer secondSequencer = second.AddComponent<DesignTools.DialogueSequencer>();
			// This sequence waits 0.5 s before typing "Again", and its entry keeps the default
			// clearAfterWait.
			EngineHost.Set(secondSequencer, "sequences", new List<DialogueSequence> { Sequence("Talk", 0.5f, Entry(text, "Again", 0.02f, 0.2f)) });
			EngineHost.Set(secondSequencer, "startSequenceID", "Talk");
			second.AddComponent<SecondDialogueScreen>();
		});

		EngineHost.Frame();
		Assert.Equal("Intro", ScreenSwitcher.instance.GetCurrentScreen());
		// The voice sound and the active glitch overlay must both appear within 0.1 s of the intro
		// starting.
		Assert.True(EngineHost.RunUntil(() => Chapter1ScreensTests.Playing("voice") && GameObject.Find("glitch") != null, 0.1f));
		// Worked timing: 5 letters at 0.02 s each is 0.1 s of typing, plus 0.2 s of wait, about
		// 0.3 s, well inside the 2 s limit.
		Assert.True(EngineHost.RunUntil(() => ScreenSwitcher.instance.GetCurrentScreen() == "Tutorial1", 2f));
		Assert.Equal("Hello", Text(text));

		ScreenSwitcher.instance.SwitchToScreen("Second");
		// At 0.4 s the 0.5 s start delay has not yet run out, so the text still shows the intro's
		// "Hello".
		EngineHost.RunFor(0.4f);
		Assert.Equal("Hello", Text(text));
		Assert.True(EngineHost.RunUntil(() => ScreenSwitcher.instance.GetCurrentScreen() == "Level2", 2f));
		// After "Again" is typed and its wait ends, the text is cleared and the screen has moved
		// on to Level2.
		Assert.Equal("", Text(text));
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void TalkingFaceMovesItsMouthOnlyWhileTyping()
	{
		TypedText text = null;
		PISpriteRenderer face = null;
		Sprite open = null, shut = null, idle = null;
		BuildScene(() =>
		{
			open = Resources.Load<Sprite>("open");
			shut = Resources.Load<Sprite>("shut");
			idle = Resources.Load<Sprite>("idle");
			text = new GameObject("Speech").AddComponent<TypedText>();
			GameObject head = new GameObject("Face");
			face = head.AddComponent<PISpriteRenderer>();
			DialogueAnimation anim = head.AddComponent<DialogueAnimation>();
			EngineHost.Set(anim, "frame1", open);
			EngineHost.Set(anim, "frame2", shut);
			EngineHost.Set(anim, "idleFrame", idle);
			EngineHost.Set(anim, "targetText", text);
			// The mouth frames swap every 0.1 s while the target text is typing.
			EngineHost.Set(anim, "animTime", 0.1f);
		});
		EngineHost.Frame();
		// Before any typing, the face shows the idle frame.
		Assert.Same(idle, face.PSprite);

		text.TypeMessage("Hello there, friend", null);
		List<Sprite> seen = new List<Sprite>();
		// Records each sprite change seen while typing is still true; a frame that shows the same
		// sprite as the last entry is skipped.
		while (text.typing)
		{
			EngineHost.Frame();
			if (text.typing && (seen.Count == 0 || seen[seen.Count - 1] != face.PSprite)) seen.Add(face.PSprite);
		}
		// The idle frame stays until the first swap, then the two mouth frames alternate.
		Assert.Same(idle, seen[0]);
		// At least five distinct frames are needed, so the alternation is checked over several
		// swaps.
		Assert.True(seen.Count >= 5);
		// Odd positions must be shut and even positions from 2 onward must be open, for example
		// idle, shut, open, shut, open.
		for (int i = 1; i < seen.Count; i++) Assert.Same(i % 2 == 1 ? shut : open, seen[i]);
		EngineHost.Frame();
		// One frame after typing ends, the face is back on the idle frame.
		Assert.Same(idle, face.PSprite);
	}

	[Fact]
	public void BrokenWorldPartsAppearAfterTheirCodeTextShows()
	{
		GameObject mascot = null, ponies = null;
		RainbowText rainbow = null;
		BuildScene(() =>
		{
			GameObject world2 = new GameObject("BrokenWorld2");
			mascot = Hidden(world2, "Mascot");
			EngineHost.Set(world2.AddComponent<BrokenWorld2Screen>(), "satanMascot", mascot);
			// Mascot and ponies wait on the same message name, but it is sent up from two
			// different code-text objects, CodeText2 and CodeText2b.
			Code(world2, "CodeText2", "OnCodeText2BecomeVisible");
			GameObject world1 = new GameObject("BrokenWorld1");
			ponies = Hidden(world1, "Ponies");
			EngineHost.Set(world1.AddComponent<BrokenWorld1Screen>(), "spawnedPonies", ponies);
			Code(world1, "CodeText2b", "OnCodeText2BecomeVisible");
			rainbow = Code(world1, "CodeText3", "OnCodeText3BecomeVisible").AddComponent<RainbowText>();
			// Rainbow starts disabled; the screen is expected to switch it on later.
			rainbow.enabled = false;
		});

		EngineHost.RunFor(0.6f);
		// After 0.6 s the typing has begun, showing the "i" that starts the typed message.
		Assert.StartsWith("i", GameObject.Find("CodeText2").GetComponent<TextMesh>().text);
		// At 1.9 s in total, both hidden parts are still inactive.
		EngineHost.RunFor(1.3f);
		Assert.False(mascot.activeSelf);
		Assert.False(ponies.activeSelf);
		// By 2.6 s both parts are shown, the typing component has turned itself off, and the
		// glitch overlay and sound are running. The rainbow is still off at this point.
		EngineHost.RunFor(0.7f);
		Assert.True(mascot.activeSelf);
		Assert.True(ponies.activeSelf);
		Assert.False(GameObject.Find("CodeText2").GetComponent<TypeWhenVisible>().enabled);
		Assert.False(rainbow.enabled);
		Assert.NotNull(GameObject.Find("glitch"));
		Assert.True(Chapter1ScreensTests.Playing("glitch"));
		// Only at 3.1 s in total is the rainbow text enabled.
		EngineHost.RunFor(0.5f);
		Assert.True(rainbow.enabled);
	}

	private static GameObject Hidden(GameObject screen, string name)
	{
		GameObject part = new GameObject(name);
		part.transform.SetParent(screen.transform);
		part.SetActive(false);
		return part;
	}

	/// <summary>
	/// Gives the object a MeshRenderer so it can become visible, and a TypeWhenVisible that types
	/// the fixed code line. That component sends the named message up to the screen.
	/// </summary>
	private static GameObject Code(GameObject screen, string name, string message)
	{
		GameObject code = new GameObject(name);
		code.transform.SetParent(screen.transform);
		code.AddComponent<MeshRenderer>();
		TypeWhenVisible typing = code.AddComponent<TypeWhenVisible>();
		EngineHost.Set(typing, "typedMessage", "if (pony) jump();");
		EngineHost.Set(typing, "sendMessageUpWhenVisible", message);
		return code;
	}
}
