/*
 * Controls a boss that eases toward a target position, periodically spawns three enemies from its
 * head, and takes damage from colliders whose names contain laser. While active, each laser entry
 * costs 1 health and sends it flashing to a random spot. Inside certain health windows it becomes
 * exhausted: it parks at (0, 5.4), stops attacking, and loses health continuously while a laser
 * touches it, until it falls into the next active window. Reaching zero destroys it and notifies
 * FinaleScreen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieLouey : MonoBehaviour 
{
	private const float ATTACK_COOLDOWN = 3.0f;
	private const float MAX_HEALTH = 28.0f;
	/// <summary>
	/// Entry hits from 28 give 27, 26 … 22, and 22 is below 23 and above 20, so the sixth hit
	/// exhausts it. Draining revives it once health is under 20. Further hits exhaust it at 14, it
	/// revives under 12, and below 4 it stays exhausted until it dies.
	/// </summary>
	private const float EXHAUSTED_THRESHOLD_1 = 23.0f;
	private const float REVIVE_THRESHOLD_1 = 20.0f;
	private const float EXHAUSTED_THRESHOLD_2 = 15.0f;
	private const float REVIVE_THRESHOLD_2 = 12.0f;
	private const float EXHAUSTED_THRESHOLD_3 = 4.0f;
	private const int NUM_SPAWNED_ENEMIES = 3;

	[SerializeField] private PISpriteRenderer head;
	[SerializeField] private Transform body;
	[SerializeField] private GameObject enemyPrefab;
	[SerializeField] private ParticleSystem hitParticles;

	private float moveSpeed = 4.0f;
	/// <summary>
	/// Starts at 5, so the first attack comes after 5 s and later ones every ATTACK_COOLDOWN.
	/// </summary>
	private float attackTimer = 5.0f;
	private float lastXPos;
	private float health = MAX_HEALTH;
	private Vector2 intendedPosition;

	private bool hitAnimating;
	private bool exhausted;

	public bool disabled;

	private List<GameObject> spawnedEnemies = new List<GameObject>();

    private void Update()
    {

    	if (PauseMenu.paused) return;


        if (!exhausted)
        {
        	attackTimer -= Time.deltaTime;
        	// Below half the cooldown, spawned enemies are removed every frame, so with a 3 s
        	// cooldown they last about 1.5 s after the attack. The timer pauses while exhausted.
        	if (attackTimer < ATTACK_COOLDOWN / 2f)
        	{
        		ResetEnemies();
        	}
        	if (attackTimer < 0f)
        	{
        		attackTimer = ATTACK_COOLDOWN;
        		Attack();
        	}
        }

        // A time-scaled Lerp eases toward the target; within 0.2 units the position snaps so the
        // approach actually ends.
        transform.position = Vector2.Lerp(transform.position, intendedPosition, Time.deltaTime * moveSpeed);

        if (Vector2.Distance(transform.position, intendedPosition) < 0.2f)
        {
        	transform.position = intendedPosition;
        }

        RotateLimpBody();

        head.GetComponent<Animator>().SetBool("exhausted", exhausted);

        lastXPos = transform.position.x;
    }

    public void Disable()
    {
    	// disabled stops FlashAwaySequence from switching the collider back on, and clearing
    	// enabled stops Update, so no new attacks start.
    	disabled = true;
    	ResetEnemies();
    	GetComponent<BoxCollider2D>().enabled = false;
    	enabled = false;
    }

    public void MoveToPosition(Vector2 pos)
    {
    	intendedPosition = pos;
    }

    private void RotateLimpBody()
    {
    	float xTravel = transform.position.x - lastXPos;
    	// Tilts against horizontal motion. Moving right 0.05 units in a 0.016 s frame gives -0.05
    	// × 0.016 × 4000 = -3.2 degrees, eased in by 30 × deltaTime.
    	float angleToRotateTo = -xTravel * Time.deltaTime * 4000.0f;
    	body.localRotation = Quaternion.Lerp(body.localRotation, Quaternion.Euler(0f, 0f, angleToRotateTo), Time.deltaTime * 30f);
    }

    private void Attack()
    {
    	ResetEnemies();
    	StartCoroutine(DoAttack());
    }

    private IEnumerator DoAttack()
    {
    	// The dialogue animation is off for one second from the attack trigger, then switched back
    	// on.
    	GetComponentInChildren<DialogueAnimation>().enabled = false;
		head.GetComponent<Animator>().SetTrigger("attack");
    	yield return new WaitForSeconds(1f);
    	GetComponentInChildren<DialogueAnimation>().enabled = true;
    }

    private void OnAttackTrigger()
    {
    	// Spawning is skipped if exhaustion began after the attack started. Each enemy starts at
    	// the head, shares the boss's parent, and heads for a random point with x in -2.5 to 8 and
    	// y in -3 to 6.
    	if (!exhausted)
    	{
			AudioController.Instance.PlaySound("louey_voice");

			for (int i = 0; i < NUM_SPAWNED_ENEMIES; i++)
			{
				GameObject enemy = Instantiate(enemyPrefab) as GameObject;
				enemy.transform.position = head.transform.position;
				enemy.transform.parent = transform.parent;
				enemy.GetComponent<LerpPosition>().intendedPos = new Vector2(CustomMath.RandomValueInRange(-2.5f, 8f), CustomMath.RandomValueInRange(-3, 6));
				spawnedEnemies.Add(enemy);
			}
		}
    }

    public void ResetEnemies()
    {
    	bool removedEnemies = false;
    	foreach(GameObject enemy in spawnedEnemies)
    	{
    		// Destroyed entries compare equal to null in Unity and are skipped. The glitch plays
    		// only when something was removed, so the repeated calls from Update glitch once.
    		if (enemy != null)
    		{
    			Destroy(enemy);
    			removedEnemies = true;
    		}
    	}
		spawnedEnemies.Clear();
		if (removedEnemies) ScreenEffects.instance.Glitch(0.1f,true);    	
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
    	// Entry damage applies only while active; while exhausted, damage comes from
    	// OnTriggerStay2D instead.
    	if (exhausted) return;
    	if (other.name.Contains("laser"))
    	{
    		health--;
    		if (!hitAnimating)
    		{
    			StartCoroutine(TakeHit());
    		}
    		if ((health < EXHAUSTED_THRESHOLD_1 && health > REVIVE_THRESHOLD_1) || (health < EXHAUSTED_THRESHOLD_2 && health > REVIVE_THRESHOLD_2) || health < EXHAUSTED_THRESHOLD_3) BecomeExhausted();
    		if (health <= 0f) Die();
    	}
    }

    private void OnTriggerStay2D(Collider2D col)
    {

    	// Only while exhausted: health falls by the frame time for as long as a laser stays
    	// inside, so one second of contact costs about 1.
    	if (!exhausted) return;
    	if (col.name.Contains("laser"))
    	{
    		health -= Time.deltaTime;
    		if (!hitAnimating)
    		{
    			StartCoroutine(TakeHit());
    		}
    		if ((health < REVIVE_THRESHOLD_1 && health > EXHAUSTED_THRESHOLD_2) || (health < REVIVE_THRESHOLD_2 && health > EXHAUSTED_THRESHOLD_3)) Revive();
    		if (health < 0f) Die();
    	}
    }

    private void BecomeExhausted()
    {
    	ResetEnemies();
    	exhausted = true;
    	StartCoroutine(FlashAwaySequence());
    }

    private void Revive()
    {
    	exhausted = false;
    }

    private IEnumerator FlashAwaySequence()
    {
    	// With the collider off for 0.5 s, lasers cannot hit during the flash-away. It comes back
    	// only if Disable has not been called.
    	GetComponent<BoxCollider2D>().enabled = false;
    	SetColorRecursive(new Color(1f, 1f, 1f, 0.4f));
    	if (exhausted) MoveToPosition(new Vector2(0f, 5.4f));	
    	else MoveToPosition(new Vector2(CustomMath.RandomValueInRange(-2f, 14f), CustomMath.RandomValueInRange(-1f, 4.5f)));
    	
    	yield return new WaitForSeconds(0.5f);
    	GetComponent<BoxCollider2D>().enabled = !disabled;
    	SetColorRecursive(Color.white);
    }

    private IEnumerator TakeHit()
    {
    	// hitAnimating blocks overlapping hit sequences. When not exhausted, the flash-away is
    	// awaited before the flag clears.
    	hitAnimating = true;

    	if (hitParticles != null)
    	{
    		hitParticles.transform.localPosition = new Vector2(Random.value * 0.25f, Random.value * 0.25f);
    		hitParticles.Play();
    	}

		AudioController.Instance.PlaySound("destroy");
    	SetColorRecursive(Color.black);
    	yield return new WaitForSeconds(0.1f);
    	SetColorRecursive(Color.white);
    	yield return new WaitForSeconds(0.1f);
    	if (!exhausted) yield return StartCoroutine(FlashAwaySequence());
    	hitAnimating = false;
    }

    private void SetColorRecursive(Color c)
    {
    	foreach (SpriteRenderer spriteRenderer in transform.GetComponentsInChildren<SpriteRenderer>())
    	{
    		spriteRenderer.color = c;
    	}
    }

    private void Die()
    {
    	ScreenEffects.instance.Flash();
    	// Destroy takes effect at the end of the frame, so the FinaleScreen notification below
    	// still runs.
    	Destroy(gameObject);
    	FinaleScreen.instance.OnLoueyDestroyed();
    }
}
