/*
 * Runs the rising-ground attack. StartAttack records a start time and a length. Update then raises
 * the floor along a half sine and drops a spike near the Pony every 0.25 seconds until the time is
 * up. At that point Reset destroys the spikes and restores the floor.
 */
using System.Collections.Generic;
using UnityEngine;

public class HopelessSoulGroundAttack : MonoBehaviour {
	private const float SPIKE_TIME = 0.25f;
	private const float FLOOR_START_Y = -16;
	[SerializeField]
	private GameObject risingGround;
	[SerializeField]
	private GameObject spikePrefab;

	private float startTime;
	private float attackLength;
	private bool doingAttack;

	private float spikeTimer;

	private List<GameObject> spikes = new List<GameObject>();

	private void Update () {
		if (this.doingAttack) {
			this.spikeTimer += Time.deltaTime;
			if (this.spikeTimer > SPIKE_TIME) {
				this.spikeTimer = 0;
				this.SpawnSpike();
			}

			float t = (Time.timeSinceLevelLoad - this.startTime) / this.attackLength;
			// The height is 0 at the start and end and 5 at the midpoint, so a 3 second attack
			// peaks at y -11 after 1.5 seconds.
			float y = Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI) * 5f;
			this.risingGround.transform.position = new Vector2(0, FLOOR_START_Y + y);

			if (t > 1) {
				this.Reset();
			}
		}
	}

	void SpawnSpike() {
		GameObject spike = Instantiate(this.spikePrefab) as GameObject;
		// Parenting to the ground makes each spike rise and fall with it; its x lands within 6
		// units either side of the Pony.
		spike.transform.parent = this.risingGround.transform;
		spike.transform.position = new Vector2(Pony.instance.transform.position.x + (-6 + Random.value * 12), this.risingGround.transform.position.y + 7.5f);
		spikes.Add(spike);
	}

	public void StartAttack(float attackLength) {
		this.doingAttack = true;
		this.attackLength = attackLength;
		this.startTime = Time.timeSinceLevelLoad;
	}

	public void Reset() {
		this.doingAttack = false;
		foreach (GameObject go in this.spikes) {
			if (go != null) {
				Destroy(go);
			}
		}

		spikes.Clear();

		this.risingGround.transform.position = new Vector2(0, FLOOR_START_Y);
	}
}
