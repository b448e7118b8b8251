/*
 * Shows the soul dialogue at three stages. Two progress flags choose the stage, and
 * OnSequenceComplete sets each flag as its sequence ends. The static instance is set on enable, so
 * other scripts can call Activate. Clicking the "FinalPortal" button stops the dialogue, plays the
 * portal effects and switches to the next scene.
 */
using UnityEngine;
using System.Collections;

public class SoulDialogueObject : MonoBehaviour
{
	public static SoulDialogueObject instance;
	
	void OnEnable()
	{
		instance = this;
	}

	public void Activate()
	{
		// Trace of the three stages: with neither flag set, NoPortal1 plays; once it completes,
		// first is set, so the next call plays NoPortal2. Once both flags are set, FoundPortal
		// plays. With only the second flag set, the first branch still runs.
		if (!GameManager.progressFlags["firstPortalAttempt"])
		{
			StartCoroutine(GetComponent<DesignTools.DialogueSequencer>().DoSequence("NoPortal1"));
		}
		else if (GameManager.progressFlags["firstPortalAttempt"] && !GameManager.progressFlags["secondPortalAttempt"])
		{
			StartCoroutine(GetComponent<DesignTools.DialogueSequencer>().DoSequence("NoPortal2"));
		}
		else if (GameManager.progressFlags["secondPortalAttempt"])
		{
			StartCoroutine(GetComponent<DesignTools.DialogueSequencer>().DoSequence("FoundPortal"));
		}
	}

	void OnButtonPress(GameObject button)
	{
		if (button.name == "FinalPortal")
		{
			StartCoroutine(PortalClickedSequence(button));

			GetComponent<DesignTools.DialogueSequencer>().StopCurrentSequence();
		}
	}

	IEnumerator PortalClickedSequence(GameObject portal)
	{
		ScreenEffects.instance.QuickFlash();

		// Turning off the collider keeps a second click from starting the sequence again.
		portal.GetComponentInChildren<BoxCollider2D>().enabled = false;

		portal.GetComponentInChildren<Animator>().SetTrigger("corefile_clicked");

		portal.transform.FindChild("Binary").GetComponentInChildren<BinaryColumn>().ExpandToSize(90, 42, 80f);

		ScreenEffects.instance.QuickFlash();

		AudioController.Instance.PlaySound("bootup");

		ScreenEffects.instance.StartScreenObscure();

		// The waits add up to 2.6 seconds between the click and the scene switch.
		yield return new WaitForSeconds(2.45f);

		ScreenEffects.instance.Flash();

		yield return new WaitForSeconds(0.15f);

		SaveManager.DoSceneSwitch("game_PART10");
	}
	
	void OnSequenceComplete(string ID)
	{
		if (ID == "NoPortal1")
		{
			GameManager.progressFlags["firstPortalAttempt"] = true;
			// Both early stages send the player back to the Intro screen after setting their flag.
			ScreenSwitcher.instance.SwitchToScreen("Intro");
		}
		else if (ID == "NoPortal2")
		{
			GameManager.progressFlags["secondPortalAttempt"] = true;
			ScreenSwitcher.instance.SwitchToScreen("Intro");
		}
	}
}
