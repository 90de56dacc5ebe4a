using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Variable-length view: header, action byte at offset 4, then UTF-8 text filling everything from
/// offset 5 to the end of the span.
/// </summary>
public readonly ref struct RenvolorGiftCodesActionRef
{
    private readonly Span<byte> _data;

    public RenvolorGiftCodesActionRef(Span<byte> data) : this(data, true) { }

    private RenvolorGiftCodesActionRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // The length byte is the full span length, so the span must come from GetRequiredSize.
            // A 10-byte UTF-8 argument gives 10 + 1 + 5 = 16. Spans over 255 bytes lose their high
            // bits in the cast.
            Header.Length = (byte)data.Length;
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x1C;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public RenvolorGiftCodesAction.RenvolorGiftCodesActionType Action
    {
        // The cast does not check the byte against the enum's defined members, so unknown values
        // in received data pass through unchanged.
        get => (RenvolorGiftCodesAction.RenvolorGiftCodesActionType)_data[4];
        set => _data[4] = (byte)value;
    }

    public string Argument
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).WriteString(value, Encoding.UTF8);
    }

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorGiftCodesAction.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorGiftCodesAction.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorGiftCodesActionRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorGiftCodesAction in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorGiftCodesActionRef packet) => packet._data;

    /// <summary>
    /// Gets the number of bytes required to allocate a span which can contain this RenvolorGiftCodesAction.
    /// </summary>
    /// <param name="content">The Argument field to base additional required bytes off of.</param>
    /// <returns>The number of bytes required to serialize a RenvolorGiftCodesAction.</returns>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;

    /// <summary>
    /// Gets the number of bytes required to allocate a span which can contain this RenvolorGiftCodesAction.
    /// </summary>
    /// <param name="contentLength">The length of the Argument field to base additional required bytes off of.</param>
    /// <returns>The number of bytes required to serialize a RenvolorGiftCodesAction.</returns>
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
