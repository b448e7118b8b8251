using System;
using System.Collections.Generic;

/// <summary>
/// What the game remembers of the player across its scenes: the name given in the first chat,
/// every line typed into a chat, and a few saved answers and markers. Static, so scene loads keep
/// it.
/// </summary>
public static class GameData
{
	public enum SavedStringID
	{
		BaphometQuestion1ID,
		BaphometQuestion2ID,
		BaphometQuestion3ID,
		BuerEncountered
	}

	public static string playerName = string.Empty;

	public static List<string> PlayerInput = new List<string>();

	/// <summary>
	/// Every ID holds a string, empty until it is set.
	/// </summary>
	public static Dictionary<SavedStringID, string> savedStrings = new Dictionary<SavedStringID, string>();

	static GameData()
	{
		foreach (SavedStringID id in Enum.GetValues(typeof(SavedStringID)))
		{
			savedStrings[id] = string.Empty;
		}
	}
}
