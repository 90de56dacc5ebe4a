namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Fixed 5-byte layout: the header followed by one action byte at offset 4.
/// </summary>
public readonly ref struct RenvolorResetsActionRef
{
    private readonly Span<byte> _data;

    public RenvolorResetsActionRef(Span<byte> data) : this(data, true) { }

    private RenvolorResetsActionRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // A span shorter than 5 records its own length. The Action accessors then throw
            // IndexOutOfRangeException.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x1F;

    public static int Length => 5;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public RenvolorResetsAction.RenvolorResetsActionType Action
    {
        // Any received byte converts to the enum without a check for a defined member.
        get => (RenvolorResetsAction.RenvolorResetsActionType)_data[4];
        set => _data[4] = (byte)value;
    }

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorResetsAction.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorResetsAction.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorResetsActionRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorResetsAction in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorResetsActionRef packet) => packet._data;
}
