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
	internal static void Load5(Action more)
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
			Screen("CoinLevel");
			more();
		});
		Application.LoadLevel("game_PART5");
		EngineHost.Frame();
	}

	private static bool Found(int ticket) => TicketManager.instance.IsTicketFound(ticket);

	[Fact]
	public void WorldMapIntroPlaysOnceThePonyEntersALevelAndItsWinUnlocksTheBoatThatSpendsTheCoin()
	{
		Load5(() => { });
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
}
