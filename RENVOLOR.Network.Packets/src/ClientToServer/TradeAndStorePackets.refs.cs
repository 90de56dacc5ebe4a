using System;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

// The trade between players and the personal store. No file of the first commit gives them, so their codes were
// chosen (see the README): code F2, sub codes 90 to 97, all of one layout.

/// <summary>
/// A request of the trade or the personal store: C1 13 F2 &lt;sub code&gt;, a value at offset 4 (an answer, a slot or
/// an open flag), an amount (little-endian) at offset 5 and another player's name in the 10 bytes at offset 9.
/// </summary>
public readonly ref struct TradeAndStoreRequestRef
{
    /// <summary>Asks the named player for a trade.</summary>
    public const byte TradeRequest = 0x90;

    /// <summary>Answers the named player's trade request: value 1 accepts, 0 refuses.</summary>
    public const byte TradeResponse = 0x91;

    /// <summary>Puts the item of the inventory slot in the value into the trade.</summary>
    public const byte TradeItem = 0x92;

    /// <summary>Puts the amount of money into the trade.</summary>
    public const byte TradeMoney = 0x93;

    /// <summary>Value 1 confirms the trade, 0 cancels it.</summary>
    public const byte TradeButton = 0x94;

    /// <summary>Value 1 opens the own personal store, 0 closes it.</summary>
    public const byte StoreOpen = 0x95;

    /// <summary>Looks at the named player's store.</summary>
    public const byte StoreView = 0x96;

    /// <summary>Buys the item of the store slot in the value from the named player's store.</summary>
    public const byte StoreBuy = 0x97;

    private readonly Span<byte> _data;

    public TradeAndStoreRequestRef(Span<byte> data, byte subCode) : this(data, true)
    {
        Header.SubCode = subCode;
    }

    private TradeAndStoreRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            Header.Length = (byte)Math.Min(data.Length, Length);
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static int Length => 19;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public byte Value
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public uint Amount
    {
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data[5..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data[5..], value);
    }

    public string PlayerName
    {
        get => _data.ExtractString(9, 10, Encoding.UTF8);
        set => _data[9..19].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator TradeAndStoreRequestRef(Span<byte> packet) => new TradeAndStoreRequestRef(packet, false);
    public static implicit operator Span<byte>(TradeAndStoreRequestRef packet) => packet._data;
}
