using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The world map, which moves beneath the map pony. A press on a node's button walks the pony to
/// that node, and a node with a level then enters the level's screen; beating the level unlocks the
/// node's section on the return. A section shows while its flag is unlocked.
/// </summary>
public class WorldMapController : MonoBehaviour
{
	public static WorldMapController instance;

	/// <summary>
	/// A node of the map: the screen of its level (empty for none) and the section that beating
	/// the level unlocks, if any.
	/// </summary>
	[System.Serializable]
	public class MapNode
	{
		public Transform node;
		public string levelScreen;
		public bool unlocksSection;
		public GMPart5.UnlockableMapSection section;
	}

	/// <summary>
	/// In the order of GMPart5.UnlockableMapSection.
	/// </summary>
	public List<GameObject> mapSections = new List<GameObject>();

	/// <summary>
	/// The node the pony stands on; the scene sets the first one.
	/// </summary>
	public Transform currentNode;

	[HideInInspector]
	public bool isStartingLevel;

	[SerializeField] private List<MapNode> nodes = new List<MapNode>();

	/// <summary>
	/// The node whose beaten level reaches the keep.
	/// </summary>
	[SerializeField] private Transform keepNode;

	/// <summary>
	/// Map units per second.
	/// </summary>
	[SerializeField] private float moveSpeed = 8f;

	private Vector2 intendedPosition;

	void Awake()
	{
		instance = this;
		intendedPosition = transform.position;
	}

	void Update()
	{
		if (PauseMenu.paused) return;

		transform.position = Vector2.MoveTowards(transform.position, intendedPosition, moveSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Moves the map to the position at moveSpeed.
	/// </summary>
	public void MoveToPosition(Vector2 position)
	{
		intendedPosition = position;
	}

	public void SetPosition(Vector2 position)
	{
		intendedPosition = position;
		transform.position = position;
	}

	/// <summary>
	/// Turns the nodes' buttons on or off, so the map can or cannot be walked.
	/// </summary>
	public void SetMapNodesEnabled(bool nodesEnabled)
	{
		foreach (MapNode n in nodes)
		{
			n.node.Find("NodeButton").GetComponent<Collider2D>().enabled = nodesEnabled;
		}
	}

	/// <summary>
	/// Sets the section's flag and shows the section.
	/// </summary>
	public void UnlockSection(GMPart5.UnlockableMapSection section)
	{
		GameManager.progressFlags[section.ToString()] = true;
		mapSections[(int)section].SetActive(true);
	}

	/// <summary>
	/// Called as the map shows again: no level is starting any more, and a level just beaten from
	/// the current node unlocks its section, or at the keep node starts the keep sequence.
	/// </summary>
	public void OnReturnFromLevel()
	{
		isStartingLevel = false;
		MapNode n = nodes.Find(m => m.node == currentNode);
		if (n == null || !GMPart5.levelSuccessFlag || ScreenSwitcher.instance.previousScreen != n.levelScreen) return;

		if (n.unlocksSection)
			UnlockSection(n.section);
		if (currentNode == keepNode)
			WorldMapScreen.instance.StartKeepReachedSequence();
	}

	/// <summary>
	/// Presses are ignored while the map moves or a level starts.
	/// </summary>
	void OnButtonPress(GameObject button)
	{
		if (button.name != "NodeButton" || isStartingLevel || (Vector2)transform.position != intendedPosition) return;

		MapNode target = nodes.Find(m => m.node == button.transform.parent);
		if (target != null)
			StartCoroutine(WalkTo(target));
	}

	/// <summary>
	/// Moves the map until the node is under the pony, then enters the node's level.
	/// </summary>
	private IEnumerator WalkTo(MapNode target)
	{
		currentNode = target.node;
		MoveToPosition((Vector2)transform.position + (Vector2)(WorldMapPony.instance.transform.position - target.node.position));
		WorldMapPony.instance.SetWalking(true);
		while ((Vector2)transform.position != intendedPosition)
			yield return null;
		WorldMapPony.instance.SetWalking(false);

		if (!string.IsNullOrEmpty(target.levelScreen))
		{
			isStartingLevel = true;
			ScreenSwitcher.instance.TransitionToScreen(target.levelScreen);
		}
	}
}
