/*
 * Overlays a six-byte client packet carrying an X and Y position on a caller's buffer. The public
 * constructor stamps the header for sending, while the implicit conversion from a span reads an
 * already received packet without touching it.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct ChaosCastlePositionSetRef
{
    private readonly Span<byte> _data;
    public ChaosCastlePositionSetRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private ChaosCastlePositionSetRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // Records the smaller of the buffer size and 6, so a 10-byte buffer still reports 6.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xAF;
    public static byte SubCode => 0x02;
    public static int Length => 0x06;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte PositionX { get => _data[0x04]; set => _data[0x04] = value; }
    /// <summary>
    /// Span indexing throws IndexOutOfRangeException if the buffer is shorter than 6 bytes.
    /// </summary>
    public byte PositionY { get => _data[0x05]; set => _data[0x05] = value; }

    public static implicit operator ChaosCastlePositionSetRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(ChaosCastlePositionSetRef packet)
        => packet._data;
}
