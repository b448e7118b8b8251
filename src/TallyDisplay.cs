/*
 * Shows a count as tally groups of up to five. This object activates the single sprite for
 * min(count, 5), and any remainder above five goes to a clone placed one spacing further along,
 * which repeats the process. For example, 12 gives groups of 5, 5 and 2.
 */
using System.Collections.Generic;
using UnityEngine;

public class TallyDisplay : MonoBehaviour {
	[SerializeField]
	private List<GameObject> tallyObjects;
	[SerializeField]
	private Vector2 tallySpacing;

	public void DisplayTally(int count) {
		// The list needs at least five entries.
		for (int i = 0; i < 5; i++) {
			tallyObjects[i].SetActive(false);
		}
		if (count > 0) {
			tallyObjects[Mathf.Min(count - 1, 4)].SetActive(true);
		}
		if (count > 5) {
			GameObject item = Instantiate(gameObject);
			item.transform.parent = transform.parent;
			item.transform.localPosition = (Vector2)transform.localPosition + tallySpacing;
			item.GetComponent<TallyDisplay>().DisplayTally(count - 5);
		}
	}
}
