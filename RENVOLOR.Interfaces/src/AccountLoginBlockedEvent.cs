namespace RENVOLOR.Interfaces;

/// <summary>
/// A login to an account was blocked.
/// </summary>
public sealed record AccountLoginBlockedEvent(
    byte ServerId,
    DateTime TimestampUtc,
    string LoginName,
    string Reason) : GameEvent(ServerId, TimestampUtc);
