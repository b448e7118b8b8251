/*
 * On start, activates the shared soul dialogue instance and marks the 3D game complete.
 */
using UnityEngine;

public class PI3DSuccessScreen : MonoBehaviour {
	
	[SerializeField]
	private SoulDialogueObject soulDialogue;

	void Start () {
		SoulDialogueObject.instance.Activate();
		GameManager.progressFlags["3DComplete"] = true;
	}
}
