namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Fixed 69-byte layout: the action at offset 4 and a 64-byte UTF-8 argument from offset 5, so 5 +
/// 64 = 69.
/// </summary>
public readonly ref struct RenvolorTimetableCommandRef
{
    private readonly Span<byte> _data;

    public RenvolorTimetableCommandRef(Span<byte> data) : this(data, true) { }

    private RenvolorTimetableCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // Shorter spans record their own length, and the Argument setter then throws on its
            // slice.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x32;

    public static int Length => 69;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public RenvolorTimetableCommand.RenvolorTimetableActionType Action
    {
        get => (RenvolorTimetableCommand.RenvolorTimetableActionType)_data[4];
        set => _data[4] = (byte)value;
    }

    public string Argument
    {
        get => _data.ExtractString(5, 64, System.Text.Encoding.UTF8);
        // The write stays inside the 64-byte slice, so the argument cannot reach past the end of
        // the message.
        set => _data.Slice(5, 64).WriteString(value, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorTimetableCommand.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorTimetableCommand.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorTimetableCommandRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorTimetableCommand in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorTimetableCommandRef packet) => packet._data;
}
