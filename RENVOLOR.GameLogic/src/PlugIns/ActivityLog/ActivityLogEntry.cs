/*
 * Carries one activity-log record as settable properties: acting and partner account and
 * character, location, item summary, id and serial strings, before and after item snapshots,
 * pickup quantity and zen change; strings default to empty rather than null.
 */
namespace RENVOLOR.GameLogic.PlugIns.ActivityLog;

public sealed class ActivityLogEntry
{
    public string Id { get; set; } = string.Empty;
    public DateTime TimestampUtc { get; set; }
    public ActivityKind Kind { get; set; }
    public string Account { get; set; } = string.Empty;
    public string Character { get; set; } = string.Empty;
    public string PartnerAccount { get; set; } = string.Empty;
    public string PartnerCharacter { get; set; } = string.Empty;
    /// <summary>
    /// Server, map and PvP mode are nullable, so an unset value stays distinguishable from zero or
    /// a default.
    /// </summary>
    public byte? ServerId { get; set; }
    public short? MapNumber { get; set; }
    public ActivityPvpMode? PvpMode { get; set; }
    public string ItemSummary { get; set; } = string.Empty;
    public string ItemIds { get; set; } = string.Empty;
    public string ItemSerials { get; set; } = string.Empty;
    public string Details { get; set; } = string.Empty;
    public ActivityItemState[]? BeforeItems { get; set; }
    public ActivityItemState[]? AfterItems { get; set; }
    public double? PickupQuantity { get; set; }
    public long ZenDelta { get; set; }
}
