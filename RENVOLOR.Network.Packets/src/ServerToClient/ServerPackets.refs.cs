/*
 * Each ref struct overlays a caller-owned Span<byte> and reads or writes one fixed-layout
 * server-to-client packet in place, without copying. The public constructor stamps the header
 * (type, code, clamped length and, where present, sub-code) for a packet about to be sent. The
 * implicit conversion from Span<byte> wraps bytes already received and leaves them untouched.
 * Header access builds a fresh header view over the same span each time, and body fields sit at
 * fixed offsets after it. Multi-byte numbers are little-endian except the big-endian player id,
 * and any field whose offset lies past the end of a short span throws when it is touched.
 */
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The number of lucky coins the player has registered.
/// C1 BF 0B, 8 bytes.
/// </summary>
public readonly ref struct LuckyCoinCountRef
{
    /// <summary>
    /// The whole packet including its header; every property indexes from offset 0, so the span
    /// must start at the header's first byte.
    /// </summary>
    private readonly Span<byte> _data;

    /// <summary>
    /// Builds an outgoing packet by writing the header only; body bytes not set through the
    /// properties keep whatever the span already held, so callers pass a cleared buffer or set
    /// every field.
    /// </summary>
    public LuckyCoinCountRef(Span<byte> data) : this(data, true) { }

    /// <summary>
    /// Shared by the public constructor (initialize true) and the implicit conversion (initialize
    /// false), so wrapping received data never overwrites its header.
    /// </summary>
    private LuckyCoinCountRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            // Each header write goes through a new view over _data, so it lands directly in the
            // caller's buffer.
            Header.Type = HeaderType;
            Header.Code = Code;
            // The header length is the smaller of the span size and the fixed Length, e.g. a
            // 6-byte span gives 6 and a 300-byte span gives 8; the minimum never exceeds 8, so the
            // byte cast keeps the value.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xBF;

    public static byte SubCode => 0x0B;

    public static int Length => 8;

    /// <summary>
    /// Created anew on every access and never cached; setting a header field through it writes
    /// straight into _data.
    /// </summary>
    public C1HeaderWithSubCodeRef Header => new(_data);

    public uint Count
    {
        // Count fills bytes 4 to 7 little-endian, e.g. 300 is stored as 2C 01 00 00; on a span
        // shorter than 8 bytes the read or write throws ArgumentOutOfRangeException.
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data[4..], value);
    }

    /// <summary>
    /// Wraps received bytes without writing or checking the header, so a span holding some other
    /// packet is read with this layout anyway.
    /// </summary>
    public static implicit operator LuckyCoinCountRef(Span<byte> packet) => new(packet, false);

    /// <summary>
    /// Hands back the same memory the struct wraps, not a copy, so it can be sent after the fields
    /// are set.
    /// </summary>
    public static implicit operator Span<byte>(LuckyCoinCountRef packet) => packet._data;
}

/// <summary>
/// The result of registering a lucky coin, with the new count.
/// C1 BF 0C, 12 bytes.
/// </summary>
public readonly ref struct LuckyCoinRegistrationResultRef
{
    private readonly Span<byte> _data;

    public LuckyCoinRegistrationResultRef(Span<byte> data) : this(data, true) { }

    private LuckyCoinRegistrationResultRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // With Length 12, a 12-byte span yields header length 12, while a shorter span records
            // its own size and later fails on Count.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xBF;

    public static byte SubCode => 0x0C;

    public static int Length => 12;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public byte Result
    {
        // Result is the single byte at index 4; bytes 5 to 7 belong to no property and keep their
        // previous contents.
        get => _data[4];
        set => _data[4] = value;
    }

    public uint Count
    {
        // Count starts at byte 8, after the unused bytes 5 to 7, and fills the last four bytes of
        // the 12.
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data[8..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data[8..], value);
    }

    /// <summary>
    /// As with the other structs, no header writing, for parsing a received packet.
    /// </summary>
    public static implicit operator LuckyCoinRegistrationResultRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(LuckyCoinRegistrationResultRef packet) => packet._data;
}

