namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>One line of the shared event log — what the page reads to say "someone won".</summary>
public sealed class CommunityEventEntry
{
    public string EventId { get; set; } = string.Empty;
    public string Character { get; set; } = string.Empty;

    /// <summary>The account behind it, so one player cannot appear twice under two names.</summary>
    public string Login { get; set; } = string.Empty;
    /// <summary>
    /// This flag separates winners from people who only took part, within the same log. The page
    /// reads rows with it set to say someone won.
    /// </summary>
    public bool Winner { get; set; }
    public DateTime AtUtc { get; set; }

    /// <summary>True once the coins were paid — so a code redeemed twice, or a timer that fired once too often, pays one prize.</summary>
    public bool CoinsPaid { get; set; }
}
