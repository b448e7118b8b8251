using UnityEngine;

/// <summary>
/// The pony on the world map. It keeps its place on the screen while the map moves beneath it,
/// walking while the map carries it to a node.
/// </summary>
public class WorldMapPony : MonoBehaviour
{
	public static WorldMapPony instance;

	private Animator anim;

	void Awake()
	{
		instance = this;
		anim = GetComponent<Animator>();
	}

	/// <summary>
	/// Turned off and on again, the pony stands still.
	/// </summary>
	void OnEnable()
	{
		SetWalking(false);
	}

	public void SetWalking(bool walking)
	{
		anim.SetBool("walking", walking);
	}
}
