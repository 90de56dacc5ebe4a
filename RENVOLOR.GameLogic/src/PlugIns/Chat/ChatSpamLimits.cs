namespace RENVOLOR.GameLogic.PlugIns.Chat;

// A count of 0 disables that dimension. Otherwise a sender is muted only for this window
// following a violation - the mute expires on its own and the counters reset lazily.
public readonly record struct ChatSpamLimits(
    int MaximumRepeats, TimeSpan RepeatWindow,
    int MaximumLines, TimeSpan LineWindow)
{
    /// <summary>
    /// With these values, a ninth line within 5 s or a fourth identical line within 10 s is
    /// dropped.
    /// </summary>
    public static ChatSpamLimits Default { get; } = new(
        MaximumRepeats: 3, RepeatWindow: TimeSpan.FromSeconds(10),
        MaximumLines: 8, LineWindow: TimeSpan.FromSeconds(5));
}
