/*
 * Fixed four-byte header-only request with subcode 20. The public constructor fills the header
 * into the given buffer, and the implicit conversion from Memory<byte> wraps existing bytes
 * unchanged.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: request RENVOLOR Community (Link/Referral) state.
public readonly struct RenvolorCommunityRequest
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 20;
    public static int Length => 4;
    private readonly Memory<byte> _data;

    public RenvolorCommunityRequest(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorCommunityRequest(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Caps the recorded length at 4, so a longer buffer still describes a header-only
            // packet.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    /// <summary>
    /// Used for received packets: the header is left as it arrived.
    /// </summary>
    public static implicit operator RenvolorCommunityRequest(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorCommunityRequest packet) =>
        packet._data;
}
