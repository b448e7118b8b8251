/*
 * Drives one boss spike. It first flies to a point a fixed distance from the pony in a given
 * direction. On arrival it stops and turns on its collider, waits, then homes on the pony at
 * doubled speed. Lasers or the object named beelzebub_arm3 destroy it.
 */
using UnityEngine;
using System.Collections;

public class BeelzebubSpike : MonoBehaviour {

	float intendedZRotation;
	Vector2 intendedPosition;
	Vector2 direction;
	float speed;
	float waitTime;
	float timer;
	bool waiting;
	bool homing;

	Vector2 hoverPosition;
	float hoverDistance;

	[SerializeField]
	private ParticleSystem deathParticles;
	[SerializeField]
	private ParticleSystem trailParticles;

	public void StartSpikeSequence(Vector2 hoverPosition, float hoverDistance, float waitTime, float speed)
	{
		this.waitTime = waitTime;
		this.speed = speed;
		this.hoverPosition = hoverPosition;
		this.hoverDistance = hoverDistance;
		// Only the direction of hoverPosition counts: (1,1) at distance 4 targets about 2.83 units
		// right of and above the pony.
		intendedPosition = (Vector2)Pony.instance.transform.position + hoverPosition.normalized * hoverDistance;

		float angle = CustomMath.WrapAngle(Mathf.Rad2Deg * CustomMath.GetAngleOnCircle(transform.position, intendedPosition) - 90);
		intendedZRotation = CustomMath.WrapAngle(angle);
		transform.rotation = Quaternion.Euler(0, 0, intendedZRotation);
		// The collider stays off during the outward flight and turns on only on arrival.
		GetComponent<BoxCollider2D>().enabled = false;
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.name.Contains("laser") || col.name == "beelzebub_arm3") {
			DestroySelf();
		}
	}

	void DestroySelf()
	{
		ScreenEffects.instance.QuickFlash();
		GetComponent<SpriteRenderer>().enabled = false;
		GetComponent<BoxCollider2D>().enabled = false;
		GetComponent<RedBlueEffect>().Hide();
		AudioController.Instance.PlaySound("destroy");
		trailParticles.Stop();
		deathParticles.Play();
		this.enabled = false;
		// Disabling the component stops Update, but the coroutine keeps running and lets the death
		// particles play for 1 s before the object is destroyed.
		StartCoroutine(WaitThenDestroy());
	}

	IEnumerator WaitThenDestroy()
	{
		yield return new WaitForSeconds(1f);
		Destroy(gameObject);
	}

	private void Update()
	{
		if (PauseMenu.paused) {
			return;
		}

		//get angle to pony
		float angle = CustomMath.WrapAngle(Mathf.Rad2Deg * CustomMath.GetAngleOnCircle(transform.position, Pony.instance.transform.position) - 90);
		if (homing) {
			intendedPosition = Pony.instance.transform.position;
			intendedZRotation = CustomMath.WrapAngle(angle);
		}
		else if (!waiting) {
			Vector2 rawHoverPoint = (Vector2)Pony.instance.transform.position + hoverPosition;
			// Rebuilds the hover point every frame from the pony's current position, so the target
			// follows the pony.
			intendedPosition = (Vector2)Pony.instance.transform.position + (rawHoverPoint - (Vector2)Pony.instance.transform.position).normalized * hoverDistance;
		}

		if (!waiting) {
			transform.position = (Vector2)transform.position + (intendedPosition - (Vector2)transform.position).normalized * Time.deltaTime * speed;
		}
		// Rotation eases toward the intended angle at a rate of 5 × deltaTime, even while the
		// spike waits.
		transform.rotation = Quaternion.Euler(0, 0, Mathf.LerpAngle(transform.rotation.eulerAngles.z, intendedZRotation, Time.deltaTime * 5));

		// On first arrival the spike stops and activates. It then waits waitTime before homing,
		// wherever its target has gone meanwhile. Speed doubles on each such cycle.
		if (waiting || Vector2.Distance(transform.position, intendedPosition) < 0.2f) {
			intendedZRotation = CustomMath.WrapAngle(angle);
			if (!waiting) {
				waiting = true;
				GetComponent<PISpriteRenderer>().PColor = Color.black;
				GetComponent<BoxCollider2D>().enabled = true;
			}
			else {
				timer += Time.deltaTime;
				// A homing spike that comes within 0.2 of the pony stops and waits again, so speed
				// goes from 10 to 20, then 40 on each cycle.
				if (timer > waitTime) {
					waiting = false;
					timer = 0;
					speed *= 2;
					homing = true;
				}
			}
		}
	}
}
