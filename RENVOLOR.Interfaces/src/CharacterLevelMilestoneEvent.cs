namespace RENVOLOR.Interfaces;

/// <summary>
/// A character reached a milestone level.
/// </summary>
public sealed record CharacterLevelMilestoneEvent(
    byte ServerId,
    DateTime TimestampUtc,
    string CharacterName,
    int Level) : GameEvent(ServerId, TimestampUtc);
