using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

// The cash shop's open, close and buy. No file of the first commit gives them, so their codes were chosen (see the
// README): code F2, as the item move and the mix.

/// <summary>
/// Opens (1 at offset 4) or closes (0) the cash shop.
/// </summary>
public readonly ref struct CashShopOpenRequestRef
{
    private readonly Span<byte> _data;

    public CashShopOpenRequestRef(Span<byte> data) : this(data, true) { }

    private CashShopOpenRequestRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x80;

    public static int Length => 5;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public bool Open
    {
        get => _data[4] != 0;
        set => _data[4] = value ? (byte)1 : (byte)0;
    }

    public static implicit operator CashShopOpenRequestRef(Span<byte> packet) => new CashShopOpenRequestRef(packet, false);
    public static implicit operator Span<byte>(CashShopOpenRequestRef packet) => packet._data;
}

/// <summary>
/// Buys the cash shop package whose number (its package sequence) is at offset 4, little-endian.
/// </summary>
public readonly ref struct CashShopBuyRequestRef
{
    private readonly Span<byte> _data;

    public CashShopBuyRequestRef(Span<byte> data) : this(data, true) { }

    private CashShopBuyRequestRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x81;

    public static int Length => 8;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public int PackageNumber
    {
        get => BinaryPrimitives.ReadInt32LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteInt32LittleEndian(_data[4..], value);
    }

    public static implicit operator CashShopBuyRequestRef(Span<byte> packet) => new CashShopBuyRequestRef(packet, false);
    public static implicit operator Span<byte>(CashShopBuyRequestRef packet) => packet._data;
}
