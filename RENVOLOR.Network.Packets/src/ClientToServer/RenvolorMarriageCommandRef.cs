namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Fixed 53-byte layout: the action byte at offset 4, then a 48-byte UTF-8 argument ending exactly
/// at byte 52.
/// </summary>
public readonly ref struct RenvolorMarriageCommandRef
{
    private readonly Span<byte> _data;

    public RenvolorMarriageCommandRef(Span<byte> data) : this(data, true) { }

    private RenvolorMarriageCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // A span shorter than 53 records its own length, and the Argument setter then throws
            // on its slice.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x36;

    public static int Length => 53;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public RenvolorMarriageCommand.RenvolorMarriageActionType Action
    {
        get => (RenvolorMarriageCommand.RenvolorMarriageActionType)_data[4];
        set => _data[4] = (byte)value;
    }

    public string Argument
    {
        get => _data.ExtractString(5, 48, System.Text.Encoding.UTF8);
        // Writes are bounded by the 48-byte slice, so a longer string cannot overwrite bytes
        // outside the message.
        set => _data.Slice(5, 48).WriteString(value, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorMarriageCommand.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorMarriageCommand.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorMarriageCommandRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorMarriageCommand in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorMarriageCommandRef packet) => packet._data;
}
