/*
 * When the second code text reports it is visible, this waits 1.5 s, plays a glitch and shows the
 * mascot object.
 */
using UnityEngine;
using System.Collections;

public class BrokenWorld2Screen : MonoBehaviour
{
	[SerializeField]
	private GameObject satanMascot;

	void OnCodeText2BecomeVisible(TypeWhenVisible sender)
	{
		StartCoroutine(SpawnMascot());
	}

	IEnumerator SpawnMascot()
	{
		yield return new WaitForSeconds(1.5f);
		ScreenEffects.instance.Glitch(0.25f, true);
		satanMascot.SetActive(true);
	}
}