/// <summary>
/// The result of exchanging lucky coins.
/// C1 BF 0D, 5 bytes.
/// </summary>
public readonly ref struct LuckyCoinExchangeResultRef
{
    private readonly Span<byte> _data;

    public LuckyCoinExchangeResultRef(Span<byte> data) : this(data, true) { }

    private LuckyCoinExchangeResultRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xBF;

    public static byte SubCode => 0x0D;

    /// <summary>
    /// Four header bytes plus one result byte give the 5 bytes.
    /// </summary>
    public static int Length => 5;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public byte Result
    {
        // Index 4 is the last byte of the packet, so a span shorter than 5 throws here.
        get => _data[4];
        set => _data[4] = value;
    }

    public static implicit operator LuckyCoinExchangeResultRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(LuckyCoinExchangeResultRef packet) => packet._data;
}

/// <summary>
/// The result of an item equip request (<see cref="ClientToServer.InventoryItemEquipRequestRef"/>) for one inventory slot.
/// C1 BF 20, 6 bytes.
/// </summary>
public readonly ref struct InventoryItemEquipResultRef
{
    private readonly Span<byte> _data;

    public InventoryItemEquipResultRef(Span<byte> data) : this(data, true) { }

    private InventoryItemEquipResultRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xBF;

    public static byte SubCode => 0x20;

    public static int Length => 6;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public byte InventorySlot
    {
        // One byte at index 4 identifies the inventory slot the result refers to.
        get => _data[4];
        set => _data[4] = value;
    }

    public byte Result
    {
        // The result byte follows the slot at index 5, the last byte of the 6.
        get => _data[5];
        set => _data[5] = value;
    }

    public static implicit operator InventoryItemEquipResultRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(InventoryItemEquipResultRef packet) => packet._data;
}

/// <summary>
/// The state of the Kanturu refinery event and its detail state.
/// C1 D1 00, 6 bytes.
/// </summary>
public readonly ref struct KanturuRefineryStateRef
{
    private readonly Span<byte> _data;

    public KanturuRefineryStateRef(Span<byte> data) : this(data, true) { }

    private KanturuRefineryStateRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xD1;

    public static byte SubCode => 0x00;

    public static int Length => 6;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public byte State
    {
        // State and DetailState are the two body bytes at indexes 4 and 5.
        get => _data[4];
        set => _data[4] = value;
    }

    public byte DetailState
    {
        get => _data[5];
        set => _data[5] = value;
    }

    public static implicit operator KanturuRefineryStateRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(KanturuRefineryStateRef packet) => packet._data;
}

/// <summary>
/// Answers whether the cash shop can be used; the header alone carries it.
/// C1 D2 02, 4 bytes.
/// </summary>
public readonly ref struct CashShopBuyPossibilityResultRef
{
    private readonly Span<byte> _data;

    public CashShopBuyPossibilityResultRef(Span<byte> data) : this(data, true) { }

    private CashShopBuyPossibilityResultRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xD2;

    public static byte SubCode => 0x02;

    /// <summary>
    /// Length 4 is exactly the header, so the packet has no body and no field properties.
    /// </summary>
    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new(_data);

    /// <summary>
    /// Only the header is there to read once wrapped.
    /// </summary>
    public static implicit operator CashShopBuyPossibilityResultRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(CashShopBuyPossibilityResultRef packet) => packet._data;
}

/// <summary>
/// Answers a cash gift; the header alone carries it.
/// C1 D2 04, 4 bytes.
/// </summary>
public readonly ref struct CashShopSendCashGiftResultRef
{
    private readonly Span<byte> _data;

    public CashShopSendCashGiftResultRef(Span<byte> data) : this(data, true) { }

    private CashShopSendCashGiftResultRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xD2;

    public static byte SubCode => 0x04;

    /// <summary>
    /// Header-only like the other 4-byte packets; the sub-code alone tells it apart.
    /// </summary>
    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public static implicit operator CashShopSendCashGiftResultRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(CashShopSendCashGiftResultRef packet) => packet._data;
}

/// <summary>
/// Answers the cash shop's item stock query; the header alone carries it.
/// C1 D2 06, 4 bytes.
/// </summary>
public readonly ref struct CashShopItemLeftCountRef
{
    private readonly Span<byte> _data;

    public CashShopItemLeftCountRef(Span<byte> data) : this(data, true) { }

    private CashShopItemLeftCountRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xD2;

    public static byte SubCode => 0x06;

    /// <summary>
    /// Same 4-byte header-only shape, told apart by sub-code 0x06.
    /// </summary>
    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public static implicit operator CashShopItemLeftCountRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(CashShopItemLeftCountRef packet) => packet._data;
}

