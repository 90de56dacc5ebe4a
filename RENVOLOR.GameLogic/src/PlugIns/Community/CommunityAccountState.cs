using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>Per-account record of the server community reward statuses and Zalo request.</summary>
public sealed class CommunityAccountState
{
    /// <summary>Account login name this record belongs to.</summary>
    public string Login { get; set; } = string.Empty;

    /// <summary>UTC timestamp of the first confirmed successful Discord visit.</summary>
    public DateTime? DiscordPaidAtUtc { get; set; }

    /// <summary>Discord user id confirmed by the reward proof, when available.</summary>
    public string? DiscordUserId { get; set; }

    /// <summary>Current Zalo reward status.</summary>
    public ZaloClaimStatus ZaloStatus { get; set; }

    /// <summary>Short code the player must write in Zalo.</summary>
    public string? ZaloCode { get; set; }

    /// <summary>In-game name the player claimed on the Zalo group.</summary>
    public string? ZaloName { get; set; }

    /// <summary>Character that submitted the pending Zalo request.</summary>
    public string? ZaloCharacter { get; set; }

    /// <summary>UTC timestamp the Zalo request was submitted.</summary>
    public DateTime? ZaloRequestedAtUtc { get; set; }

    /// <summary>UTC timestamp an admin approved or rejected the request.</summary>
    public DateTime? ZaloDecidedAtUtc { get; set; }

    /// <summary>UTC timestamp of the first confirmed payout.</summary>
    public DateTime? ZaloPaidAtUtc { get; set; }
}
