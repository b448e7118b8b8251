/*
 * Handles a flying enemy hit by anything whose collider name contains "laser". An ordinary enemy
 * is knocked out, then spun and flung away by Update while the game is not paused. A glitched one
 * briefly freezes time and reports itself upward as a pony collision instead.
 */
using UnityEngine;
using System;
using System.Collections;

public class ActIIIPonyEnemy : MonoBehaviour
{
	private const float FLY_SPEED = 0.5f;
	private const float ROTATION_SPEED = 100;

	[SerializeField] Sprite hitSprite;

	public bool isGlitchedEnemy;
	[SerializeField] bool isFinaleEnemy;
	bool isHit;
	Vector2 offscreenDestination;
	float rotationDirection = 1f;

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.name.Contains("laser"))
		{
			if (isGlitchedEnemy)
			{
				StartCoroutine(GlitchedHitAnimation());
			}
			else
			{
				Die();
				Vector2 point = Pony.instance.GetComponentInChildren<PonyHead>().transform.position;
				// A length-20 vector along the enemy-to-head direction. Update then pushes the
				// enemy away from this point.
				offscreenDestination = (point - (Vector2)transform.position).normalized * 20;
				// Range(0,2) yields 0 or 1, so half the hits spin the other way.
				if (UnityEngine.Random.Range(0,2) == 1)
					rotationDirection = -1;
			}
		}
	}

	IEnumerator GlitchedHitAnimation()
	{
		PonyHead head = Pony.instance.GetComponentInChildren<PonyHead>();
		if (!isFinaleEnemy)
		{
			GameObject laser1 = head.laserAnim.gameObject;
			GameObject laser2 = head.secondaryLaser;
			head.enabled = false;
			laser1.SetActive(false);
			laser2.SetActive(true);
			AudioController.Instance.PauseLoop();
		}
		else head.GetComponentInChildren<BoxCollider2D>().enabled = false;

		AudioController.Instance.PlaySound("broken_hum");
		// WaitForSeconds counts scaled time, so at timeScale 0.01 the 0.004 s wait lasts about 0.4
		// real seconds.
		Time.timeScale = 0.01f;
		yield return new WaitForSeconds(0.004f);
		Time.timeScale = 1f;

		if (!isFinaleEnemy)
		{
			ScreenEffects.instance.Flash();
			AudioController.Instance.ResumeLoop();
		}
		// Glitched enemies never call Die; the receiver decides the outcome from this object.
		SendMessageUpwards("OnPonyCollision", gameObject, SendMessageOptions.DontRequireReceiver);
	}

	void Die()
	{
		isHit = true;
		// Disabling the collider keeps a second laser hit from calling Die and OnEnemyDead again.
		GetComponent<BoxCollider2D>().enabled = false;
		GetComponent<AnimatingEffectSprite>().Clear();
		GetComponent<SpriteRenderer>().sprite = hitSprite;
		AudioController.Instance.PlaySoundAtLimitedFrequency("whee", 0.5f, 1f, 0.5f);
		EnemySpawner.instance.OnEnemyDead();
	}

	void Update()
	{
		if (PauseMenu.paused)
			return;
		
		if (isHit)
		{
			// Each step is proportional to the offset from offscreenDestination, so the enemy
			// speeds up as it moves away.
			transform.position = (Vector2)transform.position + ((Vector2)transform.position - offscreenDestination) * Time.deltaTime * FLY_SPEED;
			transform.rotation = Quaternion.Euler(0f, 0f, transform.rotation.eulerAngles.z + Time.deltaTime * ROTATION_SPEED * rotationDirection);
		}
	}
}
