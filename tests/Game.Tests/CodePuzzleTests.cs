/*
 * Tests the code-puzzle program inside a scene built by EngineHost. Build turns '|'-separated
 * thread strings into a program, and each test then advances time or counted pointer steps. The
 * tests check where the pointer stands, the variable's text and colour, the unlock flag and the
 * recorded errors. Steps counts frames in which OnProgramProcessLine fires, so lines processed by
 * several pointers in one frame count as one step. Spot and Pointer read the program field, so
 * they describe whichever scene was built last.
 */
using System;
using System.Collections.Generic;
using DesignTools;
using UnityEngine;
using Xunit;

public class CodePuzzleTests
{
	/// <summary>
	/// Program of the most recent scene. Build sets it, and the generator test looks it up
	/// afterwards. Spot, Pointer and the pause checks all read it.
	/// </summary>
	private CodeProgram program;
	/// <summary>
	/// Variable shared by every line Build creates. Tests compare its TextMesh text and colour.
	/// </summary>
	private CodeVariable x;

	/// <summary>Chapter 1's opening with its Load screen (and bar) and the puzzles' colours, as the scene holds them.</summary>
	private static void Opening()
	{
		// The chapter level is loaded and filled first, then the Load screen is added under
		// ScreenSwitcher; the solved-puzzle test expects ScreenSwitcher to report "Load" as
		// current.
		Application.LoadLevel("game_PART1");
		Program.BuildOpening();
		GameObject load = new GameObject("Load");
		load.transform.SetParent(GameObject.Find("ScreenSwitcher").transform);
		GameObject bar = new GameObject("load_bar");
		bar.transform.SetParent(load.transform);
		// EngineHost.Set assigns the LoadBar's fill field by name to a fresh transform.
		EngineHost.Set(bar.AddComponent<LoadBar>(), "fill", new GameObject("fill").transform);
		load.SetActive(false);
		// MaterialHandler supplies block colours; the generator test compares a loose block's
		// colour with its continueBlock value.
		new GameObject("MaterialHandler").AddComponent<MaterialHandler>();
	}

	private static void Prefab(string name, params Type[] components)
	{
		// Registers a prefab under the CodePuzzleGeneration path and adds the listed component
		// types to it in the order given.
		GameObject prefab = EngineHost.CreatePrefab("Prefabs/CodePuzzleGeneration/" + name, name);
		foreach (Type t in components) prefab.AddComponent(t);
	}

