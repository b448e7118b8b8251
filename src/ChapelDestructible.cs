/*
 * Keeps a static count of live destructible objects, incremented in Start. When a collider whose
 * name contains "laser" enters one, Die hides it and plays its destruction effects, then the count
 * drops. Once the count is 3 or fewer, the laser option screen is told to exit.
 */
using UnityEngine;

public class ChapelDestructible : MonoBehaviour
{
	private static int destructibleCount;

	private void Start()
	{
		destructibleCount++;
	}

	/// <summary>
	/// The count is static, so it carries over between scenes and instances until this is called.
	/// </summary>
	public static void ResetDestructibleCount()
	{
		destructibleCount = 0;
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.name.Contains("laser"))
		{
			Die();
			destructibleCount--;
			// For example, with 5 objects started, the second laser hit leaves the count at 3 and
			// triggers the exit.
			if (destructibleCount <= 3)
			{
				LaserOptionScreen.instance.OnExitScreen();
			}
		}
	}

	private void Die()
	{
		ScreenEffects.instance.QuickFlash();
		GetComponent<SpriteRenderer>().enabled = false;
		GetComponent<BoxCollider2D>().enabled = false;
		GetComponent<RedBlueEffect>().Hide();
		if (GetComponent<BlinkingText>())
		{
			GetComponent<BlinkingText>().enabled = false;
		}
		GameObject deathParticles = Instantiate(LaserOptionScreen.instance.deathParticles);
		deathParticles.gameObject.SetActive(true);
		deathParticles.transform.position = transform.position;
		deathParticles.GetComponent<ParticleSystem>().Play();
		AudioController.Instance.PlaySound("destroy");
	}
}
