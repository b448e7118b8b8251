/*
 * Moves a projectile in a straight line toward the point given to SetTarget, accelerating and
 * thinning its particle trail until it passes x = -20 and destroys itself.
 */
using UnityEngine;

public class BaseProjectile : MonoBehaviour
{
	private const float OFFSCREEN_X = -20;

	Vector2 direction;
	float speed = 2;
	float acceleration = 12;

	public void SetTarget(Vector2 target)
	{
		direction = target - (Vector2)transform.position;
	}

	void Update()
	{
		if (PauseMenu.paused)
			return;
		
		// Speed starts at 2 and gains 12 per second, reaching 14 after one second.
		speed += acceleration * Time.deltaTime;
		transform.position = (Vector2)transform.position + direction.normalized * Time.deltaTime * speed;
		GetComponentInChildren<ParticleSystem>().emissionRate -= Time.deltaTime * 15;

		if (transform.position.x < OFFSCREEN_X)
			Destroy(gameObject);
	}
}
