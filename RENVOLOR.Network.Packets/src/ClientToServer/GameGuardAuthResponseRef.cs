namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Fixed 20-byte message with header type 0xC3. That is why it uses the C3 header view rather than
/// the C1 one.
/// </summary>
public readonly ref struct GameGuardAuthResponseRef
{
    private readonly Span<byte> _data;

    public GameGuardAuthResponseRef(Span<byte> data) : this(data, true) { }

    private GameGuardAuthResponseRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC3;

    public static byte Code => 0x73;

    public static byte SubCode => 0x00;

    public static int Length => 20;

    public C3HeaderWithSubCodeRef Header => new C3HeaderWithSubCodeRef(_data);

    /// <summary>
    /// Returns a 16-byte view into the packet, not a copy, so writing to it changes the message
    /// bytes directly.
    /// </summary>
    public Span<byte> Data => _data.Slice(4, 16);

    /// <summary>
    /// Wraps an existing byte span which represents a GameGuardAuthResponse.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this GameGuardAuthResponse.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator GameGuardAuthResponseRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing GameGuardAuthResponse in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(GameGuardAuthResponseRef packet) => packet._data;
}
