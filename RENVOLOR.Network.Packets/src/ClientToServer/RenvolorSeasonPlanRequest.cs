using System.Buffers.Binary;
using System.IO.Pipelines;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// This packet is sent by the client to ask for Season Plan's plans.
/// <para />
/// RENVOLOR USES SUBCODE = 62 FOR THIS PACKET
/// <para />
/// Length: 0x04
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorSeasonPlanRequest
{
    private readonly Memory<byte> _data;
    
    public RenvolorSeasonPlanRequest(Memory<byte> data) : this(data, true) { }
    private RenvolorSeasonPlanRequest(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 62;
    /// <summary>
    /// Header only; the four bytes hold type 193, code 245 and subcode 62, with no payload.
    /// </summary>
    public static int Length => 4;

    public C1HeaderWithSubCode Header => new(_data);

    public static implicit operator RenvolorSeasonPlanRequest(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorSeasonPlanRequest packet) => packet._data;
}
