/*
 * Fires a single projectile. On Start it plays the open trigger and fires from its own position
 * 0.25 seconds later. It plays close after another 0.25 seconds and destroys itself one second
 * after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HopelessSoulPortal : MonoBehaviour {
	[SerializeField]
	private GameObject projectilePrefab;

	private void Start () {
		this.StartCoroutine(this.SpawnSequence());
	}

	IEnumerator SpawnSequence() {
		this.GetComponentInChildren<Animator>().SetTrigger("open");
		yield return new WaitForSeconds(0.25f);

		this.FireProjectile();
		yield return new WaitForSeconds(0.25f);

		this.GetComponentInChildren<Animator>().SetTrigger("close");

		Destroy(this.gameObject, 1f);
	}

	private void FireProjectile() {
		GameObject projectile = Instantiate(this.projectilePrefab) as GameObject;
		projectile.transform.position = this.transform.position;
		projectile.transform.parent = this.transform.parent;
	}
}
