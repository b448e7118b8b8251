/*
 * Moves the object toward the pony every frame and keeps it from dropping below a height of -6.
 * When a collider with "laser" in its name enters the trigger, it hides itself and plays its
 * effect and sound. Contact with the pony is passed up the hierarchy as an OnPonyCollision
 * message.
 */
using UnityEngine;

public class HopelessEnemy3D : MonoBehaviour
{
	private const float SPEED = 2f;

	private Transform pony;

	/// <summary>
	/// Uses the shared Pony instance when it exists and is active; otherwise it searches the scene
	/// for an object named "Pony".
	/// </summary>
	void Start()
	{
		if (Pony.instance && Pony.instance.gameObject.activeInHierarchy)
		{
			pony = Pony.instance.transform;
		}
		else
		{
			pony = GameObject.Find("Pony").transform;
		}
	}

	void Update()
	{
		// Each frame moves a fixed share of the remaining gap, so the object slows as it closes
		// in. At 60 fps, 2 × 1/60 closes about 3.3% of the distance per frame.
		transform.position += (pony.position - transform.position) * Time.deltaTime * SPEED;

		float y = Mathf.Max(-6f, transform.position.y);
		transform.position = new Vector3(transform.position.x, y, transform.position.z);
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.name.Contains("laser"))
		{
			Die();
		}

		if (col.name.Contains("Pony"))
		{
			SendMessageUpwards("OnPonyCollision", this.gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Die()
	{
		GetComponent<SpriteRenderer>().enabled = false;
		GetComponent<BoxCollider>().enabled = false;

		if (GetComponentInChildren<ParticleSystem>())
		{
			GetComponentInChildren<ParticleSystem>().Play();
		}

		AudioController.Instance.PlaySound("destroy");
	}
}
