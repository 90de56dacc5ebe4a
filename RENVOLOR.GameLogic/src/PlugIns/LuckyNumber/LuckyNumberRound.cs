namespace RENVOLOR.GameLogic.PlugIns.LuckyNumber;

/// <summary>One daily round, keyed by the local business date.</summary>
public sealed class LuckyNumberRound
{
    /// <summary>Business-date key (<c>yyyy-MM-dd</c> in the configured timezone).</summary>
    public string DateKey { get; set; } = string.Empty;

    /// <summary>Picks accepted this round.</summary>
    public List<LuckyNumberPickEntry> Picks { get; set; } = [];

    /// <summary>The drawn number, once the draw has run.</summary>
    public int? DrawnNumber { get; set; }

    /// <summary>UTC time the draw ran.</summary>
    public DateTime? DrawnAtUtc { get; set; }

    /// <summary>Resolved winners with paid amounts for the public list.</summary>
    public List<LuckyNumberWinnerEntry> Winners { get; set; } = [];
}
