/*
 * Wraps a caller-supplied buffer as a fixed four-byte request that carries only a header and no
 * payload fields. The public constructor stamps the header values into the buffer. The implicit
 * conversion from Memory<byte> wraps a received buffer without writing, so an incoming packet
 * keeps its own bytes.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client → Server: get Discord link code for current character
//   Header: 4 bytes (Type=193, Code=245, Length=4, SubCode=4)
public readonly struct DiscordLinkCodeRequest
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 4;
    public static int Length => 4;
    private readonly Memory<byte> _data;

    public DiscordLinkCodeRequest(Memory<byte> data) : this(data, true)
    {
    }

    private DiscordLinkCodeRequest(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Records the smaller of the buffer size and Length, so a 16-byte buffer still gets 4.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public static implicit operator DiscordLinkCodeRequest(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(DiscordLinkCodeRequest packet) =>
        packet._data;
}
