/*
 * Views a 16-byte C1 packet with code 0xF5 and sub-code 0x05 that holds a result byte, a 10-byte
 * UTF-8 code slot and a minutes byte. Constructing the packet stamps the header, but converting
 * from a span does not.
 */
using System;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct DiscordLinkCodeRef
{
    private readonly Span<byte> _data;

    public DiscordLinkCodeRef(Span<byte> data) : this(data, true) { }

    private DiscordLinkCodeRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x05;

    public static int Length => 16;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public DiscordLinkCode.DiscordLinkCodeResult Result
    {
        get => (DiscordLinkCode.DiscordLinkCodeResult)_data[4];
        set => _data[4] = (byte)value;
    }

    /// <summary>
    /// The code occupies offsets 5–14, between Result at 4 and ValidMinutes at 15, so a longer code
    /// cannot fit without moving ValidMinutes.
    /// </summary>
    public string LinkCode { get => _data.ExtractString(5, 10, Encoding.UTF8); set => _data.Slice(5, 10).WriteString(value, Encoding.UTF8); }

    /// <summary>
    /// This is a single byte, so the value ranges from 0 to 255.
    /// </summary>
    public byte ValidMinutes
    {
        get => _data[15];
        set => _data[15] = value;
    }

    public static implicit operator DiscordLinkCodeRef(Span<byte> packet) => new DiscordLinkCodeRef(packet, false);
    public static implicit operator Span<byte>(DiscordLinkCodeRef packet) => packet._data;
}
