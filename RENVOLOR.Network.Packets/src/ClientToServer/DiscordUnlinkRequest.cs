/*
 * Builds or reads the four-byte unlink request, which is only a header whose subcode 6 sets it
 * apart from the other 0xF5 requests. Use the public constructor to fill a fresh buffer;
 * converting a Memory<byte> instead wraps it as it is.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client → Server: unlink Discord from current character
//   Header: 4 bytes (Type=193, Code=245, Length=4, SubCode=6)
public readonly struct DiscordUnlinkRequest
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 6;
    public static int Length => 4;
    private readonly Memory<byte> _data;

    public DiscordUnlinkRequest(Memory<byte> data) : this(data, true)
    {
    }

    private DiscordUnlinkRequest(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Capped at Length, so a larger buffer (say 64 bytes) still reports 4.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public static implicit operator DiscordUnlinkRequest(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(DiscordUnlinkRequest packet) =>
        packet._data;
}
