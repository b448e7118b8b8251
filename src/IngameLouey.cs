/*
 * Moves Louey by setting the LerpPosition target (his original position, then x 8, then x 6) and
 * reports a laser hit to the level 5 screen.
 */
using UnityEngine;

public class IngameLouey : MonoBehaviour {
	
	[SerializeField]
	private Level5Screen level5Screen; // To inform it when you hit Louey
	
	public void Reset () {
		GetComponent<LerpPosition>().intendedPos = GetComponent<LerpPosition>().originalPos;
	}
	
	public void EnterScreen () {
		GetComponent<LerpPosition>().intendedPos = new Vector2(8, 0);
	}
	
	public void GetCloser () {
		GetComponent<LerpPosition>().intendedPos = new Vector2(6, 0);
	}
	
	void OnTriggerEnter2D (Collider2D col) {
		if (col.name.Contains("laser")) {
			// Turning the collider off makes the hit report only once; the level 5 screen turns it
			// back on when Louey moves closer.
			GetComponent<BoxCollider2D>().enabled = false;
			level5Screen.OnLoueyHit();
		}
	}
}
