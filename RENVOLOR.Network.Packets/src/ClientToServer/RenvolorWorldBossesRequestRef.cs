/*
 * Four-byte world bosses request with subcode 0x0B that carries only the header.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct RenvolorWorldBossesRequestRef
{
    private readonly Span<byte> _data;
    public RenvolorWorldBossesRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    /// <summary>
    /// Public construction passes initialize as true and writes type C1, code F5, the length and
    /// subcode 0x0B through the header view.
    /// </summary>
    private RenvolorWorldBossesRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // A 4-byte span gives 4, and longer spans are clamped to 4.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x0B;
    public static int Length => 0x04;

    public C1HeaderWithSubCodeRef Header => new(_data);

    /// <summary>
    /// Makes no check that the span holds this packet type.
    /// </summary>
    public static implicit operator RenvolorWorldBossesRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorWorldBossesRequestRef packet)
        => packet._data;
}
