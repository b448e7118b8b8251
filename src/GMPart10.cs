/*
 * Seeds a single false flag when nothing is saved, starts the hum loop on Start, and responds only
 * to the option_restart button. That button starts a shutdown: the sound plays; the screen
 * switcher, the static object and the cursor are hidden; an achievement may unlock; and after 6 s
 * the scene game_PART11 loads.
 */
using UnityEngine;
using MenuGeneric;
using System.Collections;
using System.Collections.Generic;

public class GMPart10 : GameManager 
{
	public const string FLAG_ASMODEUS_ACTIVATED = "asmodeusActivated";

	protected override void Awake()
	{
		base.Awake();
		
		if (SaveManager.noSavedFlags)
		{
			Dictionary<string, bool> booleanFlags = new Dictionary<string, bool>();
			booleanFlags.Add(FLAG_ASMODEUS_ACTIVATED, false);
			
			progressFlags = booleanFlags;
		}
	}

	private void Start()
	{
		AudioController.Instance.CrossFadeLoop("hum",1f,0.5f,0.8f);
	}

	public override void ButtonPress(GameObject button)
	{
		switch(button.name)
		{
		case "option_restart":
			StartCoroutine(ShutDownSequence());
			break;
		}
	}

	private IEnumerator ShutDownSequence()
	{
		AudioController.Instance.PlaySound("shutdown");
		GameObject staticObj = GameObject.Find("static");
		ScreenSwitcher.instance.gameObject.SetActive(false);
		staticObj.SetActive(false);
		Cursor.instance.gameObject.SetActive(false);
        if(ScriptDefines.STEAM_BUILD && AchievementManager.instance) {
            AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_PROGRESS_7);
        }
		yield return new WaitForSeconds(6f);
		SaveManager.DoSceneSwitch("game_PART11");
	}
}
