/*
 * Four-byte C3 duel stop request that carries nothing beyond its header, with subcode 0x03 under
 * code 0xAA.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct DuelStopRequestRef
{
    private readonly Span<byte> _data;
    public DuelStopRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private DuelStopRequestRef(Span<byte> data, bool initialize)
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

    /// <summary>
    /// The duel packets share code 0xAA and are told apart by subcodes 0x01, 0x02, 0x03, 0x07 and
    /// 0x09.
    /// </summary>
    public static byte HeaderType => 0xC3;
    public static byte Code => 0xAA;
    public static byte SubCode => 0x03;
    public static int Length => 0x04;

    public C3HeaderWithSubCodeRef Header => new(_data);

    /// <summary>
    /// Views received bytes without rewriting the header, so a span of any size keeps its own
    /// length byte.
    /// </summary>
    public static implicit operator DuelStopRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(DuelStopRequestRef packet)
        => packet._data;
}
