using System;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

// The chat line which a player sees. No file of the first commit gives it, so its code was chosen (see the README):
// code F2 as the client's chat line and the server messages.

/// <summary>
/// A chat line from a sender: the type of the line (the game logic's chat message type: 0 normal, 1 whisper, ...) at
/// offset 5, the sender's name in the 10 bytes from offset 6, the UTF-8 text from offset 16.
/// </summary>
public readonly ref struct ChatLineRef
{
    private readonly Span<byte> _data;

    public ChatLineRef(Span<byte> data) : this(data, true) { }

    private ChatLineRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Size the span with GetRequiredSize: its length becomes the packet length.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;

    public static byte Code => 0xF2;

    public static byte SubCode => 0x01;

    public C2HeaderWithSubCodeRef Header => new C2HeaderWithSubCodeRef(_data);

    public byte Type
    {
        get => _data[5];
        set => _data[5] = value;
    }

    public string Sender
    {
        get => _data.ExtractString(6, 10, Encoding.UTF8);
        set => _data.Slice(6, 10).WriteString(value, Encoding.UTF8);
    }

    public string Message
    {
        get => _data.ExtractString(16, _data.Length - 16, Encoding.UTF8);
        set => _data[16..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator ChatLineRef(Span<byte> packet) => new ChatLineRef(packet, false);
    public static implicit operator Span<byte>(ChatLineRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes, not characters, plus the terminator and the 16 bytes ahead of the text.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 16;
}

/// <summary>
/// Sends the chat line.
/// </summary>
public static class ChatConnectionExtensions
{
    public static ValueTask SendChatLineAsync(this IConnection connection, byte type, string sender, string message)
        => connection.SendAsync(() =>
        {
            var length = ChatLineRef.GetRequiredSize(message);
            _ = new ChatLineRef(connection.Output.GetSpan(length)[..length]) { Type = type, Sender = sender, Message = message };
            return length;
        });
}
