using RENVOLOR.GameLogic.Views;

namespace RENVOLOR.GameLogic.PlugIns.Chat;

/// <summary>
/// The log of the recent chat lines of the server, kept in memory; the oldest lines go first
/// once it is full.
/// </summary>
public sealed class ChatLog
{
    /// <summary>
    /// The number of lines which the log keeps.
    /// </summary>
    public const int Capacity = 10_000;

    private readonly Queue<ChatLogEntry> entries = new();

    private long lastId;

    /// <summary>
    /// Gets the chat log of the server.
    /// </summary>
    public static ChatLog Shared { get; } = new();

    /// <summary>
    /// Adds a chat line.
    /// </summary>
    /// <param name="timeUtc">The time of the line.</param>
    /// <param name="serverId">The id of the game server.</param>
    /// <param name="mapName">The name of the map of the sender.</param>
    /// <param name="sender">The name of the sending character.</param>
    /// <param name="accountId">The id of the account of the sender.</param>
    /// <param name="kind">The kind of the message.</param>
    /// <param name="receiver">The name of the receiving character, if any.</param>
    /// <param name="text">The text.</param>
    public void Add(DateTime timeUtc, int serverId, string mapName, string sender, Guid accountId, ChatMessageType kind, string? receiver, string text)
    {
        lock (this.entries)
        {
            this.entries.Enqueue(new ChatLogEntry(++this.lastId, timeUtc, serverId, mapName, sender, accountId, kind, receiver, text));
            if (this.entries.Count > Capacity)
            {
                this.entries.Dequeue();
            }
        }
    }
}
