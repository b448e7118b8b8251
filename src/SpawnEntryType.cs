/// <summary>
/// Eight spawn event kinds, implicitly numbered 0 to 7; reordering entries changes their numbers.
/// </summary>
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
