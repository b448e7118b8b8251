/*
 * Runs the boss. Update timers start punch, stomp and spike attacks through animators, and
 * animation-event methods such as OnStomp and OnPunch call back into it. Three hitzones drain
 * separate health values while they are touched. Destroying the jaw detaches it onto the scrolling
 * level and turns on the jaw collision object, which stops both arm and spike attacks. Once the
 * head, eye and jaw are all destroyed, the boss disables itself and tells the screen controller.
 */
using UnityEngine;
using System.Collections;

public class DaemonBeelzebub : MonoBehaviour {

	/// <summary>
	/// Each damage call removes deltaTime × 0.225, so a part at health 1 lasts about 4.4 s of
	/// steady contact.
	/// </summary>
	private const float HEALTH_DEPLETE_SPEED = 0.225f;
	private const float ARM_ATTACK_TIME = 1.31666f;
	private const float HEAD_ATTACK_TIME = 3f;

	[SerializeField]
	private GameObject spikeAttackObject;
	[SerializeField]
	private GameObject groundSpikeObject;
	[SerializeField]
	private Transform mouthTransform;
	[SerializeField]
	private Animator headAnim;
	[SerializeField]
	private Animator backArmAnim;
	[SerializeField]
	private Animator frontArmAnim;
	[SerializeField]
	private Transform frontHand;
	[SerializeField]
	private GameObject jawCollisionObject;
	[SerializeField]
	private Color detachedJawColor;
	public ParticleSystem headParticles;

	private float headHealth = 1;
	private float eyeHealth = 1;
	private float jawHealth = 1;

	private bool headDestroyed = false;
	private bool eyeDestroyed = false;
	private bool jawDestroyed = false;

	/// <summary>
	/// OnStomp and OnPunch set this flag, and SyncStep consumes it, so each attack fires the
	/// sync_step trigger at most once.
	/// </summary>
	private bool readyToSyncStep = false;

	private float armAttackTimer = 0;
	private float headAttackTimer = 0;

	private Vector2 originalPos;
	private bool hitAnimating = false;

	void Start()
	{
		originalPos = transform.position;
		AudioController.Instance.PlaySoundWithPitch("beelzebub_roar", 0.85f, 1.5f);
		jawCollisionObject.SetActive(false);
	}

	void OnFootCollide()
	{
		AudioController.Instance.PlaySoundWithPitch("beelzebub_footstep", 0.8f + Random.value * 0.2f, 0.25f);
		ScreenEffects.instance.ScreenShake(0.2f);
	}

	void OnStomp()
	{
		ScreenEffects.instance.Glitch(0.2f);
		ScreenEffects.instance.ScreenShake(0.4f);
		GameObject stomp = (GameObject)GameObject.Instantiate(groundSpikeObject);
		stomp.transform.parent = transform.parent;
		readyToSyncStep = true;
		AudioController.Instance.PlaySound("beelzebub_footstep");
	}

	void OnPunch()
	{
		readyToSyncStep = true;
	}

	void SyncStep()
	{
		if (readyToSyncStep) {
			readyToSyncStep = false;
			frontArmAnim.SetTrigger("sync_step");
			StartCoroutine(ResetHand());
		}
	}

	IEnumerator ResetHand()
	{
		yield return new WaitForSeconds(0.2f);
		// The hand's effect is refreshed 0.2 s after the trigger fires.
		frontHand.GetComponent<RedBlueEffect>().UpdateEffect();
	}

	void StartStompAttack()
	{
		frontArmAnim.SetTrigger("stomp");
	}

	void StartPunchAttack()
	{
		AudioController.Instance.PlaySound("heavy_swoosh");
		frontArmAnim.SetTrigger("punch");
	}

	void StartSpikeAttack()
	{
		AudioController.Instance.PlaySoundWithPitch("beelzebub_roar", 0.85f, 1.5f);

		headAnim.SetTrigger("roar");

		// Spawns three spikes at the mouth, hovering up-right (1,1), straight up (0,1) and up-left
		// (-1,1), each at distance 4, waiting 1.5 s, at speed 10.
		for (int i = 0; i < 3; i++) {
			GameObject spike = (GameObject)GameObject.Instantiate(spikeAttackObject);
			spike.transform.position = mouthTransform.position;
			spike.transform.parent = transform.parent;
			Vector2 hoverPosition = Vector2.one;
			if (i == 1) {
				hoverPosition = new Vector2(0, 1);
			}
			if (i == 2) {
				hoverPosition = new Vector2(-1, 1);
			}
			spike.GetComponent<BeelzebubSpike>().StartSpikeSequence(hoverPosition, 4f, 1.5f, 10f);
		}
	}

