/*
 * Reports trigger contact from any collider whose name contains "Pony" upward as OnPonyCollision,
 * passing this object.
 */
using UnityEngine;

public class AdventureModeCollisionObject : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.name.Contains("Pony"))
		{
			SendMessageUpwards("OnPonyCollision", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
