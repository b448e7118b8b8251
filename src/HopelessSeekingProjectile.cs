/*
 * Flies at the pony at a constant 15 units per second, because the direction is normalized before
 * it is scaled.
 */
using UnityEngine;

public class HopelessSeekingProjectile : MonoBehaviour
{
	private const float SPEED = 15f;
	
	private Transform pony;

	void Start()
	{
		if (Pony.instance && Pony.instance.gameObject.activeInHierarchy)
		{
			pony = Pony.instance.transform;
		}
		else
		{
			pony = GameObject.Find("Pony").transform;
		}
	}

	void Update()
	{
		transform.position += (pony.position - transform.position).normalized * Time.deltaTime * SPEED;
	}
}
