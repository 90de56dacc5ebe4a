/*
 * Holds one entry of an account's top-up log: when it happened, its kind, the amount and a detail
 * text.
 */
namespace RENVOLOR.GameLogic.PlugIns.TopUpMilestones;

/// <summary>One log line (most-recent-first).</summary>
public sealed class TopUpHistoryEntry
{
    public DateTime AtUtc { get; set; }
    /// <summary>"topup" | "claim".</summary>
    public string Kind { get; set; } = "topup";
    public long AmountVnd { get; set; }
    public string Detail { get; set; } = string.Empty;
}
