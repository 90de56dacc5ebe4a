namespace RENVOLOR.Interfaces;

/// <summary>
/// A monster dropped an item for the player who killed it.
/// </summary>
public sealed record MonsterItemDroppedEvent(
    byte ServerId,
    DateTime TimestampUtc,
    string MonsterName,
    string ItemName,
    string KillerName) : GameEvent(ServerId, TimestampUtc);
