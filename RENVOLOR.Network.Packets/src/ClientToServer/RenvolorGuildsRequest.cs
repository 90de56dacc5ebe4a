/*
 * Header-only four-byte request with subcode 17. The public constructor writes the header into the
 * buffer, and converting from Memory<byte> wraps bytes already received.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: request RENVOLOR guilds state.
public readonly struct RenvolorGuildsRequest
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 17;
    public static int Length => 4;
    private readonly Memory<byte> _data;

    public RenvolorGuildsRequest(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorGuildsRequest(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Math.Min keeps the length at 4 when the buffer is larger, and at the buffer size
            // when it is smaller.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public static implicit operator RenvolorGuildsRequest(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorGuildsRequest packet) =>
        packet._data;
}
