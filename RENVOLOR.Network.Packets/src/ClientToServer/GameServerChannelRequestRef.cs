namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Fixed 5-byte message under code 0xF1: one byte at offset 4 after the header.
/// </summary>
public readonly ref struct GameServerChannelRequestRef
{
    private readonly Span<byte> _data;

    public GameServerChannelRequestRef(Span<byte> data) : this(data, true) { }

    private GameServerChannelRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // A 4-byte span records 4, and Value then throws IndexOutOfRangeException.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF1;

    public static byte SubCode => 0x06;

    public static int Length => 5;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    /// <summary>
    /// A single raw byte, so values run from 0 to 255 with no further encoding.
    /// </summary>
    public byte Value
    {
        get => _data[4];
        set => _data[4] = value;
    }

    /// <summary>
    /// Wraps an existing byte span which represents a GameServerChannelRequest.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this GameServerChannelRequest.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator GameServerChannelRequestRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing GameServerChannelRequest in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(GameServerChannelRequestRef packet) => packet._data;
}