	/// <summary>
	/// Builds the opening with a program whose threads are '|'-separated lines: "text", "x+N"
	/// (ChangeVar), "x==N" / "x!=N" (conditions), "event:id", "gate", "switch", "slot" (empty),
	/// or a block type (a slot holding that block).
	/// </summary>
	private void Build(params string[] threads)
	{
		// Reset discards the previous scene, so one test can Build several puzzles in turn.
		EngineHost.Reset();
		EngineHost.Build(() =>
		{
			Opening();
			// The Pointer prefab lets the program create extra pointers; the split test finds such
			// a copy under the program as "Pointer(Clone)".
			Prefab("Pointer", typeof(SpriteRenderer), typeof(RedBlueEffect));
			GameObject pointer = new GameObject("Pointer");
			pointer.AddComponent<SpriteRenderer>();
			GameObject variable = new GameObject("X");
			// Starts as "X = 0" in green. ChangeVar lines are expected to rewrite this text, and
			// after a flash the colour returns to green.
			variable.AddComponent<TextMesh>().text = "X = 0";
			variable.GetComponent<TextMesh>().color = Color.green;
			variable.AddComponent<MeshRenderer>();
			variable.AddComponent<RedBlueEffect>();
			x = variable.AddComponent<CodeVariable>();
			x.varName = "X";
			program = new GameObject("Program").AddComponent<CodeProgram>();
			program.pointer = pointer.transform;
			// Last Teleport block seen across all threads; the next Teleport is paired with it.
			CodeBlock teleport = null;
			for (int t = 0; t < threads.Length; t++)
			{
				GameObject thread = new GameObject("Thread" + (t + 1));
				thread.transform.SetParent(program.transform);
				// Threads sit 3 units apart on x, so thread t's pointer spot is at x = 3t +
				// pointerOffset (see Spot).
				thread.transform.position = new Vector3(3f * t, 0f, 0f);
				string[] lines = threads[t].Split('|');
				for (int l = 0; l < lines.Length; l++)
				{
					string s = lines[l];
					GameObject go = new GameObject(s);
					go.transform.SetParent(thread.transform);
					// Line l sits at local y = -l, one unit below the line before it; Spot reads
					// this y back through GetChild(l).
					go.transform.localPosition = new Vector3(1f, -l, 0f);
					CodeLine line = go.AddComponent<CodeLine>();
					// Every line gets the shared variable and conditionTrue, whatever its type.
					line.variable = x;
					line.conditionTrue = true;
					// A string that parses as a BlockType, or the word "slot", becomes a
					// BlockSlot. "Continue" gives a slot holding a Continue block, while "slot"
					// stays empty and skips the rest.
					if (Enum.TryParse(s, out CodeBlock.BlockType type) || s == "slot")
					{
						line.type = CodeLine.LineType.BlockSlot;
						go.AddComponent<SpriteRenderer>();
						if (s == "slot") continue;
						// The block is placed at its slot's world position, marked slotted and
						// added to program.blocks, so tests can fetch it by index.
						GameObject b = new GameObject("block");
						b.transform.position = go.transform.position;
						b.AddComponent<SpriteRenderer>().color = Color.green;
						b.AddComponent<BoxCollider2D>();
						CodeBlock block = b.AddComponent<CodeBlock>();
						block.type = type;
						block.slotted = true;
						line.currentBlock = block;
						program.blocks.Add(block);
						// Only Teleport blocks go on to pairing.
						if (type != CodeBlock.BlockType.Teleport) continue;
						// Each new Teleport and the previous one point at each other. With three,
						// the third pairs with the second, and the first keeps pointing at the
						// second.
						if (teleport != null) (block.teleportPartner, teleport.teleportPartner) = (teleport, block);
						teleport = block;
						continue;
					}
					go.AddComponent<TextMesh>().text = s;
					go.AddComponent<MeshRenderer>();
					// The type is chosen by text. "text" gives Nothing, "gate" SwitchGate,
					// "switch" Switch, "event:" CodeEvent and "x+" ChangeVar. Anything else, such
					// as "x==1", falls through to Conditional.
					line.type = s == "text" ? CodeLine.LineType.Nothing : s == "gate" ? CodeLine.LineType.SwitchGate
						: s == "switch" ? CodeLine.LineType.Switch : s.StartsWith("event:") ? CodeLine.LineType.CodeEvent
						: s.StartsWith("x+") ? CodeLine.LineType.ChangeVar : CodeLine.LineType.Conditional;
					// eventID is the text after the first ':'. When there is no ':', IndexOf gives
					// -1, so the whole string is kept; "text" stays "text".
					line.eventID = s.Substring(s.IndexOf(':') + 1);
					// Only a "!=" in the text gives NotEqual; every other line gets Equal.
					line.conditionType = s.Contains("!=") ? CodeLine.ConditionType.NotEqual : CodeLine.ConditionType.Equal;
					// Takes the number after the last '+' or '='. "x+1" gives 1, "x==1" gives 1
					// and "x!=5" gives 5.
					if (s.StartsWith("x")) line.variableMod = int.Parse(s.Substring(s.LastIndexOfAny(new[] { '+', '=' }) + 1));
				}
			}
		});
	}

