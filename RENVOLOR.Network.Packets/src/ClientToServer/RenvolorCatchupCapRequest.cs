using System.Buffers.Binary;
using System.IO.Pipelines;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to request that the character gets Muun Catchup checked.
///
/// RENVOLOR USES SUBCODE = 60 FOR THIS PACKET
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorCatchupCapRequest
{
    private readonly Memory<byte> _data;
    
    public RenvolorCatchupCapRequest(Memory<byte> data) : this(data, true) { }
    
    private RenvolorCatchupCapRequest(Memory<byte> data, bool initialize)
    {
        _data = data;

        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Takes the smaller of buffer size and 4, so a larger buffer still reports length 4.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 60;
    /// <summary>
    /// Header only; subcode 60 alone carries the request, and there is no payload.
    /// </summary>
    public static int Length => 4;

    public C1HeaderWithSubCode Header => new(_data);

    public static implicit operator RenvolorCatchupCapRequest(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorCatchupCapRequest packet) => packet._data;
}
