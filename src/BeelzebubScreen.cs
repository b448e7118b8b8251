/*
 * Directs the boss-fight screen through coroutines and message callbacks. An intro reveals the
 * boss part by part. Defeating the boss plays a frozen, recoloured ending. Pressing a desktop
 * shortcut twice drives a laser phase and then a deletion phase, which ends in a scene switch.
 * Collision messages trigger a short slow-motion and then a reset of the boss, the pony and the
 * obstacles. Most transitions call StopAllCoroutines first, so starting a new phase also ends any
 * loop or dialogue coroutine this component started.
 */
using UnityEngine;
using System.Collections;
using DesignTools;

public class BeelzebubScreen : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake so the boss can report its defeat and hand over its detached jaw; if two
	/// of these exist, the one that wakes last wins.
	/// </summary>
	public static BeelzebubScreen instance;

	[Header("Initial NIS")]
	[SerializeField]
	private Transform scrollingLevel;
	[SerializeField]
	private GameObject beelzebubWindow;
	[SerializeField]
	private GameObject beelzebubShortcut;
	[SerializeField]
	private GameObject coreFileShortcut;
	[SerializeField]
	private DaemonBeelzebub beelzebub;
	[SerializeField]
	private GameObject beelzebubBackArm;
	[SerializeField]
	private GameObject beelzebubFrontArm;
	[SerializeField]
	private GameObject beelzebubHead;

	[Header("Final NIS")]
	[SerializeField]
	private GameObject beelzebubParticles;
	[SerializeField]
	private GameObject satanDialogue;
	[SerializeField]
	private GameObject satanFace;
	[SerializeField]
	private GameObject soulFace;
	[SerializeField]
	private Sprite soulLaserSprite;
	[SerializeField]
	private GameObject gasParticles;
	[SerializeField]
	private GameObject securityText;
	[SerializeField]
	private GameObject fadeScreen;
	[SerializeField]
	private GameObject deletedText;
	[SerializeField]
	private GameObject deleteWindow;

	/// <summary>
	/// Stays false until the soul laser starts; it chooses which branch of OnButtonPress a press of
	/// the delete shortcut takes.
	/// </summary>
	private bool coreFileDeleteEnabled = false;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		StartCoroutine(StartSequence());
	}

	IEnumerator StartSequence()
	{
		// The shortcut blinks off for 0.15 s before the window opens.
		yield return new WaitForSeconds(0.25f);
		beelzebubShortcut.SetActive(false);
		yield return new WaitForSeconds(0.15f);
		beelzebubShortcut.SetActive(true);
		yield return new WaitForSeconds(1f);
		AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f);
		ScreenEffects.instance.Glitch(0.25f);
		AudioController.Instance.PlaySound("bootup");
		beelzebubWindow.SetActive(true);
		beelzebubWindow.GetComponentInChildren<AutoScrollChatBox>().StartScroll();
		yield return new WaitForSeconds(0.5f);
		// The dialogue coroutine runs on this component, so a later StopAllCoroutines here also
		// ends it.
		StartCoroutine(GetComponent<DialogueSequencer>().DoSequence("BattleIntro"));
	}

	public void OnBeelzebubDefeated()
	{
		StartCoroutine(EndSequence());
	}

	IEnumerator EndSequence()
	{
		// Fetches the boss and its HeadAnim, FrontArmAnim and BackArmAnim children again from
		// under this object, because Reset can recreate the boss and the fields must point at the
		// current one.
		FindBeelzebubReferences();
		// Clears the spikes and any detached jaw so nothing keeps attacking during the ending.
		ResetObstacles();

		//freeze everything
		beelzebubBackArm.GetComponent<Animator>().enabled = false;
		beelzebubFrontArm.GetComponent<Animator>().enabled = false;
		beelzebubHead.GetComponent<Animator>().enabled = false;
		foreach(AnimatingEffectSprite anim in beelzebub.GetComponentsInChildren<AnimatingEffectSprite>()) {
			anim.enabled = false;
		}
		beelzebub.headParticles.Stop();
		
		ScreenEffects.instance.Flash();
		yield return new WaitForSeconds(0.4f);
		ScreenEffects.instance.Flash();
		yield return new WaitForSeconds(0.4f);
		ScreenEffects.instance.Flash();

		AudioController.Instance.CrossFadeLoop("hum", 1f, 0.5f, 0.8f);

		Pony.instance.Pause();

		BinaryColumn[] cols = GetComponentsInChildren<BinaryColumn>();
		foreach(BinaryColumn col in cols) {
			col.enabled = false;
		}

		Destroy(GameObject.Find("BG"));
		GameObject.Find("stripe").GetComponent<Animation>().Stop();
		ScreenEffects.instance.EndScreenShake();

		// With the next wait this gives 3 s of frozen screen before the recolouring starts.
		yield return new WaitForSeconds(2.5f);

		yield return new WaitForSeconds(0.5f);
		AudioController.Instance.PlaySound("azazel_type");
		// Restores colour in stages 0.5 s apart, each with a typing sound: back arm to 0.6 grey,
		// head to 0.8 grey, then front arm, pony and ground to white.
		SetChildSpriteColors(beelzebubBackArm.transform, new Color(0.6f, 0.6f, 0.6f));
		yield return new WaitForSeconds(0.5f);
		AudioController.Instance.PlaySound("azazel_type");
		SetChildSpriteColors(beelzebubHead.transform, new Color(0.8f, 0.8f, 0.8f));
		yield return new WaitForSeconds(0.5f);
		AudioController.Instance.PlaySound("azazel_type");
		SetChildSpriteColors(beelzebubFrontArm.transform, Color.white);
		yield return new WaitForSeconds(0.5f);
		AudioController.Instance.PlaySound("azazel_type");
		SetChildSpriteColors(Pony.instance.transform, Color.white);
		yield return new WaitForSeconds(0.5f);
		AudioController.Instance.PlaySound("azazel_type");
		GameObject.Find("AdventureModeGround").GetComponent<SpriteRenderer>().color = Color.white;

		yield return new WaitForSeconds(1.5f);
		ScreenEffects.instance.Flash();
		// The parts vanish under the flash while the boss particle systems start to play.
		beelzebubBackArm.SetActive(false);
		beelzebubFrontArm.SetActive(false);
		beelzebubHead.SetActive(false);

		foreach(ParticleSystem p in beelzebubParticles.GetComponentsInChildren<ParticleSystem>()) {
			p.Play();
		}

		yield return new WaitForSeconds(3f);
		ScreenEffects.instance.Glitch(0.4f);
		// The shortcut that appears here is the one whose presses reach OnButtonPress.
		coreFileShortcut.SetActive(true);
		StartCoroutine(GetComponent<DialogueSequencer>().DoSequence("BattleEnd"));
	}

	IEnumerator ShortcutClickedSequence()
	{
		ScreenEffects.instance.Glitch(0.3f);
		satanFace.SetActive(true);
		StartCoroutine(GetComponent<DialogueSequencer>().DoSequence("ShortcutClicked"));
		Cursor.instance.ForceToPosition(new Vector2(6f, -3f), 10f);
		yield break;
	}

	IEnumerator SoulLaserSequence()
	{
		soulFace.GetComponentInChildren<Animator>().SetBool("lasering", true);
		soulFace.GetComponent<DialogueAnimation>().enabled = false;
		soulFace.GetComponent<SpriteRenderer>().sprite = soulLaserSprite;
		yield return new WaitForSeconds(0.5f);
		ScreenEffects.instance.Glitch(0.2f);
		ScreenEffects.instance.StartScreenShake();
		ScreenEffects.instance.StartScreenObscure();
		Cursor.instance.StopForcing();
		// The shortcut now needs a double click and its collider is back on, so the next press
		// takes the delete branch of OnButtonPress.
		coreFileShortcut.GetComponent<GenericButton>().doubleClick = true;
		this.coreFileDeleteEnabled = true;
		coreFileShortcut.GetComponent<BoxCollider2D>().enabled = true;

		Vector2 originalPos = satanFace.transform.position;

		// This loop never ends by itself; the StopAllCoroutines in OnButtonPress ends it when the
		// delete press arrives.
		while (true)
		{
			AudioController.Instance.PlaySound("destroy");
			ScreenEffects.instance.QuickFlash();
			ScreenEffects.instance.TimeStop();
			// Shakes the face by 0 to 0.25 units up and right, once every 0.15 s.
			satanFace.transform.position = originalPos + new Vector2(Random.value*0.25f, Random.value*0.25f);
			yield return new WaitForSeconds(0.05f);
			satanFace.transform.position = originalPos;
			yield return new WaitForSeconds(0.1f);
		}
	}

	IEnumerator CoreFileDestroyingSequence()
	{
		if (ScriptDefines.STEAM_BUILD && AchievementManager.instance) {
			AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_PROGRESS_5);
		}
		deleteWindow.SetActive(true);
		yield return new WaitForSeconds(2f);
		deleteWindow.SetActive(false);

		deletedText.SetActive(true);
		coreFileShortcut.SetActive(false);
		soulFace.GetComponentInChildren<Animator>().SetBool("lasering", false);
		soulFace.GetComponent<DialogueAnimation>().enabled = true;

		StartCoroutine(GetComponent<DialogueSequencer>().DoSequence("CoreFileDestroyed"));
		ScreenEffects.instance.EndScreenObscure();

		// Volume and pitch fall from the fourth pass on, e.g. volume 1.5 → 1.2, 0.9, 0.6, 0.3 and
		// pitch 0.8 → 0.75, 0.7, 0.65, 0.6 by pass 6.
		float volume = 1.5f;
		float pitch = 0.8f;
		// Each pass waits 1 s twice. Passes 0 to 4 take 10 s. Pass 5 halves timeScale, so passes 5
		// and 6 take 4 real seconds each, and the scene switch at the end of pass 6 comes about 18
		// s in.
		for (int i = 0; i < 10; i++) {
			if (i == 1) {
				ScreenEffects.instance.Glitch(0.2f);
				soulFace.SetActive(false);
			}
			if (i == 2) {
				gasParticles.SetActive(true);
				AudioController.Instance.PlaySound("steam_burst");
			}
			if (i > 2) {
				volume -= 0.3f;
				pitch -= 0.05f;
				if (i == 5) {
					fadeScreen.SetActive(true);
					fadeScreen.GetComponent<Animation>().Play();
					Time.timeScale = 0.5f;
				}
			}
			ScreenEffects.instance.QuickFlash();
			// The text toggles twice per pass, so it blinks and ends each pass in its starting
			// state.
			securityText.SetActive(!securityText.activeInHierarchy);
			AudioController.Instance.CrossFadeLoop("broken_hum", volume, 0.5f, pitch);
			yield return new WaitForSeconds(1f);
			// The melt and blur begin after the first second of pass 2, about 5 s into the loop.
			if (i == 2) {
				ScreenEffects.instance.ScreenMelt(0.5f);
				ScreenEffects.instance.BlurOut(1.35f);
			}
			securityText.SetActive(!securityText.activeInHierarchy);
			AudioController.Instance.CrossFadeLoop("hum", volume, 0.5f, 0.8f);
			yield return new WaitForSeconds(1f);
			if (i == 6) {
				// SwitchScenes resets timeScale to 1 so the next scene does not run at half speed.
				SwitchScenes();
			}
		}
	}

	void SwitchScenes()
	{
		Time.timeScale = 1f;
		SaveManager.DoSceneSwitch("game_PART7");
	}

	void ShowSoulFace()
	{
		soulFace.SetActive(true);
	}

	#region Event Callbacks
	/// <summary>
	/// Only the end of the ShortcutClicked dialogue starts the laser; every other sequence ID is
	/// ignored.
	/// </summary>
	void OnSequenceComplete(string sequenceID)
	{
		if (sequenceID == "ShortcutClicked")
		{
			StartCoroutine(SoulLaserSequence());
		}
	}

	void FindBeelzebubReferences()
	{
		beelzebub = GetComponentInChildren<DaemonBeelzebub>();
		beelzebubHead = beelzebub.transform.FindChild("HeadAnim").gameObject;
		beelzebubFrontArm = beelzebub.transform.FindChild("FrontArmAnim").gameObject;
		beelzebubBackArm = beelzebub.transform.FindChild("BackArmAnim").gameObject;
	}

	void SetChildSpriteColors(Transform parent, Color c)
	{
		foreach(SpriteRenderer spr in parent.GetComponentsInChildren<SpriteRenderer>()) {
			// Sprites whose names contain "effect", or are exactly "t1" or "t2", keep their own
			// colours.
			if (!spr.name.Contains("effect") && spr.name != "t1" && spr.name != "t2") {
				spr.color = c;
			}
		}
	}

	/// <summary>
	/// The first press, made while coreFileDeleteEnabled is false, cuts the BattleEnd dialogue and
	/// starts the shortcut sequence. Its dialogue ending leads to SoulLaserSequence, which sets the
	/// flag, so the second press deletes the core file.
	/// </summary>
	void OnButtonPress(GameObject button)
	{
		if (button.name == "shortcut_delete") {
			if (!coreFileDeleteEnabled) {
				StopAllCoroutines();
				GetComponent<DialogueSequencer>().StopCurrentSequence();
				// The collider stays off so repeated clicks do nothing until SoulLaserSequence
				// turns it back on.
				button.GetComponent<BoxCollider2D>().enabled = false;
				StartCoroutine(ShortcutClickedSequence());
			}
			else {
				button.GetComponent<BoxCollider2D>().enabled = false;
				StopAllCoroutines();
				StartCoroutine(CoreFileDestroyingSequence());
			}
		}
	}

	void OnAutoScrollIteration(int iterationIndex)
	{
		switch (iterationIndex) {
			// Passes 0 to 2 reveal back arm, head and front arm in turn. The hitzone colliders are
			// switched off on every pass, including later ones.
			case 0:	ScreenEffects.instance.Glitch(0.2f); beelzebubBackArm.SetActive(true); break;
			case 1:	ScreenEffects.instance.Glitch(0.2f); beelzebubHead.SetActive(true); break;
			case 2:	ScreenEffects.instance.Glitch(0.2f); beelzebubFrontArm.SetActive(true); break;
		}
		foreach(BeelzebubHitzone zone in beelzebub.GetComponentsInChildren<BeelzebubHitzone>()) {
			zone.GetComponent<BoxCollider2D>().enabled = false;
		}
	}

	void OnAutoScrollComplete()
	{
		foreach(BeelzebubHitzone zone in beelzebub.GetComponentsInChildren<BeelzebubHitzone>()) {
			zone.GetComponent<BoxCollider2D>().enabled = true;
		}
		beelzebubBackArm.GetComponent<Animator>().enabled = true;
		beelzebubFrontArm.GetComponent<Animator>().enabled = true;
		beelzebubHead.GetComponent<Animator>().enabled = true;
		ScreenEffects.instance.QuickFlash();
		beelzebubShortcut.SetActive(false);
		beelzebubWindow.SetActive(false);
		// Enabling the boss starts its Update attack timers.
		beelzebub.enabled = true;
		beelzebub.GetComponent<ReinstantiableObject>().CreateClone();
		AudioController.Instance.CrossFadeLoop("beelzebub", 1f, 0.5f);
	}

	public void AttachObjectToScrollingLevel(GameObject obj)
	{
		// The position passes through a Vector2, so z becomes 0 after the object moves under the
		// scrolling level.
		Vector2 pos = obj.transform.position;
		obj.transform.parent = scrollingLevel.transform;
		obj.transform.position = pos;
	}

	IEnumerator DeathSequence(GameObject otherToDestroy)
	{
		// WaitForSeconds uses scaled time, so 0.005 s at timeScale 0.01 lasts about 0.5 real
		// seconds.
		Time.timeScale = 0.01f;
		yield return new WaitForSeconds(0.005f);
		Time.timeScale = 1f;

		if (otherToDestroy) {
			Destroy(otherToDestroy);
		}
		Reset();
	}

	void OnCollisionMessage(GameObject other)
	{
		// The checks run in order, so a name such as "beelzebub_jaw" takes the jaw branch. The
		// "jaw" and "enemy" checks ignore case; the "beelzebub" check does not.
		if (other.name.ToLower().Contains("jaw")) {
			StopAllCoroutines();
			// For a jaw hit the collider's parent is destroyed, not the collider itself.
			StartCoroutine(DeathSequence(other.transform.parent.gameObject));
		}
		else if (other.name.ToLower().Contains("enemy")) {
			StopAllCoroutines();
			StartCoroutine(DeathSequence(other));
		}
		else if (other.name.Contains("beelzebub")) {
			StopAllCoroutines();
			StartCoroutine(DeathSequence(null));
		}
	}

	void ResetObstacles()
	{
		// Spikes are parented to the boss's parent, which lies under this object, so they are
		// found here. The detached jaw sits under the scrolling level instead, so it is looked up
		// by name.
		foreach(BeelzebubGroundSpike spike in GetComponentsInChildren<BeelzebubGroundSpike>()) {
			Destroy(spike.gameObject);
		}
		foreach(BeelzebubSpike spike in GetComponentsInChildren<BeelzebubSpike>()) {
			Destroy(spike.gameObject);
		}
		GameObject jaw = GameObject.Find("beelzebub_jaw");
		if (jaw != null) {
			Destroy(jaw);
		}
	}

	void Reset()
	{
		ScreenEffects.instance.Flash();
		ResetObstacles();
		DaemonBeelzebub beelz = GetComponentInChildren<DaemonBeelzebub>();
		beelz.GetComponent<ReinstantiableObject>().Reinstantiate();
		Pony.instance.GetComponent<ReinstantiableObject>().Reinstantiate();
		// The move target is the pony's x before the 7-unit shift that follows, so the target lies
		// 7 units ahead of where it is placed.
		Pony.instance.MoveToXPosition(Pony.instance.transform.position.x, 5f);
		Pony.instance.transform.position += new Vector3(-7f, 0f, 0f);
	}
	#endregion
}
