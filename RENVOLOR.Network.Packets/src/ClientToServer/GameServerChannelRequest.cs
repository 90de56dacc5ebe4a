using System.Buffers.Binary;
using System.IO.Pipelines;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to request to join a channel on a Game Server.
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct GameServerChannelRequest
{
    private readonly Memory<byte> _data;
    public GameServerChannelRequest(Memory<byte> data) : this(data, true) { }
    private GameServerChannelRequest(Memory<byte> data, bool initialize)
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
    
    public static byte HeaderType => 193;
    /// <summary>
    /// Code 241 with subcode 6; the whole packet is the header plus one channel byte at offset 4.
    /// </summary>
    public static byte Code => 241;
    public static byte SubCode => 6;
    public static int Length => 5;
    
    public C1HeaderWithSubCode Header => new(_data);
    
    /// <summary>
    /// The intended channel the client would like to join.
    /// </summary>
    public byte Value
    {
        // One byte, so channel numbers range from 0 to 255; nothing here checks them against
        // existing channels.
        get => _data.Span[4];
        set => _data.Span[4] = value;
    }

    public static implicit operator GameServerChannelRequest(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(GameServerChannelRequest packet) => packet._data;
}
