namespace RENVOLOR.GameLogic.PlugIns.ActivityLog;

/// <summary>Tells in which PvP mode a fatal attack happened.</summary>
public enum ActivityPvpMode
{
    /// <summary>A plain field fight.</summary>
    Field,
    /// <summary>A duel inside a dueling map.</summary>
    Duel,
    /// <summary>An Arena of Glory or Battle of Masters fight inside Devias.</summary>
    Arena,
    /// <summary>A Castle Siege fight.</summary>
    Siege,
    /// <summary>A mini game fight, Santa Village, Raklion or Hunting Ground.</summary>
    MiniGame,
    /// <summary>A Guild War fight inside Arena 5.</summary>
    GuildWar
}
