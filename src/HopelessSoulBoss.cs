/*
 * Shared base for the boss phases. Each frame, Update eases the boss toward intendedPosition and
 * scales the health bar. Trigger contact with objects whose name contains "laser" drains health by
 * one point per second and starts a short colour flash. When health drops below zero, the boss
 * deactivates and sends OnPhaseComplete up the hierarchy. Subclasses add their spawned objects to
 * projectiles so that ResetProjectiles can clear them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HopelessSoulBoss : MonoBehaviour {
	protected const float MAX_HEALTH = 40;

	protected Vector2 intendedPosition;
	[SerializeField]
	protected ParticleSystem hitParticles;

	[SerializeField]
	protected Transform healthBar;

	protected bool hitAnimating = false;

	[SerializeField]
	protected Animator anim;

	protected float moveSpeed = 4;

	protected float health = MAX_HEALTH;

	protected List<GameObject> projectiles = new List<GameObject>();

	protected virtual void Update() {
		// Lerp closes a fraction deltaTime*moveSpeed of the remaining gap each frame, so the boss
		// slows as it nears the target; the snap below ends the tail once it is within 0.1 units.
		this.transform.position = Vector2.Lerp(this.transform.position, intendedPosition, Time.deltaTime * moveSpeed);
		if (Vector2.Distance(this.transform.position, intendedPosition) < 0.1f) {
			this.transform.position = intendedPosition;
		}

		// 19.8 is the full bar scale, so at health 10 of 40 the bar is 4.95 wide.
		float healthBarWidth = 19.8f * (this.health / MAX_HEALTH);
		this.healthBar.transform.localScale = new Vector2(healthBarWidth, this.healthBar.transform.localScale.y);
	}

	public void MoveToPosition(Vector2 position, float speed) {
		// Cancels a pending WaitThenMove so its delayed move cannot overwrite the target set here;
		// this only stops coroutines that were started by name.
		this.StopCoroutine("WaitThenMove");
		this.moveSpeed = speed;
		this.intendedPosition = position;
	}

	public virtual void Activate() {
		this.GetComponent<BoxCollider2D>().enabled = true;
		this.GetComponentInChildren<Animator>().enabled = true;
	}

	protected virtual void Deactivate() {
		this.GetComponentInChildren<BoxCollider2D>().enabled = false;
		this.GetComponentInChildren<Animator>().enabled = false;

		MoveToPosition(new Vector2(0, 0), 2);
	}

	protected void ResetProjectiles() {
		foreach (GameObject go in this.projectiles) {
			// Entries already destroyed, such as projectiles on a timed Destroy, compare equal to
			// null and are skipped.
			if (go != null) {
				Destroy(go);
			}
		}

		projectiles.Clear();
	}

	protected void ResetHealth() {
		this.health = MAX_HEALTH;
	}

	/// <summary>
	/// The 3D and 2D trigger stays feed the same handler, so a 3D laser collider damages the boss
	/// by the same rules.
	/// </summary>
	void OnTriggerStay(Collider col) {
		this.HandleCollision(col.gameObject);
	}
	void OnTriggerStay2D(Collider2D col) {
		this.HandleCollision(col.gameObject);
	}

	void HandleCollision(GameObject col) {
		if (col.name.Contains("laser")) {
			// The drain is applied per frame of contact, so 40 health lasts 40 seconds of steady
			// laser.
			this.health -= (Time.deltaTime);
			if (!this.hitAnimating) {
				this.StartCoroutine(this.TakeHit());
			}

			if (this.health < 0) {
				this.Deactivate();
				this.SendMessageUpwards("OnPhaseComplete");
			}

			// Only objects whose name holds both "laser" and "projectile" reach this branch; they
			// take three times the drain and are destroyed.
			if (col.name.Contains("projectile")) {
				this.health -= Time.deltaTime * 3;
				Destroy(col.gameObject);
			}
		}
	}

	IEnumerator TakeHit() {
		if (this.hitParticles != null) {
			this.hitParticles.transform.localPosition = new Vector2(Random.value * 0.1f, Random.value * 0.1f);
			this.hitParticles.Play();
		}
		this.hitAnimating = true;
		AudioController.Instance.PlaySound("destroy");

		this.SetColorRecursive(MaterialHandler.instance.cyan);
		yield return new WaitForSeconds(0.1f);
		this.SetColorRecursive(MaterialHandler.instance.red);
		yield return new WaitForSeconds(0.1f);

		this.hitAnimating = false;
	}

	void SetColorRecursive(Color c) {
		foreach (SpriteRenderer sr in this.transform.GetComponentsInChildren<SpriteRenderer>()) {
			if (!sr.name.Contains("laser")) {
				sr.color = c;
			}
		}
	}
}