	/// <summary>Runs frames until the program has stepped its pointers the given number of times.</summary>
	private static void Steps(int count)
	{
		// -1 matches no frame count, so the first callback always counts.
		int frame = -1;
		int steps = 0;
		Action<CodeLine> seen = line =>
		{
			// Counts distinct frames rather than callbacks. After a split, two pointers processing
			// lines in the same frame make one step.
			if (Time.frameCount != frame) steps++;
			frame = Time.frameCount;
		};
		CodeProgram.OnProgramProcessLine += seen;
		// Waits up to ten seconds. The result is ignored, so a count that is never reached shows
		// up in a later assertion.
		EngineHost.RunUntil(() => steps == count, 10f);
		// Removes the handler so it stops counting on this static event after the wait.
		CodeProgram.OnProgramProcessLine -= seen;
	}

	/// <summary>Where a pointer stands beside a line.</summary>
	private Vector2 Spot(int thread, int line)
	{
		Transform t = program.transform.Find("Thread" + (thread + 1));
		return new Vector2(t.position.x + program.pointerOffset, t.GetChild(line).position.y);
	}

	private Vector2 Pointer()
	{
		return program.pointer.position;
	}

	private static bool Unlocked()
	{
		// The tests expect the codeLockSuccess event line to set this flag.
		return GameManager.progressFlags["loadPuzzleComplete"];
	}

