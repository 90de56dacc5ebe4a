namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Header-only request of 4 bytes under code 0xF5 and sub-code 0x20. The implicit conversion skips
/// the header writes below.
/// </summary>
public readonly ref struct RenvolorAccountSafetyRequestRef
{
    private readonly Span<byte> _data;

    public RenvolorAccountSafetyRequestRef(Span<byte> data) : this(data, true) { }

    private RenvolorAccountSafetyRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // The recorded length never exceeds 4, whatever the buffer size. Only a span shorter
            // than 4 makes it smaller.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x20;

    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorAccountSafetyRequest.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorAccountSafetyRequest.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorAccountSafetyRequestRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorAccountSafetyRequest in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorAccountSafetyRequestRef packet) => packet._data;
}
