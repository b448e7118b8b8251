using UnityEngine;

/// <summary>
/// Dragged with the mouse while enabled. Let go near its goal, it snaps there, stays put, and
/// tells the chapter's manager.
/// </summary>
public class Draggable : MonoBehaviour
{
	[SerializeField] private Vector2 goalPosition;
	[SerializeField] private float goalDistance = 0.5f;

	private bool dragging;
	private Vector2 grabOffset;

	void OnMouseDown()
	{
		if (!enabled || Camera.main == null) return;
		dragging = true;
		grabOffset = (Vector2)transform.position - MousePosition();
	}

	void Update()
	{
		if (!dragging) return;
		Vector2 position = MousePosition() + grabOffset;
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}

	void OnMouseUp()
	{
		if (!dragging) return;
		dragging = false;
		if (Vector2.Distance(transform.position, goalPosition) < goalDistance)
		{
			transform.position = new Vector3(goalPosition.x, goalPosition.y, transform.position.z);
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			if (body != null) body.isKinematic = true;
			if (GameManager.instance != null)
			{
				GameManager.instance.DraggableGoalReached(gameObject);
			}
		}
	}

	private Vector2 MousePosition()
	{
		return Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}
}
