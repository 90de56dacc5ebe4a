namespace RENVOLOR.Persistence;

/// <summary>
/// Persisted schedule record for one arena kind.
/// </summary>
public sealed record ArenaScheduleEntry(
    string Kind,
    string Days,
    string Times,
    DateTime? NextStartUtc,
    DateTime UpdatedUtc);
