/*
 * Maps an 11-byte client packet onto a caller-owned buffer: the four header bytes, then action,
 * slot and index bytes at offsets 4 to 6, and a four-byte value at offset 7. The public
 * constructor writes the header before fields are set; the implicit conversion from memory reads a
 * received buffer without touching it.
 */
using System.Buffers.Binary;
using System.IO.Pipelines;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to enchant an item with a Pentagram.
/// <para />
/// RENVOLOR USES SUBCODE = 91 FOR THIS PACKET
/// <para />
/// Length: 0x0B
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorPentagramCommand
{
    private readonly Memory<byte> _data;
    
    public RenvolorPentagramCommand(Memory<byte> data) : this(data, true) { }

    private RenvolorPentagramCommand(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 91;
    public static int Length => 11;

    public C1HeaderWithSubCode Header => new(_data);
    
    public byte Action { get => _data.Span[4]; set => _data.Span[4] = value; }

    public byte Slot { get => _data.Span[5]; set => _data.Span[5] = value; }

    public byte Index { get => _data.Span[6]; set => _data.Span[6] = value; }

    /// <summary>
    /// Stored little-endian in bytes 7 to 10, so the buffer must reach Length; 0x01020304 is
    /// written as 04 03 02 01.
    /// </summary>
    public uint Terms { get => BinaryPrimitives.ReadUInt32LittleEndian(_data.Span[7..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data.Span[7..], value);
    }

    public static implicit operator RenvolorPentagramCommand(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorPentagramCommand packet) => packet._data;
}
