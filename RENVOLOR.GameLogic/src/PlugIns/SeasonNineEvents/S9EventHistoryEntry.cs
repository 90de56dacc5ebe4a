/*
 * Mutable data record for one finished event: its key and display name, the UTC completion time
 * plus a preformatted time string, a summary text and a count.
 */
namespace RENVOLOR.GameLogic.PlugIns.SeasonNineEvents;

public sealed class S9EventHistoryEntry
{
    public string EventKey { get; set; } = string.Empty;
    public string EventName { get; set; } = string.Empty;
    public DateTime CompletedAtUtc { get; set; }
    public string CompletedAtSydney { get; set; } = string.Empty;
    public string Summary { get; set; } = string.Empty;
    public int Count { get; set; }
}
