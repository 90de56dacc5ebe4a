/*
 * Wraps a buffer as the four-byte header-only request with subcode 11. The public constructor
 * stamps the header, and the implicit conversion from Memory<byte> treats existing bytes as a
 * packet that is already formed.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: request RENVOLOR world bosses state.
public readonly struct RenvolorWorldBossesRequest
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 11;
    public static int Length => 4;
    private readonly Memory<byte> _data;

    public RenvolorWorldBossesRequest(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorWorldBossesRequest(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Math.Min caps the length at 4, so a larger buffer still records a header-only
            // packet.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public static implicit operator RenvolorWorldBossesRequest(Memory<byte> packet) =>
        new(packet, false);

    /// <summary>
    /// Hands back the same Memory&lt;byte&gt; the packet wraps.
    /// </summary>
    public static implicit operator Memory<byte>(RenvolorWorldBossesRequest packet) =>
        packet._data;
}
