using System.Buffers.Binary;
using System.IO.Pipelines;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to update its status for the mount chain
/// <para />
/// RENVOLOR USES SUBCODE = 66 FOR THIS PACKET
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorMountChainCommand
{
    private readonly Memory<byte> _data;
    
    public RenvolorMountChainCommand(Memory<byte> data) : this(data, true) { }

    private RenvolorMountChainCommand(Memory<byte> data, bool initialize)
    {
        _data = data;

        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Length is the whole buffer, which must stay within 255 bytes for the one-byte C1
            // length.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 66;

    public C1HeaderWithSubCode Header => new(_data);

    /// <summary>
    /// Action is a raw byte with no enum; any value is written as given.
    /// </summary>
    public byte Action { get => _data.Span[4]; set => _data.Span[4] = value; }
    
    /// <summary>
    /// The hash given by the server to the client.
    /// </summary>
    public string Id { get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorMountChainCommand(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorMountChainCommand packet) => packet._data;

    /// <summary>
    /// Five bytes of header and action, then the id, then one extra byte: a 32-byte id needs 32 + 1
    /// + 5 = 38.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
