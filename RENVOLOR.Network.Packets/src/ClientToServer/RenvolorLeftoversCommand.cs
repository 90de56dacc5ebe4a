/*
 * Wraps a variable-length client packet with an action byte at offset 4 and a UTF-8 identifier
 * filling the rest. Size the buffer with GetRequiredSize before constructing, because the header
 * length comes from the buffer length rather than a fixed constant.
 */
using System.Buffers.Binary;
using System.IO.Pipelines;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to update its status for a leftovers ID
/// <para />
/// RENVOLOR USES SUBCODE = 64 FOR THIS PACKET
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorLeftoversCommand
{
    private readonly Memory<byte> _data;
    
    public RenvolorLeftoversCommand(Memory<byte> data) : this(data, true) { }

    private RenvolorLeftoversCommand(Memory<byte> data, bool initialize)
    {
        _data = data;

        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The cast keeps only the low eight bits, so a 300-byte buffer records 44.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 64;

    public C1HeaderWithSubCode Header => new(_data);

    public byte Action { get => _data.Span[4]; set => _data.Span[4] = value; }
    
    public string Id { get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorLeftoversCommand(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorLeftoversCommand packet) => packet._data;

    /// <summary>
    /// Adds five bytes before the string and one after it; for "abc" that is 3 + 1 + 5 = 9.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
