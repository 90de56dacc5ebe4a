using RENVOLOR.GameLogic.PlugIns.GiftCodes;

namespace RENVOLOR.GameLogic.PlugIns.TopUpMilestones;

/// <summary>Persisted per-account top-up state.</summary>
public sealed class TopUpAccountState
{
    /// <summary>Net recorded VND.</summary>
    public long TotalVnd { get; set; }

    /// <summary>Provider references already credited to this account, compared case-insensitively.</summary>
    public HashSet<string> CreditedReferences { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Step ids already claimed.</summary>
    public HashSet<string> ClaimedStepIds { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Rewards still owed to the account.</summary>
    public List<GiftCodeOwedReward> Owed { get; set; } = new();

    /// <summary>Most-recent-first history.</summary>
    public List<TopUpHistoryEntry> History { get; set; } = new();
}