	public void OnHitzoneTriggerStay(BeelzebubHitzone hitzone)
	{
		TakeDamage(hitzone);
		// Damage applies on every call, but hitAnimating keeps the 0.15 s shake-and-flash from
		// overlapping itself.
		if (!hitAnimating)
			StartCoroutine(TakeHit(hitzone));
	}

	IEnumerator TakeHit(BeelzebubHitzone hitzone)
	{
		if (hitzone.particles) {
			hitzone.particles.transform.localPosition = new Vector2(Random.value*0.25f, Random.value*0.25f);
			hitzone.particles.Play();
		}
		hitAnimating = true;
		AudioController.Instance.PlaySound("destroy");
		ScreenEffects.instance.QuickFlash();
		ScreenEffects.instance.TimeStop();

		if (hitzone.activeObject != null) {
			hitzone.activeObject.SetActive(true);
		}

		// The shake offset always starts from the position recorded in Start, so repeated hits
		// never drift the boss.
		transform.position = originalPos + new Vector2(Random.value*0.35f, Random.value*0.35f);
		yield return new WaitForSeconds(0.05f);
		if (hitzone.activeObject != null) {
			hitzone.activeObject.SetActive(false);
		}
		transform.position = originalPos;

		yield return new WaitForSeconds(0.1f);

		hitAnimating = false;
	}

	void TakeDamage(BeelzebubHitzone hitzone)
	{
		switch (hitzone.name) {
			case "RuneHitzone":
			headHealth -= Time.deltaTime * HEALTH_DEPLETE_SPEED;
			// The part counts as destroyed only once health drops below zero. Health keeps falling
			// afterwards, and the flag stops the callback from firing twice.
			if (!headDestroyed && headHealth < 0) {
				OnHeadDestroyed();
				headDestroyed = true;
			}
			break;
			case "EyeHitzone":
			eyeHealth -= Time.deltaTime * HEALTH_DEPLETE_SPEED;
			if (!eyeDestroyed && eyeHealth < 0) {
				OnEyeDestroyed();
				eyeDestroyed = true;
			}
			break;
			case "JawHitzone":
			jawHealth -= Time.deltaTime * HEALTH_DEPLETE_SPEED;
			if (!jawDestroyed && jawHealth < 0) {
				OnJawDestroyed();
				jawDestroyed = true;
			}
			break;
		}

		// All three parts must be destroyed; disabling the component then stops the attack timers.
		if (headDestroyed && eyeDestroyed && jawDestroyed) {
			this.enabled = false;
			BeelzebubScreen.instance.OnBeelzebubDefeated();
		}
	}

	void OnHeadDestroyed()
	{
		ScreenEffects.instance.Glitch(0.2f);
		headParticles.Play();
		GameObject go = GameObject.Find("beelzebub_forehead");
		Destroy(go);
	}

	void OnEyeDestroyed()
	{
		ScreenEffects.instance.Glitch(0.2f);
		GameObject go = GameObject.Find("beelzebub_eye");
		Destroy(go);
	}

	void OnJawDestroyed()
	{
		ScreenEffects.instance.Glitch(0.2f);

		GameObject go = GameObject.Find("beelzebub_jaw");
		// The jaw is taken out of the head animator so it no longer moves with it. It then sits on
		// the scrolling level and is destroyed after 5 s.
		AnimMethods.RemoveObjectFromAnimator(go, headAnim);
		BeelzebubScreen.instance.AttachObjectToScrollingLevel(go);
		go.GetComponent<SpriteRenderer>().color = detachedJawColor;
		go.transform.position = new Vector2(go.transform.position.x, -1.5f);
		go.transform.rotation = Quaternion.Euler(0, 0, -20);

		jawCollisionObject.SetActive(true);
		Destroy(go, 5f);
	}

	private void Update()
	{
		if (PauseMenu.paused) {
			return;
		}

		// Arm attacks fire every ARM_ATTACK_TIME × 4, about 5.27 s, choosing punch or stomp with
		// equal odds.
		if (jawCollisionObject == null || jawCollisionObject.activeInHierarchy == false) {
			//enable arm attacks while jaw is connected to the body only
			armAttackTimer += Time.deltaTime;
			if (armAttackTimer > (ARM_ATTACK_TIME*4)) {
				if(Random.Range(0, 2) == 0) {
					StartPunchAttack();
				}
				else {
					StartStompAttack();
				}
				armAttackTimer = 0f;
			}
		}

		headAttackTimer += Time.deltaTime;
		// Spike attacks fire every 3 s until the jaw is destroyed.
		if (headAttackTimer > HEAD_ATTACK_TIME && !jawDestroyed) {
			StartSpikeAttack();
			headAttackTimer = 0f;
		}
	}
}
