/*
 * Turns the laser on while the shoot button is held and off when it is released, switching the
 * animator flag and the collider only when the state changes.
 */
using UnityEngine;

public class LaserHead3D : MonoBehaviour {
	[SerializeField]
	private Animator laserAnim;
	[SerializeField]
	private Collider laserCollider;

	private bool lasering;

	private void Update () {
		if (InputManager.GetShootButton() && !this.lasering) {
			this.lasering = true;
			this.laserAnim.SetBool("lasering", true);
			this.laserCollider.enabled = true;
		}
		if (!InputManager.GetShootButton() && this.lasering) {
			this.lasering = false;
			this.laserAnim.SetBool("lasering", false);
			this.laserCollider.enabled = false;
		}	
	}
}
