/*
 * Runs the last adventure level. Start widens both cameras and starts "FinalLevelSequence"; when
 * that sequence completes, boss music, the portal sequence and the boss enemy start.
 * SatanFaceReveal and PortalOpen show the face and the portal with screen effects. Pressing the
 * portal keeps the audio and background alive across the load and switches scene after a short
 * effect sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FinalAdventureLevelScreen : MonoBehaviour
{
	[SerializeField]
	private GameObject devilFace;
	[SerializeField]
	private GameObject portal;
	[SerializeField]
	private GameObject scrollingBG;

	void Start()
	{
		// Either camera may be missing or inactive, so each one is checked before its orthographic
		// size is set to 7.
		GameObject screenCamera = GameObject.Find("ScreenCamera");
		GameObject backCamera = GameObject.Find("BackCamera");

		if (screenCamera != null && screenCamera.activeInHierarchy)
		{
			screenCamera.GetComponent<Camera>().orthographicSize = 7f;
		}

		if (backCamera != null && backCamera.activeInHierarchy)
		{
			backCamera.GetComponent<Camera>().orthographicSize = 7f;
		}

		StartCoroutine(GetComponent<DesignTools.DialogueSequencer>().DoSequence("FinalLevelSequence"));
	}

	void OnButtonPress(GameObject button)
	{
		if (button.name == "FinalPortal")
		{
			// DontDestroyOnLoad applies only to root objects, so the background is unparented
			// first. It and the audio controller then survive the scene switch at the end of
			// PortalClickedSequence.
			DontDestroyOnLoad(AudioController.Instance.gameObject);
			scrollingBG.transform.parent = null;
			DontDestroyOnLoad(scrollingBG);
			StartCoroutine(PortalClickedSequence());
		}
	}

	IEnumerator PortalClickedSequence()
	{
		ScreenEffects.instance.QuickFlash();
		portal.GetComponentInChildren<BoxCollider2D>().enabled = false;
		portal.GetComponentInChildren<Animator>().SetTrigger("corefile_clicked");
		portal.transform.FindChild("Binary").GetComponentInChildren<BinaryColumn>().ExpandToSize(90, 42, 80f);
		AudioController.Instance.PlaySound("bootup");
		ScreenEffects.instance.StartScreenObscure();
		
		// 2.45 s plus 0.15 s gives 2.6 s from the click to DoSceneSwitch, while the screen is
		// obscured and the binary column expands.
		yield return new WaitForSeconds(2.45f);
		
		ScreenEffects.instance.Flash();
		yield return new WaitForSeconds(0.15f);
		SaveManager.DoSceneSwitch("game_PART6");
	}

	void SatanFaceReveal()
	{
		ScreenEffects.instance.Flash();
		devilFace.SetActive(true);
	}

	void PortalOpen()
	{
		ScreenEffects.instance.Glitch(0.2f, true);
		portal.SetActive(true);
	}

	void OnSequenceComplete(string sequenceID)
	{
		switch (sequenceID)
		{
			case "FinalLevelSequence":
				AudioController.Instance.CrossFadeLoop("boss_music", 2.5f, 0.5f, 1f);
				StartCoroutine(GetComponent<DesignTools.DialogueSequencer>().DoSequence("PortalSequence"));
				devilFace.GetComponent<SatanBossEnemy>().enabled = true;
				break;
			// Completing the portal sequence does nothing here; the level moves on through the
			// FinalPortal press.
			case "PortalSequence":
				break;
		}
	}
}
