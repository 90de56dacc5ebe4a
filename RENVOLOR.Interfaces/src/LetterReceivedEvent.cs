namespace RENVOLOR.Interfaces;

/// <summary>
/// A new letter arrived in a character's in-game mailbox.
/// </summary>
public sealed record LetterReceivedEvent(
    byte ServerId,
    DateTime TimestampUtc,
    string ReceiverName,
    string SenderName,
    string Subject) : GameEvent(ServerId, TimestampUtc);
