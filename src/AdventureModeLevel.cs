/*
 * Drives one side-scrolling level: enabling it enlarges the cameras and rebuilds the level with a
 * fresh pony. Update turns the pony's distance to the goal post into progress for the bar and the
 * enemy sequence. OnPonyCollision, reached from child objects through SendMessageUpwards, decides
 * between completing, resetting or collecting a coin. Success or failure is written to
 * GMPart5.levelSuccessFlag before switching screens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AdventureModeLevel : MonoBehaviour
{
	[SerializeField] GameObject ponyPrefab;
	[SerializeField] GameObject pony;
	[SerializeField] GameObject scrollingLevel;
	[SerializeField] bool transitionToNextScene;
	[SerializeField] AdventureModeEnemies enemies;
	[SerializeField] GameObject goalPost;
	[SerializeField] bool enableLasers;
	[SerializeField] bool enableWings;
	[SerializeField] ProgressBar progressBar;
	[SerializeField] string destinationScreen = "WorldMap";
	[SerializeField] bool resizeCamera = true;

	float originalGoalDistance;

	public event Action OnLevelReset;

	/// <summary>
	/// Set on quit so OnDisable and SetCamSizes leave cameras and ScreenEffects alone while the
	/// application shuts down.
	/// </summary>
	bool applicationQuitting;

	void OnApplicationQuit()
	{
		applicationQuitting = true;
	}

	void OnEnable()
	{
		if (resizeCamera)
			SetCamSizes(6);
		ResetLevel();
	}

	void OnDisable()
	{
		// Cameras return to size 5 only when this level does not hand over to the next scene.
		if(!transitionToNextScene && resizeCamera)
			SetCamSizes(5);
		if (!applicationQuitting)
			ScreenEffects.instance.EndScreenShake();
	}

	private void ResetLevel()
	{
		if(ScreenEffects.instance)
			ScreenEffects.instance.EndScreenShake();

		scrollingLevel.transform.position = Vector2.zero;
		// Measured from the pony still in place before the respawn. The minus 1 makes progress
		// start a little above 1: a distance of 21 gives 20, so progress starts at 1.05.
		originalGoalDistance = Mathf.Abs(goalPost.transform.position.x - pony.transform.position.x) - 1;
		if (enemies != null)
			enemies.Reset();

		// Hacks to make scenery disappear or respawn
		foreach (ScrollingScenery s in GetComponentsInChildren<ScrollingScenery>())
			s.Reset();

		// Respawn to pre-game-start position
		Destroy(pony);
		pony = Instantiate(ponyPrefab);
		pony.transform.parent = transform;
		if (enableLasers)
			pony.GetComponentInChildren<PonyHead>().lasersEnabled = true;
		if(enableWings)
			pony.GetComponentInChildren<Pony>().wingsEnabled = true;
		if (Application.loadedLevelName == "game_PART5" && ScreenSwitcher.instance.GetCurrentScreen() == "Level1") {
					// Part 5 Level 1 overrides enableLasers with the lasersFixed flag on the new
					// pony's head.
					pony.GetComponentInChildren<PonyHead>().lasersEnabled = GameManager.progressFlags["lasersFixed"];
				}
		if (Application.loadedLevelName == "game_PART5" && GameManager.progressFlags["wingsUnlocked"]){
			Pony.instance.wingsEnabled = true;
		}

		// Raised last, after the new pony exists and its laser and wing flags are set.
		if (OnLevelReset != null)
			OnLevelReset();
	}

	void Update()
	{
		if (PauseMenu.paused)
			return;

		if (goalPost != null)
		{
			// Progress falls toward 0 as the goal nears, so the enemy sequence gets 1 - progress:
			// a distance of 10 out of 20 gives 0.5 for both.
			float progress = Mathf.Abs(goalPost.transform.position.x - pony.transform.position.x) / originalGoalDistance;
			progressBar.SetProgress(progress);
			if (enemies != null)
				enemies.ProgressEnemySequence (1f - progress);
		}

		if (PIDebug.SkipCommandPressed())
		{
			GMPart5.levelSuccessFlag = true;
			ScreenSwitcher.instance.SwitchToScreen("WorldMap");
		}
		if (PIDebug.UnlockCommandPressed())
		{
			Pony.instance.wingsEnabled = true;
		}
	}

	void SetCamSizes(int size)
	{
		if (!applicationQuitting)
		{
			GameObject screenCam = GameObject.Find("ScreenCamera");
			GameObject backCam = GameObject.Find("BackCamera");
			// Cameras are found by name and skipped when absent or inactive.
			if (screenCam != null && screenCam.activeInHierarchy)
				screenCam.GetComponent<Camera>().orthographicSize = size;
			if (backCam != null && backCam.activeInHierarchy)
				backCam.GetComponent<Camera>().orthographicSize = size;
		}
	}

	void OnButtonPress(GameObject button)
	{
		if (button.name.Contains("Back"))
		{
			GMPart5.levelSuccessFlag = false;
			ScreenSwitcher.instance.SwitchToScreen("WorldMap");
		}
	}

	void OnPonyCollision(GameObject other)
	{
		if (other == goalPost)
		{
			GMPart5.levelSuccessFlag = true;
			StartCoroutine(LevelCompleteSequence());
		} 
		else if (other.name.ToLower().Contains("gate") || other.name.ToLower().Contains("enemy"))
		{
			ScreenEffects.instance.Flash();

			ResetLevel();
		}
		else if(other.name.ToLower().Contains("projectile"))
		{
			ScreenEffects.instance.Flash();
			ResetLevel();
			Destroy(other);
		}
		else if(other.name == "Coin")
		{
			GameManager.progressFlags["coinFound"] = true;
			Destroy(other);
			AudioController.Instance.PlaySound("var_up");
		}
	}

	IEnumerator LevelCompleteSequence()
	{
		AudioController.Instance.PlaySound("levelup");
		Time.timeScale = 0.01f;
		// Scaled wait at timeScale 0.01, about half a real second of freeze.
		yield return new WaitForSeconds(0.005f);
		Time.timeScale = 1f;

		if (transitionToNextScene)
			ScreenSwitcher.instance.TransitionToScreen(destinationScreen);
		else
		{
			ScreenEffects.instance.Flash();
			ScreenSwitcher.instance.SwitchToScreen(destinationScreen);
		}
	}
}
