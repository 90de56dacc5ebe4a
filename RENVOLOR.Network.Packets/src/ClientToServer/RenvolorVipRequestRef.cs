using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Represents a C→S packet: RENVOLOR VIP request.
/// Packet format: HEADERTYPE(1) + CODE(1) + LENGTH(1) + SUBCODE(1) + REQUEST_ID(4) + JSON(UTF-8)
/// HEADERTYPE: 193 (0xC1)
/// CODE: 245 (0xF5)
/// SUBCODE: 37 (0x25) - VIP request
/// </summary>
public readonly ref struct RenvolorVipRequestRef
{
    private readonly Span<byte> _data;
    
    public RenvolorVipRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }

    private RenvolorVipRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // LENGTH is one byte, so the buffer must be at most 255 bytes; the cast keeps only the
            // low byte of any longer length.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }
    
    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 37;
    
    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public uint RequestId
    {
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data[4..], value);
    }

    public string Json
    {
        get => _data.ExtractString(8, _data.Length - 8, System.Text.Encoding.UTF8);
        set => _data[8..].WriteString(value, System.Text.Encoding.UTF8);
    }
    
    /// <summary>
    /// Wraps received bytes without writing anything, so the header already in the buffer is read
    /// as it is.
    /// </summary>
    public static implicit operator RenvolorVipRequestRef(Span<byte> packet) => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorVipRequestRef packet) => packet._data;
    
    /// <summary>
    /// Eight bytes of header and request id, plus one terminator byte; the 2-byte JSON "{}" needs
    /// 11 bytes.
    /// </summary>
    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 8; // header + request id + json + null terminator
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 8; // header + request id + json + null terminator
}
