namespace RENVOLOR.Interfaces;

/// <summary>
/// A raw game event reporting an invasion concluding: the invasion's identity and the
/// names of the maps that were under invasion when it ended.
/// </summary>
public sealed record InvasionEndedEvent(
    byte ServerId,
    DateTime TimestampUtc,
    Guid InvasionId,
    string InvasionName,
    IReadOnlyList<string> MapNames) : GameEvent(ServerId, TimestampUtc);
