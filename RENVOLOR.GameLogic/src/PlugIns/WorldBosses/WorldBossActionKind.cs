namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// The kind of a <see cref="WorldBossAction"/>.
/// </summary>
public enum WorldBossActionKind
{
    /// <summary>
    /// The boss spawns soon; the players are told in advance.
    /// </summary>
    Soon,

    /// <summary>
    /// The boss spawns.
    /// </summary>
    Spawn,

    /// <summary>
    /// The boss's time is over and it is removed.
    /// </summary>
    Despawn,
}
