using UnityEngine;

/// <summary>
/// Chapter controller of the scene behind the arcade: seeds the flags of its last demon console.
/// </summary>
public class GMPart8 : GameManager
{
	public const string FLAG_FLASHBACK_SEEN = "flashback3Seen";
	public const string FLAG_QUESTION_ASKED = "question3Asked";
	
	protected override void Awake() {
		base.Awake();
		if (SaveManager.noSavedFlags == true)
		{
			progressFlags = new System.Collections.Generic.Dictionary<string,bool>
			{
				{FLAG_FLASHBACK_SEEN,false},
				{FLAG_QUESTION_ASKED,false}
			};
		}
	}
}
