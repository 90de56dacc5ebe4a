namespace RENVOLOR.Interfaces;

/// <summary>
/// The entrance of a mini game opened.
/// </summary>
public sealed record MiniGameEntranceOpenedEvent(
    byte ServerId,
    DateTime TimestampUtc,
    string MiniGameName) : GameEvent(ServerId, TimestampUtc);
