/*
 * Four-byte guild request with subcode 0x11 and no payload; building it writes only the header
 * into the given span.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;
public readonly ref struct RenvolorGuildsRequestRef
{
    private readonly Span<byte> _data;
    public RenvolorGuildsRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private RenvolorGuildsRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // A 4-byte span yields 4, and longer spans are clamped to 4.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x11;
    public static int Length => 0x04;

    public C1HeaderWithSubCodeRef Header => new(_data);

    /// <summary>
    /// Does not check that the span is at least 4 bytes long or carries subcode 0x11.
    /// </summary>
    public static implicit operator RenvolorGuildsRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    /// <summary>
    /// Hands back the wrapped span, not a copy.
    /// </summary>
    public static implicit operator Span<byte>(RenvolorGuildsRequestRef packet)
        => packet._data;
}
