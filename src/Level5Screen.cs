/*
 * While the timer runs, the hills and sky backgrounds flip on and off at random intervals, with a
 * glitch effect. When the pony hits the Louey trigger, a scripted sequence stops the level, spawns
 * glitched enemies for 2 s, brings Louey in, plays dialogue, then moves him closer and turns on
 * his collider. IngameLouey calls OnLoueyHit when a laser hits him; that plays the destruction,
 * briefly freezing time, swapping in horror faces and shaking the screen, then switches to
 * "Portal". The level's reset event undoes all of this.
 */
using UnityEngine;
using System.Collections;
using DesignTools;

public class Level5Screen : MonoBehaviour {
	
	[SerializeField]
	private GameObject hillsBG;
	[SerializeField]
	private GameObject glitchedHillsBG;
	[SerializeField]
	private GameObject skyBG;
	[SerializeField]
	private GameObject tutorialObj;
	[SerializeField]
	private AdventureModeLevel level;
	[SerializeField]
	private AdventureModeEnemies enemies;
	[SerializeField]
	private EnemySpawner enemySpawner;
	[SerializeField]
	private IngameLouey loueyObj;
	[SerializeField]
	private Sprite horrorFaceSprite;
	[SerializeField]
	private ParticleSystem deathParticles;
	
	private const float SWITCH_TIME_MIN = 1f;
	private const float SWITCH_TIME_MAX = 3f;
	private float switchTimer;
	private bool runTimer = true;
	
	void Start () {
		// The first background switch comes 3 s after start.
		switchTimer = SWITCH_TIME_MAX;
	}
	
	void OnEnable () {
		level.OnLevelReset += OnLevelReset;
	}
	
	void OnDisable () {
		level.OnLevelReset -= OnLevelReset;
	}
	
	void Update () {
		if (PauseMenu.paused)
			return;
		
		if (runTimer) {
			switchTimer -= Time.deltaTime;
			if (switchTimer < 0) {
				SwitchBG();
				// The next interval falls between 1 and 3 s. For example, Random.value 0.25 gives
				// 1 + 0.25 × 2 = 1.5 s.
				switchTimer = SWITCH_TIME_MIN + Random.value * (SWITCH_TIME_MAX - SWITCH_TIME_MIN);
			}
		}
	}
	
	private void SwitchBG () {
		bool oldHillsState = hillsBG.activeInHierarchy;
		bool oldSkyState = skyBG.activeInHierarchy;
		
		// Random.Range with int bounds never returns 2, so each layer is shown half the time,
		// independently of the other.
		hillsBG.SetActive(Random.Range(0, 2) == 0);
		skyBG.SetActive(Random.Range(0, 2) == 0);

		// The glitch effect and sound play only if at least one layer actually changed.
		if (oldHillsState != hillsBG.activeInHierarchy || oldSkyState != skyBG.activeInHierarchy) {
			ScreenEffects.instance.Glitch(0.25f, false);
			AudioController.Instance.PlaySoundWithPitch("glitch", 0.9f, 0.5f);
		}
	}
	
	private void OnLevelReset () {
		// Stops LoueySequence or DestructSequence partway through. The lines below restore
		// everything they touched: the level and enemies come back on, the timer runs, both
		// backgrounds show, Louey returns to his original position, and glitched spawns are off.
		StopAllCoroutines();
		level.enabled = true;
		enemies.enabled = true;
		tutorialObj.SetActive(false);
		hillsBG.SetActive(true);
		skyBG.SetActive(true);
		runTimer = true;
		switchTimer = SWITCH_TIME_MAX;
		loueyObj.Reset();
		// This stops only coroutines the sequencer component started itself.
		GetComponent<DialogueSequencer>().StopAllCoroutines();

		enemySpawner.Reset();
		enemySpawner.SetGlitchedSpawnChance(0);
	}
	
	void OnPonyCollision (GameObject other) {
		if (other.name == "LoueySequenceTrigger") {
			StartCoroutine(LoueySequence());
		}
	}
	
	private IEnumerator LoueySequence () {
		// The level, the enemies and the background timer are paused so the scripted part runs on
		// its own.
		enemies.Reset();
		level.enabled = false;
		enemies.enabled = false;
		runTimer = false;
		hillsBG.SetActive(false);
		skyBG.SetActive(false);
		ScreenEffects.instance.Glitch(0.2f, true);
		yield return new WaitForSeconds(2f);

		enemySpawner.Reset();
		// At chance 1, the spawner runs for 2 s and is then turned off.
		enemySpawner.SetGlitchedSpawnChance(1f);
		enemySpawner.enabled = true;

		yield return new WaitForSeconds(2f);
		enemySpawner.enabled = false;
		yield return new WaitForSeconds(1f);
		loueyObj.EnterScreen();
		yield return new WaitForSeconds(1f);
		tutorialObj.SetActive(true);
		yield return StartCoroutine(GetComponent<DialogueSequencer>().DoSequence(0));
		yield return new WaitForSeconds(1f);
		ScreenEffects.instance.Glitch(0.2f, true);
		enemySpawner.Reset();
		loueyObj.GetCloser();
		// Arms Louey for the laser; a hit goes through IngameLouey to OnLoueyHit.
		loueyObj.GetComponent<BoxCollider2D>().enabled = true;
	}
	
	public void OnLoueyHit () {
		StartCoroutine(DestructSequence());
	}
	
	private IEnumerator DestructSequence () {
		PonyHead head = Pony.instance.GetComponentInChildren<PonyHead>();
		GameObject laser1 = head.laserAnim.gameObject;
		GameObject laser2 = head.secondaryLaser;
		head.enabled = false;
		laser1.SetActive(false);
		laser2.SetActive(true);
		// WaitForSeconds counts scaled time, so at time scale 0.01 the 0.005 s wait lasts about
		// 0.5 real seconds. The 0.0125 s wait below lasts about 1.25 s.
		Time.timeScale = 0.01f;
		yield return new WaitForSeconds(0.005f);
		Time.timeScale = 1f;
		// Both the in-game Louey and the tutorial Louey get the horror face; the tutorial's
		// DialogueAnimation is turned off before its sprite is swapped.
		loueyObj.transform.FindChild("Louey").GetComponent<SpriteRenderer>().sprite = horrorFaceSprite;
		tutorialObj.transform.FindChild("louey").GetComponent<DialogueAnimation>().enabled = false;
		tutorialObj.transform.FindChild("louey").GetComponent<SpriteRenderer>().sprite = horrorFaceSprite;
		
		ScreenEffects.instance.StartScreenShake();
		AudioController.Instance.CrossFadeLoop("broken_hum", 1f, 0.5f);
		
		Time.timeScale = 0.01f;
		yield return new WaitForSeconds(0.0125f);
		Time.timeScale = 1f;
		ScreenEffects.instance.Flash();
		loueyObj.gameObject.SetActive(false);
		
		deathParticles.Play();
		
		yield return new WaitForSeconds(4.0f);
		ScreenEffects.instance.Flash();
		ScreenEffects.instance.EndScreenShake();
		
		AudioController.Instance.CrossFadeLoop("cheer", 1f, 0.5f);
		ScreenSwitcher.instance.SwitchToScreen("Portal");
		// The achievement unlocks only in Steam builds, and only when the manager instance exists.
		if(ScriptDefines.STEAM_BUILD) {
			if(AchievementManager.instance != null) {
				AchievementManager.instance.UnlockAchievement(AchievementManager.Achievement.ACH_PROGRESS_6);
			}
		}
	}
}
