/*
 * Holds the filters for an activity log search: account, partner account, character, item text or
 * serial, kind, PvP mode and a UTC time range. The result cap defaults to 200, alongside an
 * Unlimited switch.
 */
namespace RENVOLOR.GameLogic.PlugIns.ActivityLog;

/// <summary>Search criteria for the administration page.</summary>
public sealed class ActivityLogQuery
{
    public string? Account { get; set; }
    public string? PairAccount { get; set; }
    public string? Character { get; set; }
    public string? Item { get; set; }
    public Guid? ItemSerial { get; set; }
    public ActivityKind? Kind { get; set; }
    public ActivityPvpMode? PvpMode { get; set; }
    public DateTime? FromUtc { get; set; }
    public DateTime? ToUtc { get; set; }
    public int MaxResults { get; set; } = 200;
    public bool Unlimited { get; set; }
}
