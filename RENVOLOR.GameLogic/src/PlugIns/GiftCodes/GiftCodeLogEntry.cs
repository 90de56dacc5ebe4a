namespace RENVOLOR.GameLogic.PlugIns.GiftCodes;

/// <summary>One successful redemption.</summary>
public sealed class GiftCodeLogEntry
{
    /// <summary>
    /// Always treated as UTC when exported, whatever its DateTimeKind says.
    /// </summary>
    public DateTime AtUtc { get; set; }

    /// <summary>The code's key, so a rename doesn't strand the history of it.</summary>
    public string CodeId { get; set; } = string.Empty;

    /// <summary>The code exactly as typed, upper-cased; for a batch code, itself.</summary>
    public string Code { get; set; } = string.Empty;

    /// <summary>
    /// The login as the player gave it, not lower-cased. LogOf matches it ignoring case.
    /// </summary>
    public string Login { get; set; } = string.Empty;
    public string CharacterId { get; set; } = string.Empty;
    public string CharacterName { get; set; } = string.Empty;

    /// <summary>Where the code was typed.</summary>
    public string Source { get; set; } = string.Empty;

    /// <summary>The reward's reference, for tracing a payout back to this redemption.</summary>
    public string Reference { get; set; } = string.Empty;
}
