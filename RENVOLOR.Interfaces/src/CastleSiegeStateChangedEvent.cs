namespace RENVOLOR.Interfaces;

/// <summary>
/// The castle siege entered another state.
/// </summary>
public sealed record CastleSiegeStateChangedEvent(
    byte ServerId,
    DateTime TimestampUtc,
    string State) : GameEvent(ServerId, TimestampUtc);
