/*
 * Describes an eleven-byte message with a target id at bytes 4–5, an amount at bytes 6–9 and a
 * single byte at 10, behind a C1 header with type 193, code 245 and sub-code 93. The public
 * constructor writes that header for outgoing use. The cast from Memory<byte> leaves a received
 * buffer as it is.
 */
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorElementalHit
{
    private readonly Memory<byte> _data;

    public RenvolorElementalHit(Memory<byte> data) : this(data, true) { }

    private RenvolorElementalHit(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var headerData = Header;
            headerData.Type = HeaderType;
            headerData.Code = Code;
            // The length is clamped to the buffer, so a full 11-byte buffer records 11.
            headerData.Length = (byte)Math.Min(data.Length, Length);
            headerData.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 93;
    public static int Length => 11;

    public C1HeaderWithSubCode Header => new(_data);

    /// <summary>TargetId (big-endian)</summary>
    public ushort TargetId
    {
        get => BinaryPrimitives.ReadUInt16BigEndian(_data.Span[4..]);
        set => BinaryPrimitives.WriteUInt16BigEndian(_data.Span[4..], value);
    }

    public uint Damage
    {
        // Damage is little-endian even though TargetId just before it is big-endian, so swapping
        // the byte-order calls would scramble both values.
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data.Span[6..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data.Span[6..], value);
    }

    /// <summary>
    /// Byte 10 is the last byte of the 11-byte layout.
    /// </summary>
    public byte Element { get => _data.Span[10]; set => _data.Span[10] = value; }


    public static implicit operator RenvolorElementalHit(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorElementalHit packet) => packet._data;
}
