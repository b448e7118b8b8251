/*
 * Runs the profile login screen. Pressing a profile's button singles it out: the other profiles
 * are hidden, it moves to x = 0, and a password panel opens with either the normal or the
 * corrupted field. Submit checks the current profile's name and the typed password, then switches
 * screen; Back restores the list. The corrupted profile replaces its disabled counterpart only
 * once the second conversation flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserProfiles : MonoBehaviour
{
	[SerializeField]
	private List<GameObject> profileObjects;
	[SerializeField]
	private GameObject passwordPanel;
	[SerializeField]
	private TextMeshField passwordField;
	[SerializeField]
	private TextMeshField corruptedPasswordField;
	[SerializeField]
	private GameObject corruptedProfile;
	[SerializeField]
	private GameObject corruptedDisabledProfile;

	/// <summary>
	/// Set when a profile is picked. Submit and BackToSelectProfiles read it, so they expect a
	/// profile to have been picked first.
	/// </summary>
	private GameObject currentProfile;
	private float cachedProfileXPos;
	/// <summary>
	/// Set through CorruptedFieldBroken. Once true, submitting on the corrupted profile opens
	/// "CorruptedProfile" whatever text was typed.
	/// </summary>
	private bool corruptedFieldBroken;

	void Start()
	{
		if (!GameManager.progressFlags["firstConversationComplete"])
			AudioController.Instance.PlaySound("login_jingle");
	}

	void OnEnable()
	{
		if (GameManager.progressFlags["secondConversationComplete"])
		{
			corruptedProfile.SetActive(true);
			corruptedDisabledProfile.SetActive(false);
		}
		else
		{
			corruptedProfile.SetActive(false);
			corruptedDisabledProfile.SetActive(true);
		}
	}

	void Update()
	{
		if (PauseMenu.paused) return;

		// Return acts as a press of the scene object named "SubmitButton" while the password panel
		// is showing.
		if (passwordPanel.activeInHierarchy && Input.GetKeyDown(KeyCode.Return))
			OnButtonPress(GameObject.Find("SubmitButton"));
	}

	private void CorruptedFieldBroken()
	{
		corruptedFieldBroken = true;
	}

	void OnButtonPress(GameObject button)
	{
		// A press counts as a profile pick only if the button's parent is one of the listed
		// profiles and is not the disabled corrupted profile.
		if (button.transform.parent && profileObjects.Contains(button.transform.parent.gameObject) && button.transform.parent.gameObject != corruptedDisabledProfile)
		{
			currentProfile = button.transform.parent.gameObject;
			passwordPanel.SetActive(true);
			button.GetComponent<BoxCollider2D>().enabled = false;
			// The old x is cached so BackToSelectProfiles can put the profile back; y is left
			// unchanged.
			cachedProfileXPos = currentProfile.transform.position.x;
			currentProfile.transform.position = new Vector2(0f, currentProfile.transform.position.y);
			foreach (GameObject profile in profileObjects)
			{
				if (profile != currentProfile)
					profile.SetActive(false);
			}
			if (button.transform.parent.name == "UserProfile_Corrupted")
			{
				passwordField.gameObject.SetActive(false);
				corruptedPasswordField.gameObject.SetActive(true);
			}
			else
			{
				passwordField.gameObject.SetActive(true);
				corruptedPasswordField.gameObject.SetActive(false);
			}
		}
		
		if (button.name == "SubmitButton")
		{
			// The guest profile needs no password. The soul and Satan checks use passwordField,
			// and the Satan one lower-cases the input first, so "ABC" matches a stored "abc".
			if (currentProfile.name == "UserProfile_Guest")
			{
				BackToSelectProfiles();
				ScreenSwitcher.instance.SwitchToScreen("GuestProfile");
				AudioController.Instance.PlaySound("blip1");
			}
			else if (currentProfile.name == "UserProfile_Soul" && passwordField.GetText() == GameStrings.soulProfilePassword)
			{
				BackToSelectProfiles();
				ScreenSwitcher.instance.SwitchToScreen("SoulProfile");
				AudioController.Instance.PlaySound("blip1");
			}
			else if (currentProfile.name == "UserProfile_Corrupted")
			{
				// A broken corrupted field takes precedence. The typed password is checked only
				// while the field still works.
				if (corruptedFieldBroken)
				{
					BackToSelectProfiles();
					ScreenSwitcher.instance.SwitchToScreen("CorruptedProfile");
					AudioController.Instance.PlaySound("blip1");
				}
				else if (corruptedPasswordField.GetText() == GameStrings.corruptedProfilePassword)
				{
					BackToSelectProfiles();
					ScreenSwitcher.instance.SwitchToScreen("SecretProfile");
					AudioController.Instance.CrossFadeLoop("sanctuary", 0.7f, 0.5f, 1f);
					AudioController.Instance.PlaySound("blip1");
					// The achievement unlocks only in builds with STEAM_BUILD set and only when
					// the manager exists.
					if (ScriptDefines.STEAM_BUILD && AchievementManager.instance)
						AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_SECRET_1);
				}
				else
				{
					AudioController.Instance.PlaySound("blip2");
				}
			}
			else if (currentProfile.name == "UserProfile_Satan" && passwordField.GetText().ToLower() == GameStrings.satanProfilePassword)
			{
				BackToSelectProfiles();
				ScreenSwitcher.instance.SwitchToScreen("SatanProfile");
				AudioController.Instance.PlaySound("blip1");
			}
			else
			{
				AudioController.Instance.PlaySound("blip2");
			}

			// Both fields are cleared after every submit, whether or not it matched.
			passwordField.Reset();
			corruptedPasswordField.Reset();
		}

		if (button.name == "BackButton")
		{
			BackToSelectProfiles();
		}
	}

	void BackToSelectProfiles()
	{
		passwordPanel.SetActive(false);
		currentProfile.transform.position = new Vector2(cachedProfileXPos, currentProfile.transform.position.y);
		currentProfile.GetComponentInChildren<BoxCollider2D>().enabled = true;
		foreach (GameObject profile in profileObjects)
		{
			profile.SetActive(true);
		}

		// This repeats OnEnable's check because the loop above reactivates every listed profile,
		// which may include both corrupted variants.
		if (GameManager.progressFlags["secondConversationComplete"])
		{
			corruptedProfile.SetActive(true);
			corruptedDisabledProfile.SetActive(false);
		}
		else
		{
			corruptedProfile.SetActive(false);
			corruptedDisabledProfile.SetActive(true);
		}
	}
}
