namespace RENVOLOR.Interfaces;

/// <summary>
/// A mini game ended, with the name of its winner if it had one.
/// </summary>
public sealed record MiniGameEndedEvent(
    byte ServerId,
    DateTime TimestampUtc,
    string MiniGameName,
    string? WinnerName) : GameEvent(ServerId, TimestampUtc);
