namespace RENVOLOR.Interfaces;

/// <summary>
/// A world boss announcement in English and Vietnamese for a phase (e.g. spawning, spawned, escaped).
/// </summary>
public sealed record WorldBossAnnouncedEvent(
    byte ServerId,
    DateTime TimestampUtc,
    string Phase,
    string BossNameEn,
    string BossNameVi,
    string TextEn,
    string TextVi,
    DateTime AtUtc) : GameEvent(ServerId, TimestampUtc);
