using UnityEngine;

/// <summary>
/// The pony's head. While lasers are enabled and the shoot input (right mouse button or X) is
/// held, the laser fires: its animator's "lasering" bool is set and its trigger collider is on.
/// secondaryLaser is the glitched beam that scenes swap in when a hit breaks the laser.
/// </summary>
public class PonyHead : MonoBehaviour
{
	public bool lasersEnabled;
	public Animator laserAnim;
	public GameObject secondaryLaser;

	private bool lasering;

	void OnEnable()
	{
		// A chapter that unlocks the lasers by its flag arms every head shown after that.
		bool unlocked;
		if (GameManager.progressFlags != null && GameManager.progressFlags.TryGetValue("lasersEnabled", out unlocked) && unlocked)
		{
			lasersEnabled = true;
		}
	}

	void Update()
	{
		if (PauseMenu.paused)
			return;

		bool shoot = lasersEnabled && InputManager.GetShootButton();
		laserAnim.GetComponent<Collider2D>().enabled = shoot;
		if (shoot != lasering)
		{
			lasering = shoot;
			laserAnim.SetBool("lasering", shoot);
		}
	}
}
