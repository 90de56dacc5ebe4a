namespace RENVOLOR.Interfaces;

/// <summary>
/// A mini game started.
/// </summary>
public sealed record MiniGameStartedEvent(
    byte ServerId,
    DateTime TimestampUtc,
    string MiniGameName) : GameEvent(ServerId, TimestampUtc);
