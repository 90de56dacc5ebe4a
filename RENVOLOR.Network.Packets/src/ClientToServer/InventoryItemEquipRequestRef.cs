namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Fixed 6-byte message under code 0xBF: InventorySlot at offset 4 and Value at offset 5, one byte
/// each.
/// </summary>
public readonly ref struct InventoryItemEquipRequestRef
{
    private readonly Span<byte> _data;

    public InventoryItemEquipRequestRef(Span<byte> data) : this(data, true) { }

    private InventoryItemEquipRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // If the span is only 5 bytes, the header records 5 and Value throws
            // IndexOutOfRangeException. A longer span still records 6.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xBF;

    public static byte SubCode => 0x20;

    public static int Length => 6;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public byte InventorySlot
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public byte Value
    {
        get => _data[5];
        set => _data[5] = value;
    }

    /// <summary>
    /// Wraps an existing byte span which represents a InventoryItemEquipRequest.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this InventoryItemEquipRequest.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator InventoryItemEquipRequestRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing InventoryItemEquipRequest in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(InventoryItemEquipRequestRef packet) => packet._data;
}
