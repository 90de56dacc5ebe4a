namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Header-only message with sub-code 0x1D. The whole message is the four header bytes, and nothing
/// follows them.
/// </summary>
public readonly ref struct RenvolorResetsRequestRef
{
    private readonly Span<byte> _data;

    public RenvolorResetsRequestRef(Span<byte> data) : this(data, true) { }

    private RenvolorResetsRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // Capped at 4, so a larger buffer still yields a header claiming 4 bytes. Only the
            // first four bytes belong to the message.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x1D;

    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorResetsRequest.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorResetsRequest.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorResetsRequestRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorResetsRequest in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorResetsRequestRef packet) => packet._data;
}
