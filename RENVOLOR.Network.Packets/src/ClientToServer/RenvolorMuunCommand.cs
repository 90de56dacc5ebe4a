using System.Buffers.Binary;
using System.IO.Pipelines;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to enable / disable Muun mode.
/// <para />
/// RENVOLOR USES SUBCODE = 43 FOR THIS PACKET
/// <para />
/// Length: 0x06
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorMuunCommand
{
    private readonly Memory<byte> _data;
    
    public RenvolorMuunCommand(Memory<byte> data) : this(data, true) { }
    
    private RenvolorMuunCommand(Memory<byte> data, bool initialize)
    {
        _data = data;

        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Records the smaller of buffer size and 6, so a larger buffer still reports 6.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 43;
    /// <summary>
    /// Header plus an action byte at offset 4 and a slot byte at offset 5.
    /// </summary>
    public static int Length => 6;

    public C1HeaderWithSubCode Header => new(_data);

    /// <summary>
    /// Both fields are raw bytes with no enum; any value from 0 to 255 is written as given.
    /// </summary>
    public byte Action { get => _data.Span[4]; set => _data.Span[4] = value; }

    public byte Slot { get => _data.Span[5]; set => _data.Span[5] = value; }
    
    public static implicit operator RenvolorMuunCommand(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorMuunCommand packet) => packet._data;
}
