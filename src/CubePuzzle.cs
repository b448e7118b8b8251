/*
 * Lets the player spin a cube around its y axis by dragging from this object, and checks ticket 19
 * while the cube is turned far enough.
 */
using UnityEngine;

public class CubePuzzle : MonoBehaviour {
	
	[SerializeField]
	private GameObject cube;
	private Vector2 lastMousePos;
	private bool dragging;
	private const float ROTATE_SPEED = 600f;
	
	void OnButtonPress (GameObject button) {
		if (button == gameObject) {
			lastMousePos = Cursor.instance.transform.position;
			dragging = true;
		}
	}
	
	void Update () {
		if (PauseMenu.paused)
			return;
		
		if (dragging) {
			Vector2 mouseDelta = (Vector2)Cursor.instance.transform.position - lastMousePos;
			Vector3 euler = cube.transform.rotation.eulerAngles; 
			// Horizontal cursor movement turns the y angle, scaled by frame time. For example, a
			// 0.1 unit move in a 0.02 s frame turns 0.1 × 0.02 × 600 = 1.2 degrees. x is kept and
			// z is set to 0.
			cube.transform.rotation = Quaternion.Euler(euler.x, euler.y - mouseDelta.x * Time.deltaTime * ROTATE_SPEED, 0);

			// euler holds the angle from before this frame's turn, in Unity's 0–360 range. The
			// check repeats on every dragged frame while that angle lies between 120 and 270.
			if (euler.y > 120f && euler.y < 270f) {
				TicketManager.instance.CheckFindTicket(19);
			}

			lastMousePos = Cursor.instance.transform.position;
		}
		
		if (Input.GetMouseButtonUp(0)) {
			dragging = false;
		}
	}
}
