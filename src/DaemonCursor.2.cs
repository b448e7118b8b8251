using UnityEngine;

/// <summary>
/// Unity saves enum fields as integers, so add new members at the end.
/// </summary>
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

public enum Direction
{
    up,
    down,
    left,
    right
}


public enum SpawnEntryType
{
    FlyingEnemyStart,
    FlyingEnemyStop,
    ProjectileEnemySpawn,
    MovingProjEnemySpawn,
    GlitchedEnemiesStart,
    MoreGlitchedEnemiesStart,
    AllGlitchedEnemiesStart,
    FlyingEnemyReset,

}
