/*
 * Drives an enemy that cycles its arm through idle, aiming and firing, shooting a projectile each
 * cycle, and dies after enough laser contact. Update advances the attack state by stateTimer, and
 * SwitchToState swaps the arm sprite and calls Fire on entering Firing. The same Update moves the
 * body toward intendedPosition and turns the arm toward intendedZRotation. OnTriggerStay2D drains
 * health on laser contact, plays TakeHit and calls Die. OnDeathAnimComplete then destroys the
 * object, and OnDestroy removes every projectile it fired.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProjectileEnemy : MonoBehaviour
{

    const float IDLE_TIME = 1f;
    const float AIM_TIME = 2f;
    const float FIRE_TIME = 0.5f;

    const float IDLE_ARM_ROTATION = 88f;

    const float BASE_HEALTH_DEPLETE_SPEED = 0.3f;

    [SerializeField]
    Transform arm;
    [SerializeField]
    Transform hand;
    [SerializeField]
    ParticleSystem armParticles;
    [SerializeField]
    GameObject projectilePrefab;

    [SerializeField]
    Sprite armIdle;
    [SerializeField]
    Sprite armAiming;
    [SerializeField]
    Sprite armFiring;

    [SerializeField]
    ParticleSystem hitParticles;

    AttackState attackState;
    public MoveState moveState;

    float MOVE_TIME = 0.65f;                            // How long to stay still before moving
    readonly Vector2 MOVE_RANGE = new Vector2(4f, 2f);  // Range to move around base position in

    float moveSpeed = 2.5f;

    /// <summary>
    /// RandomPosition picks targets from here up to MOVE_RANGE beyond it: x 4.66–8.66, y 1.49–3.49.
    /// </summary>
    readonly Vector2 BASE_POSITION = new Vector2(4.66f, 1.49f);
    float stateTimer;
    float moveTimer;
    Vector2 intendedPosition;
    float intendedZRotation;

    float health = 1f;
    /// <summary>
    /// Health lost per second of laser contact: 0.3 drains the starting 1.0 in about 3.3 seconds,
    /// or about 6.7 when halved for RandomPosition.
    /// </summary>
    float healthDepleteSpeed;

    /// <summary>
    /// While set, idling and aiming take a third of the usual time, the arm points randomly, and
    /// shots travel along the arm instead of at the pony.
    /// </summary>
    [HideInInspector]
    public bool glitchingOut = false;

    /// <summary>
    /// Kept so OnDestroy can remove projectiles still in flight.
    /// </summary>
    List<GameObject> firedProjectiles = new List<GameObject>();

    bool hitAnimating = false;

    [SerializeField]
    Color originalColor = Color.white;

    enum AttackState
    {
        Idle,
        Aiming,
        Firing,
        Dying
    }

    public enum MoveState
    {
        Idle,
        RandomPosition,
    }

    void Awake()
    {
        intendedPosition = BASE_POSITION;
        healthDepleteSpeed = BASE_HEALTH_DEPLETE_SPEED;

        // Uses moveState as it stands when Awake runs; later changes alter movement but not the
        // depletion speed.
        ApplyMoveState(moveState);
    }

    void OnDestroy()
    {
        CleanupProjectiles();
    }

    void CleanupProjectiles()
    {
        foreach (GameObject proj in firedProjectiles)
        {
            if (proj != null)
            {
                Destroy(proj);
            }
        }
    }

    void ApplyMoveState(MoveState moveState)
    {
        switch (moveState)
        {
            case MoveState.RandomPosition:
                healthDepleteSpeed *= 0.5f;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resets stateTimer, so each state's wait in Update counts from the moment of the switch.
    /// </summary>
    void SwitchToState(AttackState state)
    {
        attackState = state;
        switch (attackState)
        {
            case AttackState.Idle:
                arm.GetComponent<PISpriteRenderer>().PSprite = armIdle;
                break;
            case AttackState.Aiming:
                arm.GetComponent<PISpriteRenderer>().PSprite = armAiming;
                break;
            case AttackState.Firing:
                Fire();
                arm.GetComponent<PISpriteRenderer>().PSprite = armFiring;
                break;
            case AttackState.Dying:
                arm.GetComponent<PISpriteRenderer>().PSprite = armFiring;
                break;
        }
        stateTimer = 0f;
    }

    void Fire()
    {
        AudioController.Instance.PlaySound("projectile_fire");
        ScreenEffects.instance.ScreenShake(0.1f);
        ScreenEffects.instance.QuickFlash();

        armParticles.Play();
        GameObject projectile = Instantiate(projectilePrefab);
        // Spawn projectile on the end of the attack arm
        projectile.transform.position = armParticles.transform.position;

        if (!glitchingOut)
        {
            projectile.GetComponent<BaseProjectile>().SetTarget(Pony.instance.transform.position);
        }
        else
        {
            // Fire in random direction
            if (hand != null)
            {
                // A point 20 arm-lengths past the hand serves as a far-off target along the arm's
                // direction.
                projectile.GetComponent<BaseProjectile>().SetTarget(hand.transform.position + (hand.transform.position - arm.transform.position) * 20f);
            }
        }

        // Set initial projectile rotation
        float angleToPony = Mathf.Rad2Deg * CustomMath.GetAngleOnCircle(transform.position, Pony.instance.transform.position) - 90f;
        // The projectile is rotated toward the pony even when glitching out, although its target
        // then lies along the arm.
        float wrappedAngle = CustomMath.WrapAngle(angleToPony);
        projectile.transform.rotation = Quaternion.Euler(0, 0, CustomMath.WrapAngle(wrappedAngle));
        // Parenting to the enemy's parent keeps projectiles from following the enemy as it moves.
        projectile.transform.parent = transform.parent;

        firedProjectiles.Add(projectile);
    }

    void Die()
    {
        // With the collider off, laser contact no longer drains health.
        GetComponent<BoxCollider2D>().enabled = false;
        SwitchToState(AttackState.Dying);

        AnimatingEffectSprite s = GetComponentInChildren<AnimatingEffectSprite>();
        if (s != null)
        {
            s.enabled = false;
        }
        GetComponentInChildren<Animator>().SetTrigger("Die");
    }

    // Destroy when die animation completes
    void OnDeathAnimComplete()
    {
        // DontRequireReceiver stops Unity from reporting an error when no parent handles the
        // message.
        SendMessageUpwards("OnProjectileEnemyDestroyed", SendMessageOptions.DontRequireReceiver);
        ScreenEffects.instance.Flash();
        Destroy(gameObject);
    }

    void OnTriggerStay2D(Collider2D col)
    {
        // Matches by object name, so any collider whose name contains "laser" drains health.
        if (col.name.Contains("laser"))
        {
            // Consume health
            health -= Time.deltaTime * healthDepleteSpeed;

            // Play receive laser hit animation
            if (!hitAnimating)
            {
                StartCoroutine(TakeHit());
            }

            if (health < 0f)
            {
                Die();
            }
        }
    }

    /// <summary>
    /// hitAnimating stays set for 0.15 seconds: 0.05 tinted red and offset, then 0.1 restored. Hits
    /// during that time drain health without replaying the effect.
    /// </summary>
    IEnumerator TakeHit()
    {
        if (hitParticles != null)
        {
            hitParticles.transform.localPosition = new Vector2(Random.value * 0.25f, Random.value * 0.25f);
            hitParticles.Play();
        }

        hitAnimating = true;

        AudioController.Instance.PlaySound("destroy");
        ScreenEffects.instance.QuickFlash();
        ScreenEffects.instance.TimeStop();

        // Shake and flash red quicky
        Transform mainSprite = transform.GetChild(0);

        mainSprite.GetComponent<SpriteRenderer>().color = Color.red;
        arm.GetComponent<SpriteRenderer>().color = Color.red;
        mainSprite.transform.localPosition = new Vector2(Random.value * 0.15f, Random.value * 0.15f);
        yield return new WaitForSeconds(0.05f);

        mainSprite.GetComponent<SpriteRenderer>().color = originalColor;
        arm.GetComponent<SpriteRenderer>().color = originalColor;
        mainSprite.transform.localPosition = Vector2.zero;
        yield return new WaitForSeconds(0.1f);

        hitAnimating = false;
    }

    void Update()
    {

        if (PauseMenu.paused)
        {
            return;
        }

        stateTimer += Time.deltaTime;

        switch (attackState)
        {
            case AttackState.Idle:
                float idleStateTime;

                // Point straight down
                if (!glitchingOut)
                {
                    intendedZRotation = IDLE_ARM_ROTATION;

                    // Wait a second before considering aiming
                    idleStateTime = IDLE_TIME;
                }
                else
                {
                    // Point in random direction
                    intendedZRotation = Random.value * 360f;

                    // Wait a third of a second before considering aiming
                    idleStateTime = IDLE_TIME / 3f;
                }

                if (stateTimer > idleStateTime)
                {
                    SwitchToState(AttackState.Aiming);
                }
                break;

            case AttackState.Aiming:

                float aimWaitTime;
                float angle;

                // Point at pony
                if (!glitchingOut)
                {
                    // Uses the same angle formula as the projectile rotation in Fire.
                    angle = CustomMath.WrapAngle(Mathf.Rad2Deg * CustomMath.GetAngleOnCircle(transform.position, Pony.instance.transform.position) - 90f);
                    
                    // Wait 2 seconds aiming
                    aimWaitTime = AIM_TIME;
                }
                else
                {
                    // Point in random direction
                    angle = Random.value * 360f;
                    aimWaitTime = AIM_TIME / 3f;
                }

                // The arm is set 45 degrees below the computed angle.
                intendedZRotation = CustomMath.WrapAngle(angle - 45f);

                if (stateTimer > aimWaitTime)
                {
                    SwitchToState(AttackState.Firing);
                }
                break;

            case AttackState.Firing:
                if (stateTimer > FIRE_TIME)
                {
                    SwitchToState(AttackState.Idle);
                }
                break;
            case AttackState.Dying:
                intendedZRotation = 0f;
                break;
        }

        switch (moveState)
        {
            case MoveState.Idle:
                break;
            case MoveState.RandomPosition:
                moveTimer += Time.deltaTime;
                // A dying enemy picks no new targets but keeps easing toward its last one.
                if (moveTimer > MOVE_TIME && attackState != AttackState.Dying)
                {
                    moveTimer = 0f;
                    intendedPosition = BASE_POSITION + new Vector2(Random.value * MOVE_RANGE.x, Random.value * MOVE_RANGE.y);
                }
                break;
        }

        // Each Lerp covers a fraction of the remaining gap per frame, so motion slows near the
        // target: at 60 fps, the body closes about 4% and the arm about 17% of its gap per frame.
        transform.position = Vector2.Lerp(transform.position, intendedPosition, Time.deltaTime * moveSpeed);
        Quaternion intentRot = Quaternion.Lerp(arm.transform.rotation, Quaternion.Euler(0, 0, intendedZRotation), Time.deltaTime * 10f);
        arm.transform.rotation = intentRot;
    }
}
