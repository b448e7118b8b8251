/*
 * Marks Devil Island complete as soon as the screen starts, then activates the soul dialogue 1.5 s
 * later.
 */
using UnityEngine;
using System.Collections;

public class PIDevilIslandSuccessScreen : MonoBehaviour {
	
	[SerializeField]
	private SoulDialogueObject soulDialogue;
	
	void Start () {
		GameManager.progressFlags["devilIslandComplete"] = true;
		StartCoroutine(WaitThenActivate());
	}
	
	private IEnumerator WaitThenActivate () {
		yield return new WaitForSeconds(1.5f);
		soulDialogue.Activate();
	}
}
