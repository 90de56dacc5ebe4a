/*
 * Sixteen-byte C3 request to start a duel with another player. It holds a 16-bit player id at
 * offsets 4 and 5 and a name filling the ten bytes from offset 6 to the end.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct DuelStartRequestRef
{
    private readonly Span<byte> _data;
    public DuelStartRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private DuelStartRequestRef(Span<byte> data, bool initialize)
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
    public static byte SubCode => 0x01;
    /// <summary>
    /// 0x10 = 4 header bytes + 2 id bytes + 10 name bytes.
    /// </summary>
    public static int Length => 0x10;

    public C3HeaderWithSubCodeRef Header => new(_data);
    /// <summary>
    /// Big-endian, so id 0x1234 is stored as 0x12 at offset 4 and 0x34 at offset 5.
    /// </summary>
    public ushort PlayerId { get => BinaryPrimitives.ReadUInt16BigEndian(_data[0x04..]); set => BinaryPrimitives.WriteUInt16BigEndian(_data[0x04..], value); }
    /// <summary>
    /// The setter writes into exactly the ten bytes of slice 0x06..0x10.
    /// </summary>
    public string PlayerName { get => _data.ExtractString(0x06, 10, Encoding.UTF8); set => _data[0x06..0x10].WriteString(value, Encoding.UTF8); }

    public static implicit operator DuelStartRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(DuelStartRequestRef packet)
        => packet._data;
}
