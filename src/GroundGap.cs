/*
 * Marks a Pony entering this trigger as having no ground and not grounded, and clears only
 * noGround when it leaves.
 */
using UnityEngine;

public class GroundGap : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D other)
	{
		Pony pony = other.GetComponent<Pony>();
		if (pony != null)
		{
			pony.noGround = true;
			pony.grounded = false;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if(other.GetComponent<Pony>())
			other.GetComponent<Pony>().noGround = false;
	}
}
