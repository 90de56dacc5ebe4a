/*
 * Immutable record pairing a guild count with an alliance count; instances are equal when both
 * counts match.
 */
namespace RENVOLOR.Persistence;

public sealed record GuildStatistics
{
    public GuildStatistics(int GuildCount, int AllianceCount)
    {
        this.GuildCount = GuildCount;
        this.AllianceCount = AllianceCount;
    }
    public int GuildCount { get; init; }
    public int AllianceCount { get; init; }
}
