/*
 * Seventeen-byte C3 duel start response under code 0xAA, subcode 0x02. It holds a boolean flag at
 * offset 4, a 16-bit player id at offsets 5 and 6, and a ten-byte UTF-8 name from offset 7.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct DuelStartResponseRef
{
    private readonly Span<byte> _data;
    public DuelStartResponseRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private DuelStartResponseRef(Span<byte> data, bool initialize)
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

    public static byte HeaderType => 0xC3;
    public static byte Code => 0xAA;
    public static byte SubCode => 0x02;
    /// <summary>
    /// 0x11 = 4 header bytes + 1 flag byte + 2 id bytes + 10 name bytes.
    /// </summary>
    public static int Length => 0x11;

    public C3HeaderWithSubCodeRef Header => new(_data);
    public bool Response { get => _data[0x04..].GetBoolean(); set => _data[0x04..].SetBoolean(value); }
    /// <summary>
    /// Big-endian and one byte later than in the request layout because of the flag, so id 0x1234
    /// is stored as 0x12 at offset 5 and 0x34 at offset 6.
    /// </summary>
    public ushort PlayerId { get => BinaryPrimitives.ReadUInt16BigEndian(_data[0x05..]); set => BinaryPrimitives.WriteUInt16BigEndian(_data[0x05..], value); }
    /// <summary>
    /// The name occupies slice 0x07..0x11, ten bytes ending exactly at Length.
    /// </summary>
    public string PlayerName { get => _data.ExtractString(0x07, 10, Encoding.UTF8); set => _data[0x07..0x11].WriteString(value, Encoding.UTF8); }

    public static implicit operator DuelStartResponseRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(DuelStartResponseRef packet)
        => packet._data;
}
