namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Header-only 4-byte message with code 0xD0 and sub-code 0x00. It carries no fields beyond the
/// header.
/// </summary>
public readonly ref struct RequestD000Ref
{
    private readonly Span<byte> _data;

    public RequestD000Ref(Span<byte> data) : this(data, true) { }

    private RequestD000Ref(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // The recorded length never exceeds 4, so any extra buffer bytes fall outside the
            // message.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xD0;

    public static byte SubCode => 0x00;

    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    /// <summary>
    /// Wraps an existing byte span which represents a RequestD000.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RequestD000.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RequestD000Ref(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RequestD000 in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RequestD000Ref packet) => packet._data;
}
