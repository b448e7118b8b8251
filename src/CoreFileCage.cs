/*
 * Keeps the core-file cage in step with saved lock progress. Broken locks are stored in
 * PlayerPrefs as a string with one character per lock, '0' broken and '1' intact. SetCurrentLock
 * writes that string and Start replays it. Replaying removes each broken lock along with its chain
 * root and wall, then drops the cage once no active lock remains. Lock buttons open their puzzle
 * portal only after the azazelActivated flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoreFileCage : MonoBehaviour
{
	public const string LOCKS_PREFS_ID = "AZAZEL_BROKEN_LOCKS";
	public static CoreFileCage instance;

	[SerializeField]
	private BossPuzzleAzazel azazelBossPuzzle;
	[SerializeField]
	private GameObject cageBG;
	[SerializeField]
	private List<GameObject> locks = new List<GameObject>();
	[SerializeField]
	private List<GameObject> chains = new List<GameObject>();
	[SerializeField]
	private List<GameObject> walls = new List<GameObject>();

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		BreakBrokenLocks();
	}

	public void SetCurrentLock(GameObject portalChild)
	{
		// The argument is the lock's portal child, so its parent must be in locks. Otherwise
		// IndexOf gives -1 and Insert throws.
		int index = locks.IndexOf(portalChild.transform.parent.gameObject);

		string prefsData = PlayerPrefs.GetString(LOCKS_PREFS_ID);
		if (string.IsNullOrEmpty(prefsData))
		{
			PlayerPrefs.SetString(LOCKS_PREFS_ID, "1111");
			prefsData = "1111";
		}
		// Example: index 2 on "1111": Insert gives "11011", then Remove(3, 1) gives "1101".
		prefsData = prefsData.Insert(index, "0"); // stick a 0 RIGHT before the index
		prefsData = prefsData.Remove(index + 1, 1); // delete the 1 that's next now
		PlayerPrefs.SetString(LOCKS_PREFS_ID, prefsData); // "0" indicates a broken lock!
	}

	public void BreakBrokenLocks()
	{
		string prefsData = PlayerPrefs.GetString(LOCKS_PREFS_ID);
		if (!string.IsNullOrEmpty(prefsData))
		{
			// The saved string needs at least locks.Count characters, since prefsData[i] is read
			// for each lock.
			for (int i = 0; i < locks.Count; i++)
			{
				if (prefsData[i] == '0' && locks[i] != null) // '0' = BROKEN; thanks PlayerPrefs saving ints as strings...
				{
					BreakLock(i);
				}
			}
		}
	}

	void BreakLock(int index)
	{
		if (index > locks.Count - 1) // With some very weirld progress flags, like '7', index sent here will be '7', 
		{							 // and locks[7] will be forever unreachable!! Case = Jumped straight to Part4
			return;
		}

		if (locks[index] != null && locks[index])
		{
			ScreenEffects.instance.Flash();
			// DestroyImmediate makes locks[index] compare null right away, so the loops below
			// already treat it as broken. Destroy would take effect only after the frame.
			DestroyImmediate(locks[index]);
			Destroy(chains[index].transform.FindChild("root").gameObject);
			Destroy(walls[index]);
		}

		for (int i = 0; i < locks.Count; i++)
		{
			if (locks[i] == null)
			{
				// Every lock already gone has its chain removed after 1.5 seconds.
				Destroy(chains[i], 1.5f);
			}
		}

		bool breakEverything = true;
		foreach (GameObject obj in locks)
		{
			// An inactive lock counts as broken too.
			if (obj != null && obj.activeInHierarchy)
			{
				breakEverything = false;
			}
		}
		
		if (breakEverything)
		{
			// With no lock left, the cursor's blocked zone is cleared and the cage background is
			// removed.
			Cursor.instance.blockedZone = null;
			Destroy(cageBG);
		}
	}

	void OnButtonPress(GameObject button)
	{
		if (button.name.ToLower().Contains("lock") && GameManager.progressFlags["azazelActivated"])
		{
			ScreenEffects.instance.Glitch(0.2f);
			button.GetComponentInChildren<PuzzlePortal>().Open();
		}
	}

	void OnButtonStartHover(GameObject button)
	{
		if (button.name.Contains("lock"))
		{
			button.GetComponent<SpriteRenderer>().color = Color.white;
		}
	}

	void OnButtonStopHover(GameObject button)
	{
		if (button.name.Contains("lock"))
		{
			button.GetComponent<SpriteRenderer>().color = Color.black;
		}
	}
}
