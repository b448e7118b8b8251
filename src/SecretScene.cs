/*
 * Reads a PlayerPrefs value once when the scene starts. The value 2 plays dialogue sequence 1 and
 * 666 swaps two objects, while any other value, including the 0 that GetInt returns when the key
 * is missing, plays sequence 0. The value is then reset to 0.
 */
using UnityEngine;
using DesignTools;

public class SecretScene : MonoBehaviour
{
	[SerializeField]
	private GameObject sixSixSix;

	[SerializeField]
	private GameObject satanFace;

	void Start()
	{
		switch (PlayerPrefs.GetInt("DO NOT SET TO 1!!!"))
		{
		case 2:
			StartCoroutine(GetComponent<DialogueSequencer>().DoSequence(1));
			break;

		case 666:
			sixSixSix.SetActive(true);
			satanFace.SetActive(false);
			break;

		default:
			StartCoroutine(GetComponent<DialogueSequencer>().DoSequence(0));
			break;
		}

		// Resetting to 0 means the next visit takes the default branch unless something sets the
		// value again.
		PlayerPrefs.SetInt("DO NOT SET TO 1!!!", 0);
	}

	void OnSequenceComplete(string ID)
	{
		// Any finished sequence returns to the main menu, whatever its ID.
		Application.LoadLevel("main_menu");
	}
}
