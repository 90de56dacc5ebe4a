/*
 * Settings for the player ranking plug-in: switches for rankings, bulk stat adding and each
 * ranking view, plus TopCount (default 20) and CacheSeconds (default 30).
 */
namespace RENVOLOR.GameLogic.PlugIns.PlayerRanking;

public sealed class PlayerRankingConfiguration
{
    public bool EnableRankings { get; set; } = true;

    public bool EnableBulkAddStats { get; set; } = true;

    public int TopCount { get; set; } = 20;

    public int CacheSeconds { get; set; } = 30;

    public bool ShowOnlineLeaderboard { get; set; } = true;

    public bool ShowGuildRankings { get; set; } = true;

    public bool ShowEventRankings { get; set; } = true;

    public bool ShowOnlineStatus { get; set; } = true;
}
