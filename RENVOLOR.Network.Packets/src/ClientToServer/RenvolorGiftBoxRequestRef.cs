using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Represents a C→S packet: RENVOLOR gift-box request carrying a UTF-8 JSON payload.
/// Packet format: HEADERTYPE(1) + CODE(1) + LENGTH(1) + SUBCODE(1) + REQUEST_ID(4) + JSON(UTF-8)
/// HEADERTYPE: 193 (0xC1)
/// CODE: 245 (0xF5)
/// SUBCODE: 39 (0x27) - gift-box request
/// </summary>
public readonly ref struct RenvolorGiftBoxRequestRef
{
    private readonly Span<byte> _data;
    
    public RenvolorGiftBoxRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }

    private RenvolorGiftBoxRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The one-byte LENGTH limits the buffer to 255 bytes; a longer buffer would have its
            // length cut to the low byte.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }
    
    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 39;
    
    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public uint RequestId
    {
        // The request id takes bytes 4 to 7, little-endian, right after the four header bytes.
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data[4..], value);
    }

    public string Json
    {
        get => _data.ExtractString(8, _data.Length - 8, System.Text.Encoding.UTF8);
        set => _data[8..].WriteString(value, System.Text.Encoding.UTF8);
    }
    
    /// <summary>
    /// Leaves the buffer untouched, so parsing a received packet keeps its header.
    /// </summary>
    public static implicit operator RenvolorGiftBoxRequestRef(Span<byte> packet) => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorGiftBoxRequestRef packet) => packet._data;
    
    /// <summary>
    /// For example, 100 bytes of JSON need 100 + 8 + 1 = 109 bytes.
    /// </summary>
    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 8; // header + request id + json + null terminator
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 8; // header + request id + json + null terminator
}
