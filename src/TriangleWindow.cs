/*
 * Locks the window in place once the eye button is attached and the window is within 0.25 units of
 * (3.25, 2.7). It snaps to that point, disables dragging, shows the text, takes the eye button in
 * with its collider off, and disables itself so this runs once.
 */
using UnityEngine;

public class TriangleWindow : MonoBehaviour
{
	[SerializeField]
	private GameObject illuminatiText;

	void Update()
	{
		if (PauseMenu.paused) return;

		if (EvilEyeButton.attached && Vector2.Distance(transform.position, new Vector2(3.25f, 2.7f)) < 0.25f)
		{
			GetComponent<Draggable>().enabled = false;
			transform.position = new Vector2(3.25f, 2.7f);
			ScreenEffects.instance.Flash();
			illuminatiText.SetActive(true);
			enabled = false;
			TicketManager.instance.CheckFindTicket(12);
			FindObjectOfType<EvilEyeButton>().transform.parent = transform.parent;
			FindObjectOfType<EvilEyeButton>().GetComponent<BoxCollider2D>().enabled = false;
		}
	}
}
