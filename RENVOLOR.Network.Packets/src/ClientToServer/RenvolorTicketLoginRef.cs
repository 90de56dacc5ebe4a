namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Fixed 52-byte layout: Username takes the 10 bytes from offset 4 and Ticket the 38 bytes from
/// offset 14, both UTF-8.
/// </summary>
public readonly ref struct RenvolorTicketLoginRef
{
    private readonly Span<byte> _data;

    public RenvolorTicketLoginRef(Span<byte> data) : this(data, true) { }

    private RenvolorTicketLoginRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // A span under 52 bytes records its own length, and the Ticket setter then throws on
            // its slice.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x24;

    public static int Length => 52;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public string Username
    {
        // The limit is 10 bytes, not characters, so a name with multi-byte UTF-8 characters fits
        // fewer than 10 of them.
        get => _data.ExtractString(4, 10, System.Text.Encoding.UTF8);
        set => _data.Slice(4, 10).WriteString(value, System.Text.Encoding.UTF8);
    }

    public string Ticket
    {
        get => _data.ExtractString(14, 38, System.Text.Encoding.UTF8);
        set => _data.Slice(14, 38).WriteString(value, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorTicketLogin.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorTicketLogin.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorTicketLoginRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorTicketLogin in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorTicketLoginRef packet) => packet._data;
}
