/*
 * Keeps a target darting around a box: every 0.35 s, or at once when a laser hits it, it picks a
 * new destination at least 3 units away and eases toward it.
 */
using UnityEngine;

public class SatanBossEnemy : MonoBehaviour
{
    private float moveTimer;
    private Vector2 intendedPosition;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.name.Contains("laser"))
        {
            ScreenEffects.instance.Glitch(0.1f, true);
            SetNewPosition();
        }
    }

    private float MOVE_TIME = 0.35f;
    private readonly Vector2 MOVE_RANGE = new Vector2(7f, 6f);
    private float moveSpeed = 6.5f;
    private readonly Vector2 BASE_POSITION = new Vector2(5.10f, -1.11f);

    void Update()
    {
        if (PauseMenu.paused) return;

        moveTimer += Time.deltaTime;
        if (moveTimer > MOVE_TIME)
        {
            moveTimer = 0f;
            SetNewPosition();
        }

        // Each frame covers deltaTime × 6.5 of the remaining gap, about 11% at 60 fps, so the
        // motion slows near the target.
        transform.position = Vector2.Lerp(transform.position, intendedPosition, Time.deltaTime * moveSpeed);
    }

    void SetNewPosition()
    {
        while (Vector2.Distance(transform.position, intendedPosition) < 3f)
        {
            // Destinations span x 5.10 to 12.10 and y -1.11 to 4.89; random values of 0.5 and 0.5
            // give (8.60, 1.89).
            intendedPosition = BASE_POSITION + new Vector2(Random.value * MOVE_RANGE.x, Random.value * MOVE_RANGE.y);
        }
    }
}
