/*
 * Wraps a buffer as the four-byte missions request, which has no payload beyond its header. The
 * public constructor fills the header, while the implicit conversion from Memory<byte> leaves
 * received bytes untouched.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: request full RENVOLOR missions state.
//   Header: 4 bytes (Type=193, Code=245, Length=4, SubCode=8)
public readonly struct RenvolorMissionsRequest
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 8;
    public static int Length => 4;
    private readonly Memory<byte> _data;

    public RenvolorMissionsRequest(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorMissionsRequest(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // An oversized buffer still records 4, so only the header counts as packet content.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    /// <summary>
    /// Interprets incoming data without restamping its header.
    /// </summary>
    public static implicit operator RenvolorMissionsRequest(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorMissionsRequest packet) =>
        packet._data;
}
