namespace RENVOLOR.GameLogic.PlugIns.PartyOptions;

/// <summary>Public advertisement snapshot without the join password.</summary>
public sealed class PartyAdSnapshot {
    /// <summary>Leader name.</summary>
    public string LeaderName { get; set; } = string.Empty;

    /// <summary>Map name.</summary>
    public string MapName { get; set; } = string.Empty;

    /// <summary>Hunting spot name.</summary>
    public string SpotName { get; set; } = string.Empty;

    /// <summary>Minimum joining level.</summary>
    public int MinLevel { get; set; } = 1;

    /// <summary>Maximum joining level; <c>0</c> = no upper bound.</summary>
    public int MaxLevel { get; set; }

    /// <summary><c>true</c> if a join password is configured for this advertisement.</summary>
    public bool HasPassword { get; set; }

    /// <summary>Current member count.</summary>
    public int MemberCount { get; set; } = 1;

    /// <summary>Maximum party size.</summary>
    public int MaxSize { get; set; } = 5;

    /// <summary>Last update time (UTC).</summary>
    public DateTime UpdatedAtUtc { get; set; }
}
