namespace RENVOLOR.Interfaces;

/// <summary>
/// A raw game event reporting an invasion beginning: the invasion's identity and the
/// names of the maps it struck.
/// </summary>
public sealed record InvasionStartedEvent(
    byte ServerId,
    DateTime TimestampUtc,
    Guid InvasionId,
    string InvasionName,
    IReadOnlyList<string> MapNames) : GameEvent(ServerId, TimestampUtc);
