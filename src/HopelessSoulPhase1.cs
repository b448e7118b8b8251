/*
 * First boss phase, run as a timed state machine. Update advances the current state's timer and,
 * once the timer passes that state's STATE_LENGTHS entry, picks a different random attack. The
 * hands attack drops two projectiles and then follows the Pony. The ground attack hands off to
 * HopelessSoulGroundAttack, and the portal attack jumps across the screen and opens a portal on
 * the mirrored side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HopelessSoulPhase1 : HopelessSoulBoss {
	public const float DEFAULT_Y = 4.7f;
	
	private enum State {
		Start,
		MovingAttack,
		RisingGroundAttack,
		PortalsAttack,
		NUM_ATTACKS,
		Resetting,
		End
	};

	/// <summary>
	/// This starts at Start, the enum default, so the first 13.5 seconds of updates pass without an
	/// attack.
	/// </summary>
	private State currentState;

	private float stateTimer;
	/// <summary>
	/// End uses float.MaxValue so the timer never runs out once the phase is over; NUM_ATTACKS has
	/// no entry and never becomes the current state.
	/// </summary>
	private readonly Dictionary<State, float> STATE_LENGTHS = new Dictionary<State, float>() {
		{State.Start, 13.5f},
		{State.MovingAttack, 5f},
		{State.RisingGroundAttack, 3f},
		{State.PortalsAttack, 6f},
		{State.Resetting, 1.5f},
		{State.End, float.MaxValue}
	};

	#region Hands Attack
	private const float MOVING_ATTACK_TIME = 1f;
	private const float DROP_OFFSET_X = 1.4f;
	private const float DEFAULT_SCALE = 8f;

	private float movingAttackTimer;
	[SerializeField]
	private GameObject projectilePrefab;
	#endregion

	#region Ground Attack
	[SerializeField]
	private HopelessSoulGroundAttack groundAttack;
	#endregion

	#region Portals Attack
	[SerializeField]
	private GameObject portalPrefab;
	private float portalAttackTimer;
	private const float PORTAL_ATTACK_TIME = 1.75f;
	#endregion

	protected override void Update () {
		base.Update();
		this.UpdateState(this.currentState);
	}

	public override void Activate () {
		base.Activate();
		this.GetComponentInChildren<SpriteRenderer>().sortingLayerName = "OSBottom";
	}

	protected override void Deactivate () {
		base.Deactivate();
		this.SwitchStates(State.End);
	}

	public void Reset() {
		this.groundAttack.Reset();
		this.ResetProjectiles();
		this.ResetHealth();
		// Resetting pauses attacks for 1.5 seconds before a fresh random attack.
		this.SwitchStates(State.Resetting);
	}

	private void UpdateState(State state) {
		switch(state) {
			case State.MovingAttack:
				this.movingAttackTimer += Time.deltaTime;
				if (this.movingAttackTimer > MOVING_ATTACK_TIME) {
					this.movingAttackTimer = 0;
					this.PerformMovingAttack();
				}
				break;

			case State.PortalsAttack:
				this.portalAttackTimer += Time.deltaTime;
				if (this.portalAttackTimer > PORTAL_ATTACK_TIME) {
					this.portalAttackTimer = 0;
					this.PerformPortalAttack();
				}
				break;
		}

		this.stateTimer += Time.deltaTime;
		if (this.stateTimer > this.STATE_LENGTHS[this.currentState]) {
			this.stateTimer = 0;
			this.ChooseNewState();
		}
	}

	private void PerformMovingAttack() {
		for (int i = 0; i < 2; i++) {
			GameObject projectile = Instantiate(this.projectilePrefab) as GameObject;
			projectile.transform.parent = this.transform.parent;
			// The pair drops 1.4 units either side of the boss and 3 units below it, each aimed
			// straight down 20 units.
			projectile.transform.position = this.transform.position + new Vector3((i == 0 ? DROP_OFFSET_X : -DROP_OFFSET_X), -3, 0);
			projectile.GetComponent<BaseProjectile>().SetTarget(new Vector2(projectile.transform.position.x, projectile.transform.position.y - 20));
			Destroy(projectile, 5);
			this.projectiles.Add(projectile);
		}	

		this.anim.SetTrigger("handsattack");

		// This is started by name so the StopCoroutine call in MoveToPosition can cancel it.
		this.StartCoroutine("WaitThenMove");
	}

	IEnumerator WaitThenMove() {
		yield return new WaitForSeconds(0.5f);
		this.MoveToPosition(new Vector2(Pony.instance.transform.position.x, DEFAULT_Y), 6f);
	}

	private void PerformPortalAttack() {
		float x = this.transform.position.x;
		if (x > -5 && x < 5) {
			// Near the centre, the boss jumps to a random side 6 to 11 units out; otherwise it
			// mirrors its x with up to 2.5 units of jitter, so from x 8 it lands between -10.5 and
			// -5.5.
			x = (-11 + (Random.value * 5)) * (Random.Range(0, 2) == 0 ? -1 : 1);
		}
		else {
			x = -x + (-2.5f + (Random.value * 5));
		}

		this.MoveToPosition(new Vector2(x, Random.value * 4f), 4);

		if (x < 0) {
			this.transform.localScale = new Vector2(-DEFAULT_SCALE, DEFAULT_SCALE);
		}
		else {
			this.transform.localScale = new Vector2(DEFAULT_SCALE, DEFAULT_SCALE);
		}

		this.StartCoroutine("WaitThenPoint");
	}

	IEnumerator WaitThenPoint() {
		yield return new WaitForSeconds(0.5f);

		this.anim.SetTrigger("pointleft");

		yield return new WaitForSeconds(0.4f);

		GameObject portal = Instantiate(this.portalPrefab) as GameObject;
		portal.transform.parent = this.transform.parent;
		// The portal appears mirrored through x 0 from wherever the boss is when the delay ends,
		// which may be mid-move.
		portal.transform.position = new Vector2(-this.transform.position.x, this.transform.position.y);
		this.projectiles.Add(portal);
	}

	private void ChooseNewState() {
		State newState = this.RandomState();
		while(newState == this.currentState) {
			newState = this.RandomState();
		}
		this.SwitchStates(newState);
	}

	private State RandomState() {
		// Int Range excludes the upper bound, which gives 1 to 3: MovingAttack, RisingGroundAttack
		// or PortalsAttack.
		return (State)Random.Range(1, (int)State.NUM_ATTACKS);
	}

	private void SwitchStates(State state) {
		this.GetComponentInChildren<DialogueAnimation>().enabled = state == State.Start || state == State.End;

		// Stopping a pending WaitThenPoint keeps a portal from appearing after the state has
		// changed.
		this.StopCoroutine("WaitThenPoint");
		if (state != State.RisingGroundAttack) {
			this.anim.SetBool("groundattack", false);
		}

		switch(state) {
			case State.RisingGroundAttack:
				this.anim.SetBool("groundattack", true);
				this.MoveToPosition(Vector2.zero, 5f);
				// The ground attack's length equals this state's 3 seconds, so the floor settles
				// as the state ends.
				this.groundAttack.StartAttack(this.STATE_LENGTHS[State.RisingGroundAttack]);
				break;
		}

		this.currentState = state;
	}
}
