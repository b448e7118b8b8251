/*
 * Each unpaused frame, tests the mouse's world point against the object's 2D collider and tints
 * the sprite while hovered, restoring the colour on leave. A left click over it activates and
 * opens the portal, swaps the sprite and disables this script. Reset turns the script back on and
 * restores the original sprite and colour.
 */
using UnityEngine;

public class HiddenPortalButton : MonoBehaviour
{
	public PuzzlePortal portal;

	public SpriteRenderer sR;

	public Color mouseOverColor;

	public Sprite switchToSprite;

	private bool hovering;

	private Color originalColor;

	private Sprite originalSprite;

	private void Start()
	{
		// Both originals are captured here, so Reset relies on Start having run first.
		originalColor = sR.color;
		originalSprite = sR.sprite;
	}

	public void Reset()
	{
		enabled = true;
		sR.sprite = originalSprite;
		sR.color = originalColor;
		GetComponent<RedBlueEffect>().UpdateEffect();
	}

	private void Update()
	{
		if (PauseMenu.paused)
		{
			return;
		}
		Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		if (GetComponent<Collider2D>().OverlapPoint(mousePosition))
		{
			// The hovering flag limits colour writes to the moments of entry and exit.
			if (!hovering)
			{
				sR.color = mouseOverColor;
			}
			hovering = true;
		}
		else
		{
			if (hovering)
			{
				sR.color = originalColor;
			}
			hovering = false;
		}
		if (Input.GetMouseButtonDown(0) && GetComponent<Collider2D>().OverlapPoint(mousePosition))
		{
			portal.gameObject.SetActive(true);
			portal.Open();
			sR.sprite = switchToSprite;
			GetComponent<RedBlueEffect>().UpdateEffect();
			// Disabling stops Update, so the click can't fire again until Reset re-enables it.
			enabled = false;
		}
	}
}
