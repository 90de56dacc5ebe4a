namespace RENVOLOR.Interfaces;

/// <summary>
/// An account was unlinked from its outside account.
/// </summary>
public sealed record AccountUnlinkedEvent(
    byte ServerId,
    DateTime TimestampUtc,
    string LoginName) : GameEvent(ServerId, TimestampUtc);
