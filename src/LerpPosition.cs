using UnityEngine;

/// <summary>
/// Eases its object toward intendedPos each frame. originalPos is where the object started.
/// </summary>
public class LerpPosition : MonoBehaviour
{
	[SerializeField] private float speed = 10f;

	[HideInInspector]
	public Vector2 intendedPos;
	[HideInInspector]
	public Vector2 originalPos;

	void Awake()
	{
		originalPos = transform.position;
		intendedPos = originalPos;
	}

	void Update()
	{
		Vector2 position = Vector2.Lerp(transform.position, intendedPos, Mathf.Clamp01(speed * Time.deltaTime));
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}
}
