namespace RENVOLOR.GameLogic.PlugIns.PartyOptions;

/// <summary>An active party advertisement that can be joined by level.</summary>
public sealed class PartyAdvertisement {
    /// <summary>Leader's character name (case-insensitive key).</summary>
    public string LeaderName { get; set; } = string.Empty;

    /// <summary>Map name.</summary>
    public string MapName { get; set; } = string.Empty;

    /// <summary>Hunting spot name.</summary>
    public string SpotName { get; set; } = string.Empty;

    /// <summary>Optional join password.</summary>
    public string Password { get; set; } = string.Empty;

    /// <summary>Minimum joining character level.</summary>
    public int MinLevel { get; set; } = 1;

    /// <summary>Maximum joining character level; <c>0</c> = no upper bound.</summary>
    public int MaxLevel { get; set; }

    /// <summary>Current party member count (leader included).</summary>
    public int MemberCount { get; set; } = 1;

    /// <summary>Maximum party size.</summary>
    public int MaxSize { get; set; } = 5;

    /// <summary>When this advertisement last changed (UTC).</summary>
    public System.DateTime UpdatedAtUtc { get; set; }
}
