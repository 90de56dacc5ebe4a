namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>
/// The news kinds the feed service posts automatically beside the events it runs itself.
/// </summary>
public enum CommunityPostKind
{
    /// <summary>
    /// A rare or unique item dropped from a monster.
    /// </summary>
    RareDrop,

    /// <summary>
    /// A World Boss was defeated.
    /// </summary>
    WorldBossKill,

    /// <summary>
    /// A guild passed a guild level, while its Master still plays the game.
    /// </summary>
    GuildLevelUp,

    /// <summary>
    /// A player won an Illusion Temple guild ladder battle.
    /// </summary>
    GuildLadderWinner,

    /// <summary>
    /// The guild which defended a Castle Siege won the siege.
    /// </summary>
    CastleSiegeWinner,

    /// <summary>
    /// A top race started.
    /// </summary>
    TopRaceStarted,

    /// <summary>
    /// A top race was won.
    /// </summary>
    TopRaceWinner
}
