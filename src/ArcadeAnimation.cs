/*
 * Preloads the next scene in the background while an animation plays and holds its activation
 * until the animation reports completion; the current scene chooses which scene loads.
 */
using UnityEngine;

public class ArcadeAnimation : MonoBehaviour {

	private AsyncOperation loadingOp;

	void Start()
	{
		Time.timeScale = 1f;
		if (Application.loadedLevelName == "ASDIJOIAS001AKJS0L") {
			loadingOp = Application.LoadLevelAsync("main_menu");
		}
		else {
			loadingOp = Application.LoadLevelAsync("game_PART8");
		}
		loadingOp.allowSceneActivation = false;
	}

	void OnAnimComplete()
	{
		loadingOp.allowSceneActivation = true;
		SaveManager.DoSceneSwitch(string.Empty);
	}
}
