/*
 * Second boss phase, which switches between void zones dropped on the Pony's position and a sweep
 * of side-shooting enemies. Each attack lasts 7 seconds before the state machine picks the other
 * one. Activate moves the boss to x 14 and enables this component. Reset clears spawned objects
 * and health without changing the state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HopelessSoulPhase2 : HopelessSoulBoss {
	private enum State {
		VoidZoneAttack,
		SideShootingAttack,
		NUM_ATTACKS,
		Resetting,
		End
	};

	[SerializeField]
	private Transform pony;
	/// <summary>
	/// This starts at VoidZoneAttack, the enum default.
	/// </summary>
	private State currentState;

	private float stateTimer;
	private readonly Dictionary<State, float> STATE_LENGTHS = new Dictionary<State, float>() {
		{State.VoidZoneAttack, 7f},
		{State.SideShootingAttack, 7f},
		{State.Resetting, 1.5f},
		{State.End, float.MaxValue}
	};

	private const float DEFAULT_X = 14f;

	#region Void Zone Attack
	[SerializeField]
	private GameObject voidZonePrefab;
	private float voidZoneAttackTimer;
	private const float VOIDZONE_ATTACK_TIME = 1.75f;
	#endregion

	#region Side Attack
	[SerializeField]
	private GameObject enemyPrefab;
	private float sideAttackTimer;
	private const float SIDE_ATTACK_TIME = 0.5f;
	private float sideAttackStartTime;
	#endregion

	public override void Activate () {
		base.Activate();
		this.MoveToPosition(new Vector2(DEFAULT_X, 0), 3f);
		// Enabling the component lets Update run the state machine.
		this.enabled = true;
	}

	protected override void Deactivate () {
		base.Deactivate();
		this.SwitchStates(State.End);
		this.anim.transform.rotation = Quaternion.Euler(Vector3.zero);
	}

	public void Reset() {
		this.ResetProjectiles();
		this.ResetHealth();
	}

	protected override void Update () {
		base.Update();
		this.UpdateState(this.currentState);
	}

	private void UpdateState(State state) {
		switch(state) {
			case State.VoidZoneAttack:
				this.voidZoneAttackTimer += Time.deltaTime;
				if (this.voidZoneAttackTimer > VOIDZONE_ATTACK_TIME) {
					this.voidZoneAttackTimer = 0;
					this.PerformVoidZoneAttack();
				}
				break;

			case State.SideShootingAttack:
				this.sideAttackTimer += Time.deltaTime;
				if (this.sideAttackTimer > SIDE_ATTACK_TIME) {
					this.sideAttackTimer = 0;
					this.PerformSideAttack();
				}

				// t runs from 0 to 1 over the 7 second state, so y rises from -1.5 to 2.5 at the
				// midpoint and falls back. Writing intendedPosition directly keeps the speed from
				// the last MoveToPosition call.
				float t = (Time.timeSinceLevelLoad - sideAttackStartTime) / this.STATE_LENGTHS[State.SideShootingAttack];
				float y = -1.5f + (Mathf.Sin(t * Mathf.PI) * 4);
				this.intendedPosition = new Vector2(DEFAULT_X, y);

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

		// This cancels a pending void zone when the state changes.
		this.StopCoroutine("WaitThenPoint");

		this.anim.SetBool("sideshooting", false);

		switch(state) {
			case State.SideShootingAttack:
				this.anim.SetBool("sideshooting", true);
				this.sideAttackStartTime = Time.timeSinceLevelLoad;
				break;
			
			case State.VoidZoneAttack:
				this.MoveToPosition(new Vector2(DEFAULT_X, 0), 3f);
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
		// With only two attacks, and ChooseNewState rejecting the current one, the phase strictly
		// alternates between them.
		return (State)Random.Range(0, (int)State.NUM_ATTACKS);
	}

	private void PerformVoidZoneAttack() {
		this.StartCoroutine("WaitThenPoint");
	}

	IEnumerator WaitThenPoint() {
		yield return new WaitForSeconds(0.5f);

		this.anim.SetTrigger("pointleft");

		yield return new WaitForSeconds(0.35f);

		// The Pony's position is sampled 0.1 seconds before the zone spawns, so the zone lands
		// where the Pony was rather than where it is.
		Vector2 pos = this.pony.position;

		yield return new WaitForSeconds(0.1f);

		GameObject zone = Instantiate(this.voidZonePrefab) as GameObject;
		zone.transform.parent = this.transform.parent;
		zone.transform.position = pos;
		this.projectiles.Add(zone);
	}

	private void PerformSideAttack() {
		for (int i = 0; i < 2; i++) {
			GameObject enemy = Instantiate(this.enemyPrefab) as GameObject;
			enemy.transform.parent = this.transform.parent;
			// Two enemies spawn 3 units left of the boss, one 2 units above and one 2 below; they
			// share its rotation and are destroyed after 5 seconds.
			enemy.transform.position = this.transform.position + new Vector3(-3, (i == 0 ? 2f :  -2), 0);
			enemy.transform.rotation = this.transform.rotation;
			Destroy(enemy, 5f);
			this.projectiles.Add(enemy);
		}
	}
}
