using System.Buffers.Binary;
using System.IO.Pipelines;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Ticket login packet - attempt to login with a ticket given in years prior by the web API.
/// RENVOLOR USES SUBCODE = 36 FOR THIS PACKET
/// <para/>
/// Length: 0x34
/// <para/>
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorTicketLogin
{
    private readonly Memory<byte> _data;

    /// <summary>
    /// Building a new packet stamps the header fields; received bytes are wrapped through the
    /// implicit conversion instead, which leaves their header untouched.
    /// </summary>
    public RenvolorTicketLogin(Memory<byte> data) : this(data, true) { }
    private RenvolorTicketLogin(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Records the smaller of buffer size and 52, so an oversized buffer still reports 52.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }
    
    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 36;
    public static int Length => 52;
    
    public C1HeaderWithSubCode Header => new(_data);
    
    /// <summary>
    /// The username of the account that has provided the ticket.
    /// </summary>
    public string Username
    {
        // Username fills bytes 4 to 13 and Ticket bytes 14 to 51; 4 + 10 + 38 gives the 52-byte
        // length.
        get => _data.Span.ExtractString(4, 10, Encoding.UTF8);
        set => _data.Slice(4, 10).Span.WriteString(value, Encoding.UTF8);
    }
    
    /// <summary>
    /// The ticket granted by the site.
    /// </summary>
    public string Ticket
    {
        get => _data.Span.ExtractString(14, 38, Encoding.UTF8);
        set => _data.Slice(14, 38).Span.WriteString(value, Encoding.UTF8);
    }
    
    public static implicit operator RenvolorTicketLogin(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorTicketLogin packet) => packet._data;
}
