namespace RENVOLOR.Interfaces;

/// <summary>
/// A boss was killed.
/// </summary>
public sealed record BossKilledEvent(
    byte ServerId,
    DateTime TimestampUtc,
    string BossName,
    string? KillerName) : GameEvent(ServerId, TimestampUtc);
