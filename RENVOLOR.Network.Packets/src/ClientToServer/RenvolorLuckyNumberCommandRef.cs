using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Fixed 9-byte layout: the action at offset 4 and a 32-bit Number in bytes 5 to 8.
/// </summary>
public readonly ref struct RenvolorLuckyNumberCommandRef
{
    private readonly Span<byte> _data;

    public RenvolorLuckyNumberCommandRef(Span<byte> data) : this(data, true) { }

    private RenvolorLuckyNumberCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // A span of 8 or fewer bytes records its own length. Number then throws, since it
            // needs four bytes from offset 5.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x34;

    public static int Length => 9;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public RenvolorLuckyNumberCommand.RenvolorLuckyNumberActionType Action
    {
        get => (RenvolorLuckyNumberCommand.RenvolorLuckyNumberActionType)_data[4];
        set => _data[4] = (byte)value;
    }

    public uint Number
    {
        // Read byte-wise little-endian, so the odd offset needs no alignment. A Number of 1 is
        // stored as 01 00 00 00.
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data.Slice(5));
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data.Slice(5), value);
    }

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorLuckyNumberCommand.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorLuckyNumberCommand.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorLuckyNumberCommandRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorLuckyNumberCommand in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorLuckyNumberCommandRef packet) => packet._data;
}
