namespace RENVOLOR.GameLogic.PlugIns.Guilds;

/// <summary>
/// Names what earned a guild experience.
/// </summary>
public enum GuildXpSource
{
    /// <summary>Kills on monsters.</summary>
    MonsterKill,
    /// <summary>Finished or won Blood Castle, Devil Square, Chaos Castle or Kalima.</summary>
    EventFinish,
    /// <summary>A won Golden or Applewood invasion.</summary>
    EventWin,
    /// <summary>Kills on a World Boss.</summary>
    WorldBossKill,
    /// <summary>Damage dealt on a World Boss.</summary>
    WorldBossDamage,
    /// <summary>Completed guild missions of the roster.</summary>
    Mission,
    /// <summary>Time the roster was online.</summary>
    OnlineTime,
    /// <summary>Wins of Castle Siege battles a guild took part in.</summary>
    CastleSiege
}
