namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Header-only request: the four header bytes are the whole message. The implicit conversion wraps
/// received bytes without rewriting them.
/// </summary>
public readonly ref struct RenvolorGiftCodesRequestRef
{
    private readonly Span<byte> _data;

    public RenvolorGiftCodesRequestRef(Span<byte> data) : this(data, true) { }

    private RenvolorGiftCodesRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // A larger span still records a length of 4. Bytes past the header are not part of the
            // message and nothing here writes them.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x1A;

    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorGiftCodesRequest.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorGiftCodesRequest.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorGiftCodesRequestRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorGiftCodesRequest in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorGiftCodesRequestRef packet) => packet._data;
}
