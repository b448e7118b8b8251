using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of each chapter's manager. Keeps the chapter's progress flags and stage, loads them from
/// the save on Awake, and receives the presses, screen switches and code events of its scene.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager instance;

	/// <summary>
	/// Static, so the flags outlive the manager; SaveManager saves and loads them.
	/// </summary>
	public static Dictionary<string, bool> progressFlags;

	public static int progress;

	/// <summary>
	/// Loads the save first, so a chapter's Awake sees SaveManager.noSavedFlags and the loaded flags.
	/// </summary>
	protected virtual void Awake()
	{
		instance = this;
		SaveManager.LoadGame();
	}

	public virtual void OnScreenSwitch(string screen)
	{
	}

	public virtual void ButtonPress(GameObject button)
	{
	}

	public virtual void CodeEvent(string eventID)
	{
	}

	public virtual void OptionChanged(string option, bool on)
	{
	}

	public virtual void DraggableGoalReached(GameObject draggable)
	{
	}

	public virtual void OnPonyJumpingSuccess()
	{
	}
}
