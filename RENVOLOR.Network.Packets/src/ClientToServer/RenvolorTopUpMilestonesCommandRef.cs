using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Variable-length command: header, action byte at offset 4, and a UTF-8 argument over the rest of
/// the span. The span's size therefore fixes the argument's room.
/// </summary>
public readonly ref struct RenvolorTopUpMilestonesCommandRef
{
    private readonly Span<byte> _data;

    public RenvolorTopUpMilestonesCommandRef(Span<byte> data) : this(data, true) { }

    private RenvolorTopUpMilestonesCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // No cap applies here, unlike the fixed-size messages: the length byte is the span
            // length. Size the span with GetRequiredSize; 20 argument bytes give 26. A span over
            // 255 bytes wraps, so 256 records 0.
            Header.Length = (byte)data.Length;
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x30;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public RenvolorTopUpMilestonesCommand.RenvolorTopUpMilestonesActionType Action
    {
        get => (RenvolorTopUpMilestonesCommand.RenvolorTopUpMilestonesActionType)_data[4];
        set => _data[4] = (byte)value;
    }

    public string Argument
    {
        // Covers every byte after the action, including any unused tail of an oversized span.
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).WriteString(value, Encoding.UTF8);
    }

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorTopUpMilestonesCommand.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorTopUpMilestonesCommand.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorTopUpMilestonesCommandRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorTopUpMilestonesCommand in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorTopUpMilestonesCommandRef packet) => packet._data;

    /// <summary>
    /// Gets the number of bytes required to allocate a span which can contain this RenvolorTopUpMilestonesCommand.
    /// </summary>
    /// <param name="content">The Argument field to base additional required bytes off of.</param>
    /// <returns>The number of bytes required to serialize a RenvolorTopUpMilestonesCommand.</returns>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;

    /// <summary>
    /// Gets the number of bytes required to allocate a span which can contain this RenvolorTopUpMilestonesCommand.
    /// </summary>
    /// <param name="contentLength">The length of the Argument field to base additional required bytes off of.</param>
    /// <returns>The number of bytes required to serialize a RenvolorTopUpMilestonesCommand.</returns>
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
