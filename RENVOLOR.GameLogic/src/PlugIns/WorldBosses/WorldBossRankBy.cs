namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>How the contributors of a world boss kill are ranked.</summary>
public enum WorldBossRankBy
{
    /// <summary>Each player by the damage they dealt.</summary>
    Player,

    /// <summary>Each party by the damage of its members together; players without a party stand alone.</summary>
    Party,

    /// <summary>The website's name for ranking each player by the highest damage.</summary>
    HighestDamage = Player,
}
