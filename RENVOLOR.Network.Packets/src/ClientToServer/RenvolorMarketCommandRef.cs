using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Fixed 59-byte layout: action at offset 4, Slot at 5, Currency at 6, Price in bytes 7 to 10,
/// ListingId in bytes 11 to 58.
/// </summary>
public readonly ref struct RenvolorMarketCommandRef
{
    private readonly Span<byte> _data;

    public RenvolorMarketCommandRef(Span<byte> data) : this(data, true) { }

    private RenvolorMarketCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // Shorter spans keep their own length. Any field whose bytes fall beyond the span then
            // throws on access.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x38;

    public static int Length => 59;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public RenvolorMarketCommand.RenvolorMarketActionType Action
    {
        get => (RenvolorMarketCommand.RenvolorMarketActionType)_data[4];
        set => _data[4] = (byte)value;
    }

    public byte Slot
    {
        get => _data[5];
        set => _data[5] = value;
    }

    public byte Currency
    {
        get => _data[6];
        set => _data[6] = value;
    }

    public uint Price
    {
        // Little-endian at an unaligned offset: a Price of 1000 is stored as E8 03 00 00 in bytes
        // 7 to 10.
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data.Slice(7));
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data.Slice(7), value);
    }

    public string ListingId
    {
        get => _data.ExtractString(11, 48, System.Text.Encoding.UTF8);
        set => _data.Slice(11, 48).WriteString(value, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorMarketCommand.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorMarketCommand.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorMarketCommandRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorMarketCommand in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorMarketCommandRef packet) => packet._data;
}
