using System.Buffers.Binary;
using System.IO.Pipelines;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to interact with the Jewel Bank.
/// <para />
/// RENVOLOR USES SUBCODE = 58 FOR THIS PACKET
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorJewelBankCommand
{
    private readonly Memory<byte> _data;
    
    public RenvolorJewelBankCommand(Memory<byte> data) : this(data, true) { }

    private RenvolorJewelBankCommand(Memory<byte> data, bool initialize)
    {
        _data = data;

        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Length is the whole buffer, which must stay within 255 bytes for the one-byte C1
            // length.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 58;

    public C1HeaderWithSubCode Header => new(_data);

    /// <summary>
    /// Action is a raw byte with no enum; any value is written as given.
    /// </summary>
    public byte Action { get => _data.Span[4]; set => _data.Span[4] = value; }
    
    /// <summary>
    /// For claim, this is the slot they are claiming.
    /// <para />
    /// For the upgrade action that specifies where to jewel to be taken from.
    /// </summary>
    public byte Slot { get => _data.Span[5]; set => _data.Span[5] = value; }
    
    /// <summary>
    /// This is used for the upgrade action.
    /// </summary>
    public uint Amount { get => BinaryPrimitives.ReadUInt32LittleEndian(_data.Span[6..]);
        // Amount sits little-endian at bytes 6 to 9, just before the key.
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data.Span[6..], value);
    }
    
    /// <summary>
    /// The key which the user has provided.
    /// <para />
    /// For deposit, this is the new key. For claim, this is the current key / password, used to validate usage. For upgrade, this is the entire new layout.
    /// </summary>
    public string Key { get => _data.Span.ExtractString(10, _data.Length - 10, Encoding.UTF8);
        // Key runs from byte 10 to the end of the buffer, so its room is fixed by how the buffer
        // was sized.
        set => _data.Slice(10).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorJewelBankCommand(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorJewelBankCommand packet) => packet._data;

    /// <summary>
    /// Ten bytes of header, action, slot and amount, then the key, then one extra byte: a 6-byte
    /// key needs 6 + 1 + 10 = 17.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 10;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 10;
}
