using System;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

// The whisper of a player. No file of the first commit gives it, so its code was chosen (see the README): code F2 as
// the chat line.

/// <summary>
/// A whisper to one character: the receiver's name in the 10 bytes from offset 4, the UTF-8 text from offset 14 to the end.
/// </summary>
public readonly ref struct WhisperMessageRef
{
    private readonly Span<byte> _data;

    public WhisperMessageRef(Span<byte> data) : this(data, true) { }

    private WhisperMessageRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Size the span with GetRequiredSize: its length becomes the packet length.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0x02;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public string Receiver
    {
        get => _data.ExtractString(4, 10, Encoding.UTF8);
        set => _data.Slice(4, 10).WriteString(value, Encoding.UTF8);
    }

    public string Message
    {
        get => _data.ExtractString(14, _data.Length - 14, Encoding.UTF8);
        set => _data[14..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator WhisperMessageRef(Span<byte> packet) => new WhisperMessageRef(packet, false);
    public static implicit operator Span<byte>(WhisperMessageRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes, not characters, plus the terminator and the 14 bytes ahead of the text.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 14;
}
