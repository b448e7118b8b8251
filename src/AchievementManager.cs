using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A plain stand-in for the store's achievements: it only records what was unlocked. Callers
/// reach it only when ScriptDefines.STEAM_BUILD is set.
/// </summary>
public class AchievementManager : MonoBehaviour
{
	public enum Achievement
	{
		ACH_PROGRESS_1,
		ACH_PROGRESS_2,
		ACH_PROGRESS_3,
		ACH_PROGRESS_4,
		ACH_PROGRESS_5,
		ACH_PROGRESS_6,
		ACH_PROGRESS_7,
		ACH_TICKETS_1,
		ACH_TICKETS_2,
		ACH_TICKETS_3,
		ACH_TICKETS_4,
		ACH_TICKETS_5,
		ACH_SECRET_1,
		ACH_SECRET_2,
		ACH_SECRET_3,
		ACH_SECRET_4
	}

	public static AchievementManager instance;

	public readonly List<Achievement> unlocked = new List<Achievement>();

	void Awake()
	{
		instance = this;
	}

	public void UnlockAchievement(Achievement achievement)
	{
		if (!unlocked.Contains(achievement))
		{
			unlocked.Add(achievement);
		}
	}
}
