/*
 * Reads or writes the 16-byte reply carrying a Discord linking code, laid over a caller-owned
 * buffer. It holds a result byte at offset 4, a 10-byte code text and the code's lifetime in
 * minutes. The public constructor stamps the C1 header with subcode, while the implicit conversion
 * wraps a received packet without rewriting it.
 */
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Response with a Discord linking code.
/// </summary>
public readonly struct DiscordLinkCode
{
    private readonly Memory<byte> _data;

    public DiscordLinkCode(Memory<byte> data) : this(data, true) {}
    private DiscordLinkCode(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // A buffer shorter than 16 bytes is announced with its own length, and ValidMinutes at
            // offset 15 then cannot be read.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x05;
    public static int Length => 16;

    public C1HeaderWithSubCode Header => new (_data);

    /// <summary>
    /// Result of the request.
    /// </summary>
    public DiscordLinkCodeResult Result
    {
        get => (DiscordLinkCodeResult)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    /// <summary>
    /// The linking code.
    /// </summary>
    public string LinkCode
    {
        // The code covers bytes 5–14, and the sliced setter bounds the write to those 10 bytes, so
        // it cannot touch ValidMinutes at 15.
        get => _data.Span.ExtractString(5, 10, Encoding.UTF8);
        set => _data.Slice(5, 10).Span.WriteString(value, Encoding.UTF8);
    }

    /// <summary>
    /// Minutes until the code expires.
    /// </summary>
    public byte ValidMinutes
    {
        // This is a single byte, so the lifetime ranges from 0 to 255 minutes.
        get => _data.Span[15];
        set => _data.Span[15] = value;
    }

    public static implicit operator DiscordLinkCode(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(DiscordLinkCode packet) => packet._data;

    /// <summary>
    /// Discord link code result.
    /// </summary>
    public enum DiscordLinkCodeResult
    {
        Success = 0,
        NotAvailable = 1,
        TooSoon = 2
    }
}
