/*
 * Five-byte C3 duel request naming one channel, with the header in the first four bytes and the
 * channel id at offset 4. It shares code 0xAA with the other duel packets and uses subcode 0x07.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct DuelChannelJoinRequestRef
{
    private readonly Span<byte> _data;
    public DuelChannelJoinRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private DuelChannelJoinRequestRef(Span<byte> data, bool initialize)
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
    public static byte SubCode => 0x07;
    public static int Length => 0x05;

    public C3HeaderWithSubCodeRef Header => new(_data);
    /// <summary>
    /// Span indexing throws IndexOutOfRangeException if the buffer is shorter than 5 bytes.
    /// </summary>
    public byte ChannelId { get => _data[0x04]; set => _data[0x04] = value; }

    public static implicit operator DuelChannelJoinRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(DuelChannelJoinRequestRef packet)
        => packet._data;
}
