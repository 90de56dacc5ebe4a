using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Fixed 10-byte layout: action at offset 4, Vault at 5, Slot at 6, Pin at 8 and 9. No accessor
/// touches byte 7.
/// </summary>
public readonly ref struct RenvolorAccountSafetyActionRef
{
    private readonly Span<byte> _data;

    public RenvolorAccountSafetyActionRef(Span<byte> data) : this(data, true) { }

    private RenvolorAccountSafetyActionRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // A span under 10 bytes records its own length. Pin then throws, because it needs two
            // bytes from offset 8.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x22;

    public static int Length => 10;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public RenvolorAccountSafetyAction.RenvolorAccountSafetyActionType Action
    {
        get => (RenvolorAccountSafetyAction.RenvolorAccountSafetyActionType)_data[4];
        set => _data[4] = (byte)value;
    }

    public bool Vault
    {
        get => _data.Slice(5).GetBoolean();
        set => _data.Slice(5).SetBoolean(value);
    }

    public byte Slot
    {
        get => _data[6];
        set => _data[6] = value;
    }

    public ushort Pin
    {
        // Little-endian regardless of host order: a Pin of 0x1234 is stored as 0x34 at offset 8
        // and 0x12 at offset 9.
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data.Slice(8));
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data.Slice(8), value);
    }

    /// <summary>
    /// Wraps an existing byte span which represents a RenvolorAccountSafetyAction.
    /// </summary>
    /// <param name="packet">The span of bytes from which to create this RenvolorAccountSafetyAction.</param>
    /// <returns>The underlying span of bytes.</returns>
    public static implicit operator RenvolorAccountSafetyActionRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Wraps an existing RenvolorAccountSafetyAction in a byte span.
    /// </summary>
    /// <param name="packet">The packet to unwrap.</param>
    /// <returns>The underlying byte span.</returns>
    public static implicit operator Span<byte>(RenvolorAccountSafetyActionRef packet) => packet._data;
}
