/*
 * Five-byte C3 request to leave a duel channel, laid out like the join request but with subcode
 * 0x09. Its fields are read and written directly in the caller's span.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct DuelChannelQuitRequestRef
{
    private readonly Span<byte> _data;
    public DuelChannelQuitRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private DuelChannelQuitRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // With a 5-byte span the length byte is 5, and a longer span is still reported as 5.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC3;
    public static byte Code => 0xAA;
    public static byte SubCode => 0x09;
    public static int Length => 0x05;

    public C3HeaderWithSubCodeRef Header => new(_data);
    /// <summary>
    /// A single byte, so channel ids range from 0 to 255.
    /// </summary>
    public byte ChannelId { get => _data[0x04]; set => _data[0x04] = value; }

    public static implicit operator DuelChannelQuitRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(DuelChannelQuitRequestRef packet)
        => packet._data;
}
