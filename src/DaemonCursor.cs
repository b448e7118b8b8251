/*
 * An automated cursor: on every unpaused frame it picks a goal from its behaviour state, moves
 * toward that goal at moveSpeed, and once within GOAL_REACHED_DIST runs the arrival step for the
 * grab, place or go-to states. Callers drive it with GrabBlock followed by PlaceBlockInSlot, or
 * with GoToPosition and SetBehaviour directly. A grabbed block has its collider switched off and
 * rides as a child of the cursor until it lands in an empty slot. At that point its old parent and
 * its collider are restored.
 */
using UnityEngine;
using System.Collections;

public class DaemonCursor : MonoBehaviour
{
    const float DODGE_PLAYER_MIN_DIST = .5f;

    public float moveSpeed = 5f;
    public DaemonCursorBehaviour currentBehaviour = DaemonCursorBehaviour.Idle;
    /// <summary>
    /// Update does not touch this in the HoldingBlock and TargetPosition states, so the last value
    /// set stays the goal.
    /// </summary>
    public Vector2 intendedPosition = Vector2.zero; //set this to move around

    private Transform blockParent;
    private CodeBlock targetBlock;
    private CodeLine targetSlot;

    public static float GOAL_REACHED_DIST = .4f;

    // Update is called once per frame
    void Update()
    {
        if (PauseMenu.paused) return;

        switch (currentBehaviour)
        {
            case DaemonCursorBehaviour.Idle:
                // Setting the goal to the current position means the distance check below is
                // always met, so Idle never moves.
                intendedPosition = transform.position;
                break;
            case DaemonCursorBehaviour.GrabBlock:
                intendedPosition = targetBlock.transform.position;
                break;
            case DaemonCursorBehaviour.PlaceBlock:
                intendedPosition = targetSlot.transform.position;
                break;
            case DaemonCursorBehaviour.DodgePlayer:
                //move out of the way (keeping in intended position)
                if (Vector2.Distance(intendedPosition, Cursor.instance.transform.position) < DODGE_PLAYER_MIN_DIST)
                {
                    //move away from the player
                    Vector2 direction = ((Vector2)transform.position - (Vector2)Cursor.instance.transform.position).normalized * 2.5f;
                    // Steps 2.5 units straight away from the player's cursor: with the player at
                    // (0,0) and this cursor at (1,0), the goal becomes (3.5,0). The test uses the
                    // goal rather than the current position, so a goal already clear of the player
                    // is kept.
                    intendedPosition = (Vector2)transform.position + direction;
                }
                break;
            case DaemonCursorBehaviour.FollowPlayer:
                intendedPosition = Cursor.instance.transform.position;
                break;
        }

        if (Vector2.Distance(transform.position, intendedPosition) > GOAL_REACHED_DIST)
        {
            // Each frame moves moveSpeed times deltaTime along the unit direction, about 0.083
            // units at speed 5 and 60 fps. Movement stops within 0.4 of the goal rather than
            // exactly on it.
            transform.position = (Vector2)transform.position + (intendedPosition - (Vector2)transform.position).normalized * Time.deltaTime * moveSpeed;
        }
        else
        {
            // In PlaceBlock with an occupied slot, OnSlotReached changes nothing, so the attempt
            // repeats every frame until the slot empties.
            if (currentBehaviour == DaemonCursorBehaviour.GrabBlock)
                OnBlockReached();
            if (currentBehaviour == DaemonCursorBehaviour.PlaceBlock)
                OnSlotReached();
            if (currentBehaviour == DaemonCursorBehaviour.TargetPosition)
                OnPositionReached();
        }
    }

    /// <summary>
    /// Trigger a click animation
    /// </summary>
    public void ClickAnim()
    {
        StartCoroutine(DoClick());
    }

    IEnumerator DoClick()
    {
        // 1) produce a glitch for the player to see (it can be jarring)
        GetComponent<SpriteRenderer>().enabled = false;
        // The sprite and the red/blue effect vanish together for 0.2 s, which reads as a click.
        GetComponent<RedBlueEffect>().Hide();
        // 2) show the pointer object back down afterwards
        yield return new WaitForSeconds(.2f);
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<RedBlueEffect>().Show();
    }

    /// <summary>
    /// Set the behaviour state
    /// </summary>
    /// <param name="behaviour"></param>
    public void SetBehaviour(DaemonCursorBehaviour behaviour)
    {
        currentBehaviour = behaviour;
    }

    /// <summary>
    /// Move to a position
    /// </summary>
    /// <param name="position"></param>
    public void GoToPosition(Vector2 position)
    {
        currentBehaviour = DaemonCursorBehaviour.TargetPosition;
        intendedPosition = position;
    }

    void OnPositionReached()
    {
        currentBehaviour = DaemonCursorBehaviour.Idle;
    }

    public bool IsInRangeOfTarget(float distance)
    {
        // Measured against the current goal, using a strict less-than.
        if (Vector2.Distance(transform.position, intendedPosition) < distance)
            return true;
        return false;
    }

    public void GrabBlock(CodeBlock block)
    {
        // Grab requests in the first 0.25 s after a level loads are dropped, leaving state and
        // target unchanged.
        if (Time.timeSinceLevelLoad > 0.25f)
        {
            currentBehaviour = DaemonCursorBehaviour.GrabBlock;
            targetBlock = block;
            targetBlock.GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    void OnBlockReached()
    {
        currentBehaviour = DaemonCursorBehaviour.HoldingBlock;
        // The block is unslotted and any drag by the player is forced to end before its parent is
        // recorded. Only then is it parented to this cursor so it follows.
        targetBlock.Unslot();
        if (CodeBlock.currentDragging == targetBlock) targetBlock.ForceRelease(); //drop if the player's also holding it
        blockParent = targetBlock.transform.parent;
        targetBlock.transform.parent = transform;
    }

    public void PlaceBlockInSlot(CodeLine slot)
    {
        currentBehaviour = DaemonCursorBehaviour.PlaceBlock;
        // The block placed is whichever one the last GrabBlock targeted.
        targetSlot = slot;
    }

    void OnSlotReached()
    {
        if (targetSlot.currentBlock == null)
        {
            currentBehaviour = DaemonCursorBehaviour.Idle;
            targetBlock.PlaceInSlot();
            targetBlock.GetComponent<BoxCollider2D>().enabled = true;
            // Undoes the reparenting from OnBlockReached, so the block returns to the container it
            // was taken from.
            targetBlock.transform.parent = blockParent;
        }
    }
}
