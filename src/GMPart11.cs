/*
 * Seeds one default flag when nothing is saved and ties screen changes to lighting and audio.
 * Every switch first resets the scene light; then Intro plays the boot sound, RecoveryMode tints
 * the light with the serialized colour, and Finale crossfades to its loop. OnAutoScrollComplete
 * plays a blip and moves to RecoveryMode.
 */
using UnityEngine;
using MenuGeneric;
using System.Collections.Generic;

public class GMPart11 : GameManager 
{
	public const string FLAG_TEST1 = "test1Flag";

	[SerializeField] private Color recoveryModeLightColor;

	protected override void Awake()
	{
		base.Awake();
		
		if (SaveManager.noSavedFlags)
		{
			Dictionary<string, bool> booleanFlags = new Dictionary<string, bool>();
			booleanFlags.Add(FLAG_TEST1, false);
			
			progressFlags = booleanFlags;
		}
	}

	public override void OnScreenSwitch(string screenID)
	{
		ColorSceneLight.instance.ResetColor();
		switch (screenID)
		{
		case "Intro":
			AudioController.Instance.PlaySound("bootup");
			break;
		case "RecoveryMode":
			ColorSceneLight.instance.SetColor(recoveryModeLightColor);
			break;
		case "Finale":
			AudioController.Instance.CrossFadeLoop("escape_nointro",1f,0.5f,1f);
			break;
		}
	}

	private void OnAutoScrollComplete()
	{
		AudioController.Instance.PlaySound("blip1");
		ScreenSwitcher.instance.SwitchToScreen("RecoveryMode");
	}
}
