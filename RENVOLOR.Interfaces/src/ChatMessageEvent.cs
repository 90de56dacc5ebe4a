namespace RENVOLOR.Interfaces;

/// <summary>
/// A chat message a player sent.
/// </summary>
public sealed record ChatMessageEvent(
    byte ServerId,
    DateTime TimestampUtc,
    string SenderName,
    string Message) : GameEvent(ServerId, TimestampUtc);
