/*
 * Gives in-place access to a fixed 13-byte C1 packet that carries a status byte, four
 * little-endian 16-bit counters and an item level. The public constructor writes the header, while
 * the implicit conversion from a span only wraps the existing bytes.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct BloodCastleStateRef
{
    private readonly Span<byte> _data;

    public BloodCastleStateRef(Span<byte> data) : this(data, true) { }

    private BloodCastleStateRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The length byte is capped at 13: a larger buffer still reports 13, and a 10-byte
            // buffer reports 10.
            header.Length = (byte)Math.Min(data.Length, Length);
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0x9B;

    public static int Length => 13;

    public C1HeaderRef Header => new C1HeaderRef(_data);

    public BloodCastleState.Status State
    {
        get => (BloodCastleState.Status)_data[3];
        set => _data[3] = (byte)value;
    }

    /// <summary>
    /// The 16-bit fields sit at offsets 4, 6, 8 and 10, after the three header bytes, and each is
    /// stored low byte first.
    /// </summary>
    public ushort RemainSecond
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[4..], value);
    }

    public ushort MaxMonster
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[6..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[6..], value);
    }

    public ushort CurMonster
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[8..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[8..], value);
    }

    public ushort ItemOwnerId
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[10..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[10..], value);
    }

    public byte ItemLevel
    {
        // This is the last byte of the packet, since offset 12 equals Length minus one.
        get => _data[12];
        set => _data[12] = value;
    }

    public static implicit operator BloodCastleStateRef(Span<byte> packet) => new BloodCastleStateRef(packet, false);
    public static implicit operator Span<byte>(BloodCastleStateRef packet) => packet._data;
}
