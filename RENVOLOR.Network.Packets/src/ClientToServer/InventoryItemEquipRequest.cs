using System.Buffers.Binary;
using System.IO.Pipelines;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to request an item be equipped.
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct InventoryItemEquipRequest
{
    private readonly Memory<byte> _data;
    /// <summary>
    /// Code 191 with subcode 32. Received packets should be wrapped through the implicit conversion
    /// so the header read from the wire is kept.
    /// </summary>
    public InventoryItemEquipRequest(Memory<byte> data) : this(data, true) { }
    private InventoryItemEquipRequest(Memory<byte> data, bool initialize)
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
    public static byte Code => 191;
    public static byte SubCode => 32;
    /// <summary>
    /// Header plus two single-byte fields: slot at byte 4 and value at byte 5.
    /// </summary>
    public static int Length => 6;
    
    public C1HeaderWithSubCode Header => new(_data);
    
    /// <summary>
    /// The index in the character's inventory of the item being equipped.
    /// </summary>
    public byte InventorySlot
    {
        // One byte, so only slots 0 to 255 can be addressed.
        get => _data.Span[4];
        set => _data.Span[4] = value;
    }
    
    /// <summary>
    /// The value which indicates how the client requests to equip the item to the character.
    /// </summary>
    public byte Value
    {
        get => _data.Span[5];
        set => _data.Span[5] = value;
    }

    public static implicit operator InventoryItemEquipRequest(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(InventoryItemEquipRequest packet) => packet._data;
}
