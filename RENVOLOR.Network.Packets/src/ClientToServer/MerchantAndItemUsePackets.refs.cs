using System;

namespace RENVOLOR.Network.Packets.ClientToServer;

// The purchase from and the sale to the opened merchant, the use and the drop of an inventory item. No file of the
// first commit gives them, so their codes were chosen (see the README): code F2, as the item move, sub-codes 40 to 43.

/// <summary>
/// Buys the item of the opened merchant's store at the store slot at offset 4.
/// </summary>
public readonly ref struct NpcItemBuyRequestRef
{
    private readonly Span<byte> _data;

    public NpcItemBuyRequestRef(Span<byte> data) : this(data, true) { }

    private NpcItemBuyRequestRef(Span<byte> data, bool initialize)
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

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0x40;

    public static int Length => 5;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public byte Slot
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public static implicit operator NpcItemBuyRequestRef(Span<byte> packet) => new NpcItemBuyRequestRef(packet, false);
    public static implicit operator Span<byte>(NpcItemBuyRequestRef packet) => packet._data;
}

/// <summary>
/// Sells the item of the inventory slot at offset 4 to the opened merchant.
/// </summary>
public readonly ref struct NpcItemSellRequestRef
{
    private readonly Span<byte> _data;

    public NpcItemSellRequestRef(Span<byte> data) : this(data, true) { }

    private NpcItemSellRequestRef(Span<byte> data, bool initialize)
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

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0x41;

    public static int Length => 5;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public byte Slot
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public static implicit operator NpcItemSellRequestRef(Span<byte> packet) => new NpcItemSellRequestRef(packet, false);
    public static implicit operator Span<byte>(NpcItemSellRequestRef packet) => packet._data;
}

/// <summary>
/// Uses (consumes) the item of the inventory slot at offset 4.
/// </summary>
public readonly ref struct ItemConsumeRequestRef
{
    private readonly Span<byte> _data;

    public ItemConsumeRequestRef(Span<byte> data) : this(data, true) { }

    private ItemConsumeRequestRef(Span<byte> data, bool initialize)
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

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0x42;

    public static int Length => 5;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public byte Slot
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public static implicit operator ItemConsumeRequestRef(Span<byte> packet) => new ItemConsumeRequestRef(packet, false);
    public static implicit operator Span<byte>(ItemConsumeRequestRef packet) => packet._data;
}

/// <summary>
/// Drops the item of the inventory slot at offset 4 to the ground at the player's position.
/// </summary>
public readonly ref struct ItemDropRequestRef
{
    private readonly Span<byte> _data;

    public ItemDropRequestRef(Span<byte> data) : this(data, true) { }

    private ItemDropRequestRef(Span<byte> data, bool initialize)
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

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0x43;

    public static int Length => 5;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public byte Slot
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public static implicit operator ItemDropRequestRef(Span<byte> packet) => new ItemDropRequestRef(packet, false);
    public static implicit operator Span<byte>(ItemDropRequestRef packet) => packet._data;
}
