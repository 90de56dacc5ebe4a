using System.Buffers.Binary;
using System.IO.Pipelines;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to take an action on the marketplace. The current
/// state of the buying cart is not transmitted here - it lives server-side
/// in a short-lived browse token issued by the Request response.
/// <para />
/// RENVOLOR USES SUBCODE = 56 FOR THIS PACKET
/// <para />
/// Length: 0x3b
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorMarketCommand
{
    private readonly Memory<byte> _data;

    public RenvolorMarketCommand(Memory<byte> data) : this(data, true) { }

    private RenvolorMarketCommand(Memory<byte> data, bool initialize)
    {
        _data = data;

        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 56;
    /// <summary>
    /// Byte layout: 4 action, 5 slot, 6 currency, 7 to 10 price, 11 to 58 listing id; 11 + 48 = 59.
    /// </summary>
    public static int Length => 59;

    public C1HeaderWithSubCode Header => new(_data);

    public RenvolorMarketCommand.RenvolorMarketActionType Action
    {
        // The enum is nested in this struct, hence the qualified name; the byte is cast as is, so
        // unknown values survive a read.
        get => (RenvolorMarketCommand.RenvolorMarketActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    /// <summary>
    /// Slot index in the sender's inventory or bank, depending on the action.
    /// Ignored for Request and Buy.
    /// </summary>
    public byte Slot
    {
        // One byte, so only slots 0 to 255 can be addressed.
        get => _data.Span[5];
        set => _data.Span[5] = value;
    }

    /// <summary>
    /// MarketCurrency enum value. Ignored for Request and Buy.
    /// </summary>
    public byte Currency
    {
        // Kept as a raw byte rather than an enum, so callers cast to and from their own currency
        // type.
        get => _data.Span[6];
        set => _data.Span[6] = value;
    }

    /// <summary>
    /// Unit price. Sell uses this as the asking price; Buy uses it as the
    /// client's last-displayed price (server may refuse a stale value).
    /// </summary>
    public uint Price
    {
        // Little-endian over four bytes; as a uint the largest price is 4294967295.
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data.Span[7..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data.Span[7..], value);
    }

    /// <summary>
    /// Listing or cart id this action targets. Empty for Request and
    /// Buy/Claim/PayAccess, which operate on the whole browse state.
    /// </summary>
    public string ListingId
    {
        // The field holds at most 48 UTF-8 bytes; non-ASCII ids fit fewer characters.
        get => _data.Span.ExtractString(11, 48, Encoding.UTF8);
        set => _data.Slice(11, 48).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorMarketCommand(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorMarketCommand packet) => packet._data;

    /// <summary>
    /// Action types. Request opens the window and issues a fresh browse state;
    /// every other action requires a valid BrowseToken from the most recent
    /// Request response.
    /// </summary>
    public enum RenvolorMarketActionType
    {
        /// <summary>Open / refresh the market browse view.</summary>
        Request = 1,
        /// <summary>Move an item from the character to the market. Needs Slot + Currency + Price.</summary>
        List = 2,
        /// <summary>Buy selected items / packages / Secret Shop boxes by listing or cart id.</summary>
        Buy = 3,
        /// <summary>Pull an unsold item off the market back to the inventory.</summary>
        Cancel = 4,
        /// <summary>Drain seller-side Gulden/Coin badges from claimable listings.</summary>
        Claim = 5,
        /// <summary>Pay the flat Gulden market access fee for selling rights.</summary>
        PayAccess = 6,
        /// <summary>Pay the flat buyer market access fee for browsing/buying rights.</summary>
        PayBuyerAccess = 7,
    }
}
