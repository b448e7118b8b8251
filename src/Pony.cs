using UnityEngine;

/// <summary>
/// The player's runner. A click or Space jumps from the ground line; in the air it falls under
/// gravity and lands on the ground line again, unless a gap has taken the ground away (noGround).
/// With wings it can flap again in the air. It eases toward intendedX, and reports every trigger it
/// touches to its screen as OnCollisionMessage.
/// </summary>
public class Pony : MonoBehaviour
{
	public static Pony instance;

	[HideInInspector]
	public float intendedX;
	[HideInInspector]
	public bool grounded = true;
	[HideInInspector]
	public bool noGround;
	public bool wingsEnabled;

	[SerializeField] private float jumpSpeed = 14f;
	[SerializeField] private float flapSpeed = 9f;
	[SerializeField] private float gravity = 40f;
	[SerializeField] private float moveSpeed = 3f;

	private Vector2 startPosition;
	private float velocityY;
	private bool paused;

	void Awake()
	{
		instance = this;
		// The ground line is the height the pony starts at.
		startPosition = transform.position;
		intendedX = startPosition.x;
	}

	/// <summary>
	/// Back on the ground at the start, at rest, with control restored.
	/// </summary>
	public void Reset()
	{
		transform.position = new Vector3(startPosition.x, startPosition.y, transform.position.z);
		intendedX = startPosition.x;
		velocityY = 0f;
		grounded = true;
		noGround = false;
		paused = false;
	}

	/// <summary>
	/// Freezes the pony where it is until Reset.
	/// </summary>
	public void Pause()
	{
		paused = true;
	}

	public void MoveToXPosition(float x, float speed)
	{
		intendedX = x;
		moveSpeed = speed;
	}

	void Update()
	{
		if (PauseMenu.paused || paused)
			return;

		if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
		{
			if (grounded)
			{
				grounded = false;
				velocityY = jumpSpeed;
			}
			else if (wingsEnabled)
			{
				velocityY = flapSpeed;
			}
		}

		Vector3 position = transform.position;
		if (!grounded)
		{
			float lastY = position.y;
			velocityY -= gravity * Time.deltaTime;
			position.y += velocityY * Time.deltaTime;
			// Lands only when crossing the ground line from above, so a pony that fell into a gap
			// keeps falling after the gap has passed.
			if (!noGround && lastY >= startPosition.y && position.y <= startPosition.y)
			{
				position.y = startPosition.y;
				velocityY = 0f;
				grounded = true;
			}
		}
		position.x += (intendedX - position.x) * Mathf.Clamp01(moveSpeed * Time.deltaTime);
		transform.position = position;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		SendMessageUpwards("OnCollisionMessage", other.gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