/// <summary>
/// Starts the list of items with an expiry date; the header alone carries it.
/// C1 D2 11, 4 bytes.
/// </summary>
public readonly ref struct PeriodItemListCountRef
{
    private readonly Span<byte> _data;

    public PeriodItemListCountRef(Span<byte> data) : this(data, true) { }

    private PeriodItemListCountRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xD2;

    public static byte SubCode => 0x11;

    /// <summary>
    /// Header-only; sub-code 0x11 tells it apart from the other 0xD2 packets.
    /// </summary>
    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public static implicit operator PeriodItemListCountRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(PeriodItemListCountRef packet) => packet._data;
}

/// <summary>
/// The expiry date of the item in one slot, as the caller gives it.
/// C1 D2 12, 12 bytes.
/// </summary>
public readonly ref struct PeriodItemInfoRef
{
    private readonly Span<byte> _data;

    public PeriodItemInfoRef(Span<byte> data) : this(data, true) { }

    private PeriodItemInfoRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xD2;

    public static byte SubCode => 0x12;

    /// <summary>
    /// Four header bytes, a 2-byte slot, two bytes no property covers and a 4-byte date make the
    /// 12.
    /// </summary>
    public static int Length => 12;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public ushort ItemSlot
    {
        // ItemSlot is two bytes at 4 and 5, little-endian; bytes 6 and 7 are left as they were.
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[4..], value);
    }

    public uint ExpirationDate
    {
        // The expiration value is stored exactly as given in bytes 8 to 11, little-endian, with no
        // conversion here.
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data[8..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data[8..], value);
    }

    public static implicit operator PeriodItemInfoRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(PeriodItemInfoRef packet) => packet._data;
}

/// <summary>
/// The number of cash shop event items.
/// C1 D2 13, 6 bytes.
/// </summary>
public readonly ref struct CashShopEventItemListCountRef
{
    private readonly Span<byte> _data;

    public CashShopEventItemListCountRef(Span<byte> data) : this(data, true) { }

    private CashShopEventItemListCountRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xD2;

    public static byte SubCode => 0x13;

    /// <summary>
    /// Four header bytes plus a 2-byte count give the 6.
    /// </summary>
    public static int Length => 6;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public ushort Count
    {
        // Count is little-endian in bytes 4 and 5, e.g. 3 is stored as 03 00.
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[4..], value);
    }

    public static implicit operator CashShopEventItemListCountRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(CashShopEventItemListCountRef packet) => packet._data;
}

/// <summary>
/// The cash shop event item list; the header alone carries it.
/// C1 D2 14, 4 bytes.
/// </summary>
public readonly ref struct CashShopEventItemListRef
{
    private readonly Span<byte> _data;

    public CashShopEventItemListRef(Span<byte> data) : this(data, true) { }

    private CashShopEventItemListRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xD2;

    public static byte SubCode => 0x14;

    /// <summary>
    /// Header-only, like the other 4-byte packets.
    /// </summary>
    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public static implicit operator CashShopEventItemListRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(CashShopEventItemListRef packet) => packet._data;
}

/// <summary>
/// The result of assigning a guild role of the given type.
/// C1 E1, 5 bytes.
/// </summary>
public readonly ref struct GuildRoleAssignResponseRef
{
    private readonly Span<byte> _data;

    public GuildRoleAssignResponseRef(Span<byte> data) : this(data, true) { }

    private GuildRoleAssignResponseRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // This packet type has no sub-code, so only type, code and length are written.
            Header.Length = (byte)Math.Min(data.Length, Length);
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xE1;

    public static int Length => 5;

    /// <summary>
    /// Uses the header view without a sub-code, matching the constructor above.
    /// </summary>
    public C1HeaderRef Header => new(_data);

    public byte Result
    {
        // Without a sub-code byte the body starts one byte earlier than in the other structs, at
        // index 3.
        get => _data[3];
        set => _data[3] = value;
    }

    public byte Type
    {
        // Type sits at index 4, the last of the 5 bytes.
        get => _data[4];
        set => _data[4] = value;
    }

    public static implicit operator GuildRoleAssignResponseRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(GuildRoleAssignResponseRef packet) => packet._data;
}