	[Fact]
	public void SolvedPuzzleStepsToItsCodeEvent()
	{
		Build("text|x+1|Continue|event:codeLockSuccess");
		EngineHost.RunFor(0.45f);
		Assert.Equal(Spot(0, 0), Pointer());
		EngineHost.RunFor(0.1f);
		Assert.Equal(Spot(0, 1), Pointer());
		Assert.Equal("X = 1", x.GetComponent<TextMesh>().text);
		Assert.False(Unlocked());
		// Two more steps pass the Continue block and reach the event line, which sets the flag and
		// plays block_hit.
		Steps(2);
		Assert.Equal(Spot(0, 3), Pointer());
		Assert.True(Unlocked());
		Assert.Contains(AudioController.Instance.GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == "block_hit");
		// Half a second later the current screen is Load.
		EngineHost.RunFor(0.5f);
		Assert.Equal("Load", ScreenSwitcher.instance.GetCurrentScreen());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void MistakesPauseOrSendThePointerBack()
	{
		Build("text|x+1|slot|event:codeLockSuccess");
		EngineHost.RunFor(2f);
		Assert.True(program.paused);
		Assert.Equal(Spot(0, 0), Pointer());
		Assert.Equal("X = 0", x.GetComponent<TextMesh>().text);
		Assert.Equal(Color.red, Cursor.instance.GetComponent<SpriteRenderer>().color);

		foreach (string puzzle in new[] { "text|x==1|event:codeLockSuccess", "text|gate|event:codeLockSuccess" })
		{
			Build(puzzle);
			Steps(2);
			Assert.Equal(Spot(0, 0), Pointer());
			Steps(4);
			Assert.False(Unlocked());
		Assert.Empty(EngineHost.errors);
		}
	}

	[Fact]
	public void BlocksRestartShiftSplitAndTeleportThePointer()
	{
		Build("text|Restart|event:codeLockSuccess");
		Steps(2);
		Assert.Equal(Spot(0, 0), Pointer());

		Build("text|RightShift|text", "text|text|text");
		Steps(2);
		Assert.Equal(Spot(1, 1), Pointer());

		Build("text|RightSplit|text", "text|text|text");
		Steps(2);
		Assert.Equal(Spot(0, 2), Pointer());
		Assert.Equal(Spot(1, 1), (Vector2)program.transform.Find("Pointer(Clone)").position);

		// Both pointers change the variable in one step; its flash ends in its own colour.
		Build("text|RightSplit|x+1|text", "text|x+1|text");
		// Each pointer adds 1 in the same step, so X reads 2. After 0.35 s the flash is over.
		Steps(2);
		EngineHost.RunFor(0.35f);
		Assert.Equal("X = 2", x.GetComponent<TextMesh>().text);
		Assert.Equal(Color.green, x.GetComponent<TextMesh>().color);

		Build("text|Teleport|text", "text|text|Teleport|text");
		Steps(2);
		Assert.Equal(Spot(1, 2), Pointer());
		Steps(1);
		Assert.Equal(Spot(1, 3), Pointer());

		// X is 0, so x!=5 holds and the event line is reached after two steps.
		Build("text|x!=5|event:codeLockSuccess");
		Steps(2);
		Assert.True(Unlocked());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void SwitchAheadOfAClonedPointerOpensItsGate()
	{
		// The main pointer ends its thread in the step its clone reaches the switch; the clone
		// must still open the gate the main pointer restarts onto.
		Build("gate|RightSplit|text", "text|text|switch|text");
		Steps(4);
		Assert.Equal(Spot(0, 1), Pointer());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void PulledBlockPausesAndSlottedBlockResumes()
	{
		Build("text|x+1|Continue|text");
		AnimatingEffectSprite glitch = new GameObject("PauseGlitch").AddComponent<ProgramPauseResumeAnimation>().GetComponent<AnimatingEffectSprite>();
		// The glitch gets three sprites, set by name and not animating, so a change of shown
		// sprite proves the pause animation ran.
		EngineHost.Set(glitch, "frames", new[] { new Sprite(), new Sprite(), new Sprite() });
		EngineHost.Set(glitch, "animating", false);
		// Two frames let the program start before the block is pulled.
		EngineHost.Frames(2);
		CodeBlock block = program.blocks[0];
		// threads[0][2] is the Continue slot, the third line of thread 0.
		CodeLine slot = program.threads[0][2];

		// Dragging the block away empties the slot and pauses the run. For just over a second the
		// pointer stays put while the glitch sprite changes.
		EngineHost.Drag(block.gameObject, new Vector3(5f, 3f, 0f));
		Assert.Null(slot.currentBlock);
		Assert.True(program.paused);
		Vector2 stopped = Pointer();
		Sprite shown = glitch.GetComponent<SpriteRenderer>().sprite;
		EngineHost.RunFor(1.05f);
		Assert.Equal(stopped, Pointer());
		Assert.NotSame(shown, glitch.GetComponent<SpriteRenderer>().sprite);

		// A drop 0.3, 0.2 off the slot still counts: the block snaps to the slot's position, the
		// run resumes and the glitch returns to frame 0.
		EngineHost.Drag(block.gameObject, slot.transform.position + new Vector3(0.3f, 0.2f, 0f));
		Assert.Same(block, slot.currentBlock);
		Assert.Equal((Vector2)slot.transform.position, (Vector2)block.transform.position);
		Assert.False(program.paused);
		Assert.Equal(0, glitch.frameIndex);
		Steps(1);
		Assert.NotEqual(stopped, Pointer());
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ActIIIPuzzleScreenTalksOnItsFirstSwitch()
	{
		// Two switches. The first one reached must start the Split dialogue; the second must not.
		Build("text|switch|gate|text|switch|text");
		GameObject screen = new GameObject("Puzzle3Screen");
		GameObject bubble = new GameObject("bubble");
		GameObject split = new GameObject("SplitBlock");
		split.SetActive(false);
		TypedText text = new GameObject("soul_dialogue").AddComponent<TypedText>();
		DialogueSequencer sequencer = screen.AddComponent<DialogueSequencer>();
		DialogueEntry reveal = new DialogueEntry { typedText = text, dialogueText = "LOOK", typeSpeed = 0.05f, waitTime = 0.2f, messageID = "RevealSplitBlock" };
		DialogueEntry ready = new DialogueEntry { typedText = text, dialogueText = "GO", typeSpeed = 0.05f, waitTime = 0.2f, messageID = "OnPuzzleReady" };
		// The sequence's entries carry the message IDs RevealSplitBlock and OnPuzzleReady, with
		// the screen object as receiver. The asserts expect the split block shown with a plock
		// sound, then the program enabled again and the bubble hidden.
		EngineHost.Set(sequencer, "sequences", new List<DialogueSequence> { new DialogueSequence { sequenceID = "Split", messageReceiver = screen, sequence = new List<DialogueEntry> { reveal, ready } } });
		ActIIIPuzzleScreen puzzle = screen.AddComponent<ActIIIPuzzleScreen>();
		EngineHost.Set(puzzle, "program", program);
		EngineHost.Set(puzzle, "speechBubble", bubble);
		EngineHost.Set(puzzle, "splitBlock", split);

		Steps(2);
		// Disabling the program here means the later wait for program.enabled only passes once the
		// dialogue turns it back on.
		program.enabled = false;
		Assert.True(EngineHost.RunUntil(() => split.activeSelf, 1f));
		Assert.True(Chapter1ScreensTests.Playing("plock"));
		Assert.True(EngineHost.RunUntil(() => program.enabled, 1f));
		Assert.True(EngineHost.RunUntil(() => !bubble.activeSelf, 1f));

		// The later switch does not start the dialogue again.
		split.SetActive(false);
		// The split block was hidden again, so it showing up after these steps would mean the
		// dialogue restarted.
		Steps(4);
		EngineHost.RunFor(0.5f);
		Assert.False(split.activeSelf);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void GeneratorBuildsAPuzzleTheProgramRuns()
	{
		// Builds the puzzle through CodePuzzleGenerator from registered prefabs rather than
		// through Build, so x stays unset and the program is looked up afterwards.
		EngineHost.Reset();
		EngineHost.Build(() =>
		{
			Opening();
			// One prefab per generated kind: variable, outline box, line, block and pointer.
			Prefab("CodeVariable", typeof(TextMesh), typeof(MeshRenderer), typeof(RedBlueEffect), typeof(CodeVariable));
			Prefab("OutlineBox", typeof(OutlineBox));
			Prefab("CodeLine", typeof(TextMesh), typeof(MeshRenderer), typeof(CodeLine));
			Prefab("CodeBlock", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(CodeBlock));
			Prefab("Pointer", typeof(SpriteRenderer));
			CodePuzzleGenerator generator = new GameObject("Puzzle").AddComponent<CodePuzzleGenerator>();
			CodeLineEntry add = new CodeLineEntry { lineType = CodeLine.LineType.ChangeVar, lineText = "X += 1" };
			add.changeVarParameters.variableName = "X";
			add.changeVarParameters.variableMod = 1;
			CodeLineEntry unlock = new CodeLineEntry { lineType = CodeLine.LineType.CodeEvent, lineText = "UNLOCK()" };
			unlock.codeEventParameters.eventName = "codeLockSuccess";
			// One start thread with two lines (add 1 to X, then the unlock event), one variable X
			// and one loose Continue block named spare.
			generator.threads = new List<CodeThread> { new CodeThread { isStartThread = true, codeLines = new List<CodeLineEntry> { add, unlock } } };
			generator.variables = new List<CodeVariableEntry> { new CodeVariableEntry { variableID = "X" } };
			generator.blocks = new List<CodeBlockEntry> { new CodeBlockEntry { bname = "spare", blockType = CodeBlock.BlockType.Continue } };
			generator.BuildPuzzle();
		});
		program = GameObject.Find("Puzzle").GetComponent<CodeProgram>();
		Transform thread = program.transform.Find("Thread1");
		// The thread holds exactly the two generated lines, the variable reads "X = 0", the spare
		// block is unslotted and coloured continueBlock, and a pointer exists.
		Assert.Equal(2, thread.childCount);
		Assert.Equal("X += 1", thread.GetChild(0).GetComponent<TextMesh>().text);
		TextMesh variable = program.transform.Find("Variables").GetChild(0).GetComponent<TextMesh>();
		Assert.Equal("X = 0", variable.text);
		CodeBlock block = program.transform.Find("Blocks/spare").GetComponent<CodeBlock>();
		Assert.False(block.slotted);
		Assert.Equal(MaterialHandler.instance.continueBlock, block.GetComponent<SpriteRenderer>().color);
		Assert.NotNull(program.pointer);

		Steps(2);
		Assert.True(Unlocked());
		Assert.Equal("X = 1", variable.text);
		Assert.Equal(Spot(0, 0), Pointer());
		Assert.Empty(EngineHost.errors);
	}
}
