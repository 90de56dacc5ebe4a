using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// View over a variable-length message: a four-byte header, the action byte at offset 4, then UTF-8
/// text running to the end of the span.
/// </summary>
public readonly ref struct RenvolorTopRacesActionRef
{
    private readonly Span<byte> _data;

    /// <summary>
    /// Writes the header into a fresh buffer. Received bytes should be wrapped through the implicit
    /// conversion instead, which leaves the header untouched.
    /// </summary>
    public RenvolorTopRacesActionRef(Span<byte> data) : this(data, true) { }

    private RenvolorTopRacesActionRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // The length byte records the whole span, so size it with GetRequiredSize first. For
            // example, "abc" needs 3 text bytes, one spare byte and 5 leading bytes, 9 in all.
            // Only the low 8 bits of a span over 255 bytes are kept.
            Header.Length = (byte)data.Length;
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x19;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public RenvolorTopRacesAction.RenvolorTopRacesActionType Action
    {
        get => (RenvolorTopRacesAction.RenvolorTopRacesActionType)_data[4];
        set => _data[4] = (byte)value;
    }

    public string Argument
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).WriteString(value, Encoding.UTF8);
    }

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorTopRacesAction.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorTopRacesAction.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorTopRacesActionRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorTopRacesAction in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorTopRacesActionRef packet) => packet._data;

    /// <summary>
    /// Gets the number of bytes required to allocate a span which can contain this RenvolorTopRacesAction.
    /// </summary>
    /// <param name="content">The Argument field to base additional required bytes off of.</param>
    /// <returns>The number of bytes required to serialize a RenvolorTopRacesAction.</returns>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;

    /// <summary>
    /// Gets the number of bytes required to allocate a span which can contain this RenvolorTopRacesAction.
    /// </summary>
    /// <param name="contentLength">The length of the Argument field to base additional required bytes off of.</param>
    /// <returns>The number of bytes required to serialize a RenvolorTopRacesAction.</returns>
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