/// <summary>
/// The account's password question, with a result.
/// C1 F1 03, 35 bytes.
/// </summary>
public readonly ref struct AccountPasswordQuestionRef
{
    private readonly Span<byte> _data;

    public AccountPasswordQuestionRef(Span<byte> data) : this(data, true) { }

    private AccountPasswordQuestionRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xF1;

    public static byte SubCode => 0x03;

    /// <summary>
    /// Four header bytes, one result byte and a 30-byte text field give 35.
    /// </summary>
    public static int Length => 35;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public byte Result
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public string? Question
    {
        // The question occupies the 30 bytes from index 5 to 34 and is decoded as UTF-8.
        get => _data.ExtractString(5, 30, Encoding.UTF8);
        // Writing goes into a 30-byte slice, so it cannot spill past index 34; a span shorter than
        // 35 throws when the slice is taken.
        set => _data.Slice(5, 30).WriteString(value, Encoding.UTF8);
    }

    public static implicit operator AccountPasswordQuestionRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(AccountPasswordQuestionRef packet) => packet._data;
}

/// <summary>
/// The result of answering the password question, with a text.
/// C1 F1 04, 35 bytes.
/// </summary>
public readonly ref struct AccountPasswordAnswerResultRef
{
    private readonly Span<byte> _data;

    public AccountPasswordAnswerResultRef(Span<byte> data) : this(data, true) { }

    private AccountPasswordAnswerResultRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xF1;

    public static byte SubCode => 0x04;

    /// <summary>
    /// Same 35-byte layout as the question packet: result at 4, text at 5 to 34.
    /// </summary>
    public static int Length => 35;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public byte Result
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public string? Text
    {
        // Reads the same 30-byte UTF-8 field at index 5 as the question packet.
        get => _data.ExtractString(5, 30, Encoding.UTF8);
        set => _data.Slice(5, 30).WriteString(value, Encoding.UTF8);
    }

    public static implicit operator AccountPasswordAnswerResultRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(AccountPasswordAnswerResultRef packet) => packet._data;
}

/// <summary>
/// The result of changing the account password.
/// C1 F1 05, 5 bytes.
/// </summary>
public readonly ref struct AccountPasswordChangeResultRef
{
    private readonly Span<byte> _data;

    public AccountPasswordChangeResultRef(Span<byte> data) : this(data, true) { }

    private AccountPasswordChangeResultRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xF1;

    public static byte SubCode => 0x05;

    /// <summary>
    /// Four header bytes plus one result byte give 5.
    /// </summary>
    public static int Length => 5;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public byte Result
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public static implicit operator AccountPasswordChangeResultRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(AccountPasswordChangeResultRef packet) => packet._data;
}

/// <summary>
/// Answers a channel request (<see cref="ClientToServer.GameServerChannelRequestRef"/>) with its value.
/// C1 F1 06, 6 bytes.
/// </summary>
public readonly ref struct GameServerChannelResultRef
{
    private readonly Span<byte> _data;

    public GameServerChannelResultRef(Span<byte> data) : this(data, true) { }

    private GameServerChannelResultRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xF1;

    public static byte SubCode => 0x06;

    public static int Length => 6;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public byte Result
    {
        // Result at index 4 is followed by the channel value at index 5.
        get => _data[4];
        set => _data[4] = value;
    }

    public byte Value
    {
        get => _data[5];
        set => _data[5] = value;
    }

    public static implicit operator GameServerChannelResultRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(GameServerChannelResultRef packet) => packet._data;
}

/// <summary>
/// The equipment appearance of a player: big-endian player id, then 18 appearance bytes.
/// C1 F3 13, 24 bytes.
/// </summary>
public readonly ref struct PlayerEquipmentRef
{
    private readonly Span<byte> _data;

    public PlayerEquipmentRef(Span<byte> data) : this(data, true) { }

    private PlayerEquipmentRef(Span<byte> data, bool initialize)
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

    public static byte Code => 0xF3;

    public static byte SubCode => 0x13;

    /// <summary>
    /// Four header bytes, a 2-byte player id and 18 appearance bytes give 24.
    /// </summary>
    public static int Length => 24;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public ushort PlayerId
    {
        // Unlike the other numbers in these packets this id is big-endian, e.g. 0x1234 is stored
        // as 12 34.
        get => BinaryPrimitives.ReadUInt16BigEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt16BigEndian(_data[4..], value);
    }

    /// <summary>
    /// Returns a view of bytes 6 to 23 rather than a copy, so writing into it edits the packet; a
    /// span shorter than 24 throws here.
    /// </summary>
    public Span<byte> Appearance => _data.Slice(6, 18);

    public static implicit operator PlayerEquipmentRef(Span<byte> packet) => new(packet, false);

    public static implicit operator Span<byte>(PlayerEquipmentRef packet) => packet._data;
}
