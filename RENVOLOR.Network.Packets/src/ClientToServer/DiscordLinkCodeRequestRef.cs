/*
 * Four-byte request with subcode 0x04, built in place over a caller's span and convertible to and
 * from Span without copying the bytes.
 */
using System;
using System.Buffers.Binary;
namespace RENVOLOR.Network.Packets.ClientToServer;
/// <summary>
/// Client-to-server request for DiscordLinkCode.
/// 4 bytes: C1 F5 04.
/// </summary>
public readonly ref struct DiscordLinkCodeRequestRef
{
    private readonly Span<byte> _data;
    public DiscordLinkCodeRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private DiscordLinkCodeRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // Clamps the length byte to 4 even when the span is longer, so an oversized buffer
            // still declares 4 bytes.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x04;
    public static int Length => 0x04;
    public C1HeaderWithSubCodeRef Header => new(_data);
    /// <summary>
    /// Wraps the received bytes as they are; the header is not checked against type C1, code F5 or
    /// subcode 0x04.
    /// </summary>
    public static implicit operator DiscordLinkCodeRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(DiscordLinkCodeRequestRef packet)
        => packet._data;
}
