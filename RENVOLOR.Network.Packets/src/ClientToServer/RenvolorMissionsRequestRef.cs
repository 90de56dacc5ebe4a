/*
 * Header-only missions request with subcode 0x08 and no body; the public constructor writes the
 * header in place.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct RenvolorMissionsRequestRef
{
    private readonly Span<byte> _data;
    public RenvolorMissionsRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private RenvolorMissionsRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // The length is the smaller of the span length and 4, so 6 bytes yield 4.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x08;
    public static int Length => 0x04;

    public C1HeaderWithSubCodeRef Header => new(_data);

    /// <summary>
    /// Lets received bytes be read as this packet without rewriting any of them.
    /// </summary>
    public static implicit operator RenvolorMissionsRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorMissionsRequestRef packet)
        => packet._data;
}
