/*
 * Lists the behaviour states a daemon cursor can take, with Idle first.
 */
using UnityEngine;

public enum DaemonCursorBehaviour
{
    Idle,
    GrabBlock,
    HoldingBlock,
    PlaceBlock,
    DodgePlayer,
    FollowPlayer,
    TargetPosition
}
