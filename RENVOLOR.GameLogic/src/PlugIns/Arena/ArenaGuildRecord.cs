/*
 * Holds one guild's arena tally; its weekly counters only count on the leaderboard while Week
 * equals the current week key.
 */
namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>One guild's all-time and weekly arena record.</summary>
public sealed class ArenaGuildRecord
{
    public Guid GuildId { get; set; }

    public string Name { get; set; } = string.Empty;

    public int Wins { get; set; }

    public int Losses { get; set; }

    public int Draws { get; set; }

    public int WeekWins { get; set; }

    public int WeekLosses { get; set; }

    public string Week { get; set; } = string.Empty;
}
