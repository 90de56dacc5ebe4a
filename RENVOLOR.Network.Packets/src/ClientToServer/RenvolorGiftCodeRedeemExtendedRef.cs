namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Fixed 72-byte layout: GiftCode is a 32-byte UTF-8 field from offset 4, and DeviceId is a 36-byte
/// UTF-8 field from offset 36.
/// </summary>
public readonly ref struct RenvolorGiftCodeRedeemExtendedRef
{
    private readonly Span<byte> _data;

    public RenvolorGiftCodeRedeemExtendedRef(Span<byte> data) : this(data, true) { }

    private RenvolorGiftCodeRedeemExtendedRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // The length byte is the smaller of the span length and 72, so a larger buffer still
            // reports 72. A shorter span reports its own size, and the DeviceId setter then throws
            // on its slice.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x23;

    public static int Length => 72;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public string GiftCode
    {
        get => _data.ExtractString(4, 32, System.Text.Encoding.UTF8);
        set => _data.Slice(4, 32).WriteString(value, System.Text.Encoding.UTF8);
    }

    public string DeviceId
    {
        get => _data.ExtractString(36, 36, System.Text.Encoding.UTF8);
        set => _data.Slice(36, 36).WriteString(value, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorGiftCodeRedeemExtended.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorGiftCodeRedeemExtended.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorGiftCodeRedeemExtendedRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorGiftCodeRedeemExtended in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorGiftCodeRedeemExtendedRef packet) => packet._data;
}
