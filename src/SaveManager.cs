using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the game in PlayerPrefs: the scene to continue in, its progress flags and stage, the
/// found tickets and the finished playthroughs.
/// </summary>
public static class SaveManager
{
	private const string SCENE_PREFSID = "SAVED_SCENE";
	private const string FLAGS_PREFSID = "SAVED_FLAGS";
	private const string PROGRESS_PREFSID = "SAVED_PROGRESS";
	private const string TICKETS_PREFSID = "SAVED_TICKETS";
	private const string PLAYTHROUGHS_PREFSID = "PLAYTHROUGHS";

	/// <summary>
	/// Set by LoadGame when the save holds no flags for the loaded scene, so the chapter seeds its
	/// defaults.
	/// </summary>
	public static bool noSavedFlags = true;

	/// <summary>
	/// Saves the loaded scene with the current flags, stage and tickets.
	/// </summary>
	public static void SaveGame()
	{
		PlayerPrefs.SetString(SCENE_PREFSID, Application.loadedLevelName);
		if (GameManager.progressFlags != null)
		{
			List<string> flags = new List<string>();
			foreach (KeyValuePair<string, bool> flag in GameManager.progressFlags)
			{
				flags.Add(flag.Key + "=" + (flag.Value ? "1" : "0"));
			}
			PlayerPrefs.SetString(FLAGS_PREFSID, string.Join(";", flags.ToArray()));
		}
		PlayerPrefs.SetInt(PROGRESS_PREFSID, GameManager.progress);
		SaveTickets();
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Loads the found tickets, and the flags and stage when the save is of the loaded scene;
	/// otherwise the chapter starts from stage 0 with noSavedFlags set.
	/// </summary>
	public static void LoadGame()
	{
		TicketManager.foundTickets.Clear();
		foreach (string id in PlayerPrefs.GetString(TICKETS_PREFSID).Split(','))
		{
			int ticketID;
			if (int.TryParse(id, out ticketID))
			{
				TicketInfo ticket = new TicketInfo();
				ticket.ID = ticketID;
				TicketManager.foundTickets.Add(ticket);
			}
		}

		if (PlayerPrefs.GetString(SCENE_PREFSID) == Application.loadedLevelName && PlayerPrefs.HasKey(FLAGS_PREFSID))
		{
			Dictionary<string, bool> flags = new Dictionary<string, bool>();
			foreach (string entry in PlayerPrefs.GetString(FLAGS_PREFSID).Split(';'))
			{
				int split = entry.LastIndexOf('=');
				if (split > 0)
				{
					flags[entry.Substring(0, split)] = entry.Substring(split + 1) == "1";
				}
			}
			GameManager.progressFlags = flags;
			GameManager.progress = PlayerPrefs.GetInt(PROGRESS_PREFSID);
			noSavedFlags = false;
		}
		else
		{
			GameManager.progress = 0;
			noSavedFlags = true;
		}
	}

	public static bool SaveDataExists()
	{
		return PlayerPrefs.HasKey(SCENE_PREFSID);
	}

	/// <summary>
	/// Wipes every pref: the save, the tickets, the playthroughs and the settings.
	/// </summary>
	public static void ClearAllGameData()
	{
		PlayerPrefs.DeleteAll();
		TicketManager.foundTickets.Clear();
		noSavedFlags = true;
	}

	public static int GetNumPlaythroughs()
	{
		return PlayerPrefs.GetInt(PLAYTHROUGHS_PREFSID);
	}

	public static int GetNumTickets()
	{
		int count = 0;
		foreach (string id in PlayerPrefs.GetString(TICKETS_PREFSID).Split(','))
		{
			int ticketID;
			if (int.TryParse(id, out ticketID)) count++;
		}
		return count;
	}

	/// <summary>
	/// Saves the game as continuing at the start of the named scene, then loads it. With no name
	/// the caller loads the next scene itself, and the game is only saved.
	/// </summary>
	public static void DoSceneSwitch(string scene)
	{
		if (string.IsNullOrEmpty(scene))
		{
			SaveGame();
			return;
		}
		PlayerPrefs.SetString(SCENE_PREFSID, scene);
		PlayerPrefs.DeleteKey(FLAGS_PREFSID);
		PlayerPrefs.SetInt(PROGRESS_PREFSID, 0);
		SaveTickets();
		PlayerPrefs.Save();
		Application.LoadLevel(scene);
	}

	private static void SaveTickets()
	{
		List<string> ids = new List<string>();
		foreach (TicketInfo ticket in TicketManager.foundTickets)
		{
			ids.Add(ticket.ID.ToString());
		}
		PlayerPrefs.SetString(TICKETS_PREFSID, string.Join(",", ids.ToArray()));
	}
}
