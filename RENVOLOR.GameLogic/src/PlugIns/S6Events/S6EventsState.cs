using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>
/// Persisted state for the S6 Events plugin. Stored as one section of the
/// state file managed by <see cref="S6EventsStore"/>.
/// </summary>
public sealed class S6EventsState
{
    /// <summary>UTC time of the most recently recorded LMS win, if any.</summary>
    public System.DateTime? LastLmsCompletedUtc { get; set; }

    /// <summary>Last server-time slot key (e.g. "2026-07-09 15:00") that
    /// actually triggered an LMS event. Stops us from firing the same
    /// scheduled slot twice when the scheduler ticks across the boundary
    /// at a higher cadence.</summary>
    public string LastTriggeredSlotKey { get; set; } = string.Empty;

    /// <summary>Pending rewards waiting to be delivered when the target
    /// player logs in (or right now if they're online).</summary>
    public List<S6EventsOwedReward> OwedRewards { get; set; } = new();

    /// <summary>Recent LMS wins, most recent first. The store caps the
    /// list so the file never grows unbounded.</summary>
    public List<S6EventsLmsWinEntry> LmsHistory { get; set; } = new();

    /// <summary>Last server-time slot key that actually ran the Lorencia auto-event.</summary>
    public string LastLorenTriggeredSlotKey { get; set; } = string.Empty;

    /// <summary>Last gift timestamp per character, used for the XMas Attack
    /// server Christmas cooldown.</summary>
    public Dictionary<string, System.DateTime> LastXMasGiftUtcByCharacter { get; set; } = new(System.StringComparer.OrdinalIgnoreCase);

    /// <summary>Saved Mu Rummy games per character.</summary>
    public Dictionary<string, MuRummyGameState> MuRummyGames { get; set; } = new(System.StringComparer.OrdinalIgnoreCase);
}
