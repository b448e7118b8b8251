using UnityEngine;

/// <summary>
/// The game's own cursor, drawn in place of the system one. It follows the mouse unless forced
/// toward a point, never enters its blocked zone, and points toward its focus point when one is set.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class Cursor : MonoBehaviour
{
	public enum CursorType
	{
		Default,
		Targeting
	}

	public static Cursor instance;

	/// <summary>
	/// A zone the cursor may not enter; it stops at the zone's edge.
	/// </summary>
	public Collider2D blockedZone;

	/// <summary>
	/// The sprite for each cursor type, in the order of CursorType.
	/// </summary>
	[SerializeField] private Sprite[] typeSprites;

	private Color originalColor;
	private bool forcing;
	private Vector2 forcedPosition;
	private float forceSpeed;
	private bool hasFocusPoint;
	private Vector2 focusPoint;

	void Awake()
	{
		instance = this;
		originalColor = GetComponent<SpriteRenderer>().color;
		UnityEngine.Cursor.visible = false;
	}

	void Update()
	{
		Vector2 target;
		if (forcing)
		{
			target = Vector2.MoveTowards(transform.position, forcedPosition, forceSpeed * Time.deltaTime);
		}
		else
		{
			if (Camera.main == null) return;
			target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		if (blockedZone == null || !blockedZone.OverlapPoint(target))
		{
			transform.position = new Vector3(target.x, target.y, transform.position.z);
		}

		if (hasFocusPoint)
		{
			Vector2 toFocus = focusPoint - (Vector2)transform.position;
			transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(toFocus.y, toFocus.x) * Mathf.Rad2Deg - 90f);
		}
		else
		{
			transform.rotation = Quaternion.identity;
		}
	}

	public void SetCursorType(CursorType type)
	{
		if (typeSprites != null && (int)type < typeSprites.Length)
		{
			GetComponent<SpriteRenderer>().sprite = typeSprites[(int)type];
		}
	}

	public void ChangeColor(Color color)
	{
		GetComponent<SpriteRenderer>().color = color;
	}

	public void ResetColor()
	{
		GetComponent<SpriteRenderer>().color = originalColor;
	}

	/// <summary>
	/// Plays the click animation, for clicks the game makes by itself.
	/// </summary>
	public void Click()
	{
		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetTrigger("click");
		}
	}

	/// <summary>
	/// Moves the cursor toward the position at the given speed, whatever the mouse does.
	/// </summary>
	public void ForceToPosition(Vector2 position, float speed)
	{
		forcing = true;
		forcedPosition = position;
		forceSpeed = speed;
	}

	public void StopForcing()
	{
		forcing = false;
	}

	public void SetFocusPoint(Vector2 point)
	{
		hasFocusPoint = true;
		focusPoint = point;
	}

	public void ClearFocusPoint()
	{
		hasFocusPoint = false;
	}

	public void Show()
	{
		GetComponent<SpriteRenderer>().enabled = true;
	}
}
