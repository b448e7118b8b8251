/*
 * Third boss phase, which moves in 3D. It replaces the base Update with its own easing toward
 * intendedPosition3D. It picks among strafing, summoning and ground attacks with the same timed
 * random state machine. Damage still arrives through the base trigger handling. Deactivate turns
 * off the 3D BoxCollider and animator, and the End state returns the boss to DEFAULT_POSITION.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HopelessSoulPhase3 : HopelessSoulBoss {
	private enum State {
		Start,
		StrafingAttack,
		SummonAttack,
		GroundAttack,
		NUM_ATTACKS,
		Resetting,
		End
	};

	private State currentState;

	private float stateTimer;
	private readonly Dictionary<State, float> STATE_LENGTHS = new Dictionary<State, float>() {
		{State.Start, 1f},
		{State.SummonAttack, 4},
		{State.StrafingAttack, 5},
		{State.GroundAttack, 2},
		{State.Resetting, 1.5f},
		{State.End, float.MaxValue}
	};

	#region Summon Attack
	private const float SUMMON_ATTACK_TIME = 0.5f;
	/// <summary>
	/// Every move keeps this y and z, except the ground attack's 1 unit drop.
	/// </summary>
	private readonly Vector3 DEFAULT_POSITION = new Vector3(0, -1.95f, 30f);
	private Vector3 intendedPosition3D;

	[SerializeField]
	private GameObject enemyPrefab;
	private float summonAttackTimer;
	private bool summonedLeft;
	#endregion

	#region Ground Attack
	[SerializeField]
	private GameObject gatePrefab;
	#endregion

	private void Awake() {
		// Setting this before any Update makes the first easing head to DEFAULT_POSITION rather
		// than the origin.
		this.intendedPosition3D = DEFAULT_POSITION;
	}

	protected override void Deactivate () {
		this.GetComponentInChildren<BoxCollider>().enabled = false;
		this.GetComponentInChildren<Animator>().enabled = false;

		this.SwitchStates(State.End);
	}

	protected override void Update () {
		this.UpdateState(this.currentState);
		
		this.transform.position = Vector3.Lerp(this.transform.position, intendedPosition3D, Time.deltaTime * moveSpeed);
		if (Vector3.Distance(this.transform.position, this.intendedPosition3D) < 0.1f) {
			this.transform.position = this.intendedPosition3D;
		}

		float healthBarWidth = 19.8f * (this.health / MAX_HEALTH);
		this.healthBar.transform.localScale = new Vector2(healthBarWidth, this.healthBar.transform.localScale.y);
	}

	public void MoveToPosition3D(Vector3 position, float speed) {
		this.moveSpeed = speed;
		this.intendedPosition3D = position;
	}

	public void Reset() {
		this.ResetProjectiles();
		this.ResetHealth();
	}

	private void UpdateState(State state) {
		switch(state) {
			case State.StrafingAttack:
				// The targets are ±20 and the easing snaps within 0.1 units, so the boss passes
				// ±19 and is sent back toward the other side until the state ends.
				if (this.transform.position.x < -19) {
					this.MoveToPosition3D(new Vector3(20f, this.DEFAULT_POSITION.y, this.DEFAULT_POSITION.z), 2.5f);
				}
				else if (this.transform.position.x > 19) {
					this.MoveToPosition3D(new Vector3(-20f, this.DEFAULT_POSITION.y, this.DEFAULT_POSITION.z), 2.5f);
				}
				break;
			
			case State.SummonAttack:
				this.summonAttackTimer += Time.deltaTime;
				if (this.summonAttackTimer > SUMMON_ATTACK_TIME) {
					this.summonAttackTimer = 0;
					this.PerformSummonAttack();
				}
				break;
		}

		this.stateTimer += Time.deltaTime;
		if (this.stateTimer > this.STATE_LENGTHS[this.currentState]) {
			this.stateTimer = 0;
			this.ChooseNewState();
		}
	}

	private void SwitchStates(State state) {
		this.GetComponentInChildren<DialogueAnimation>().enabled = state == State.End;

		this.anim.SetBool("groundattack", false);

		switch(state) {
			case State.StrafingAttack:
				// This picks the side the strafe begins on.
				this.MoveToPosition3D(new Vector3(Random.Range(0, 2) == 0 ? -20f : 20f, this.DEFAULT_POSITION.y, this.DEFAULT_POSITION.z), 2.5f);
				break;
			
			case State.SummonAttack:
				this.anim.SetBool("groundattack", true);
				this.MoveToPosition3D(this.DEFAULT_POSITION, 5f);
				break;
			
			case State.GroundAttack:
				this.anim.SetTrigger("downattack");
				// The gate spawns 0.5 seconds after the downattack trigger fires.
				this.StartCoroutine("SpawnGate");
				this.MoveToPosition3D(this.DEFAULT_POSITION + new Vector3(0, -1, 0), 5f);
				break;

			case State.End:
				this.MoveToPosition3D(this.DEFAULT_POSITION, 5f);
				break;
		}

		this.currentState = state;
	}

	private void ChooseNewState() {
		State newState = this.RandomState();
		while(newState == this.currentState) {
			newState = this.RandomState();
		}
		this.SwitchStates(newState);
	}

	private State RandomState() {
		// This gives 1 to 3: StrafingAttack, SummonAttack or GroundAttack; Start is only the
		// initial 1 second state.
		return (State)Random.Range(1, (int)State.NUM_ATTACKS);
	}

	private void PerformSummonAttack() {
		// Toggling the flag alternates enemies 8 units left and right of the boss, 3 units above
		// it; each is destroyed after 7 seconds.
		this.summonedLeft = !this.summonedLeft;
		GameObject enemy = Instantiate(this.enemyPrefab) as GameObject;
		enemy.transform.parent = this.transform.parent;
		enemy.transform.position = this.transform.position + new Vector3(this.DEFAULT_POSITION.x + (this.summonedLeft ? -8f : 8f), 3, 0);
		Destroy(enemy, 7f);

		this.projectiles.Add(enemy);
	}

	IEnumerator SpawnGate() {
		yield return new WaitForSeconds(0.5f);
		GameObject gate = Instantiate(this.gatePrefab) as GameObject;
		gate.transform.parent = this.transform.parent;
	}
}
