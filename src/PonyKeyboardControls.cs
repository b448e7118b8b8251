/*
 * Moves the Pony with A and D at 6 units per second and stops further moves past ±16. It plays the
 * body animation only while moving and copies the current x into Pony.intendedX each frame.
 */
using UnityEngine;

[RequireComponent(typeof(Pony))]
public class PonyKeyboardControls : MonoBehaviour {
	private const float MOVE_SPEED = 6;
	private const float MOVE_BOUND = 16;
	[SerializeField]
	private Animator bodyAnim;
	private void Update () {
		if (Input.GetKey(KeyCode.A) && this.transform.position.x > -MOVE_BOUND) {
			this.transform.position -= new Vector3(MOVE_SPEED * Time.deltaTime, 0, 0);
			this.bodyAnim.enabled = true;
		}
		else if (Input.GetKey(KeyCode.D) && this.transform.position.x < MOVE_BOUND) {
			this.transform.position += new Vector3(MOVE_SPEED * Time.deltaTime, 0, 0);
			this.bodyAnim.enabled = true;
		}
		else {
			this.bodyAnim.enabled = false;
		}

		this.GetComponent<Pony>().intendedX = this.transform.position.x;
	}
}
