/*
 * Reacts to visibility messages from TypeWhenVisible texts. When the second code text appears, the
 * pony group is shown 2 s later with a glitch. When the third appears, its own RainbowText is
 * enabled after 2.5 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BrokenWorld1Screen : MonoBehaviour
{
	[SerializeField]
	private GameObject spawnedPonies;

	void OnCodeText2BecomeVisible(TypeWhenVisible sender)
	{
		StartCoroutine(SpawnPonies());
	}

	IEnumerator SpawnPonies()
	{
		yield return new WaitForSeconds(2f);
		ScreenEffects.instance.Glitch(0.25f, true);
		spawnedPonies.SetActive(true);
	}

	void OnCodeText3BecomeVisible(TypeWhenVisible sender)
	{
		StartCoroutine(TurnOnRainbow(sender));
	}

	IEnumerator TurnOnRainbow(TypeWhenVisible text)
	{
		yield return new WaitForSeconds(2.5f);
		ScreenEffects.instance.Glitch(0.25f, true);
		text.GetComponent<RainbowText>().enabled = true;
	}
}
