/*
 * Seeds one progress flag, set to false, when the save manager reports no saved flags.
 */
using UnityEngine;

public class GMPart6 : GameManager
{
	public const string FLAG_1 = " ";
	
	protected override void Awake() {
		base.Awake();
		if (SaveManager.noSavedFlags == true)
		{
			progressFlags = new System.Collections.Generic.Dictionary<string,bool>
			{
				{FLAG_1,false}
			};
		}
	}
}
