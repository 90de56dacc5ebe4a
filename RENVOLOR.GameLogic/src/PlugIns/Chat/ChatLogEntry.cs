/*
 * Immutable record of one logged chat line: its time, server, map, sender, account, kind, optional
 * receiver and text.
 */
using RENVOLOR.GameLogic.Views;

namespace RENVOLOR.GameLogic.PlugIns.Chat;

public sealed record ChatLogEntry(
    long Id,
    DateTime TimeUtc,
    int ServerId,
    string MapName,
    string Sender,
    Guid AccountId,
    ChatMessageType Kind,
    string? Receiver,
    string Text);
