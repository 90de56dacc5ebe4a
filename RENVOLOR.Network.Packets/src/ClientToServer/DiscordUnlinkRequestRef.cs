/*
 * Discord unlink request with subcode 0x06, a fixed four-byte packet that is only a header,
 * written by the public constructor into the given span.
 */
using System;
using System.Buffers.Binary;
namespace RENVOLOR.Network.Packets.ClientToServer;
/// <summary>
/// Client-to-server request for DiscordUnlink.
/// 4 bytes: C1 F5 06.
/// </summary>
public readonly ref struct DiscordUnlinkRequestRef
{
    private readonly Span<byte> _data;
    public DiscordUnlinkRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    /// <summary>
    /// Header fields are written in the order type, code, length, subcode, and all four values come
    /// from the static properties below.
    /// </summary>
    private DiscordUnlinkRequestRef(Span<byte> data, bool initialize)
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
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x06;
    public static int Length => 0x04;
    public C1HeaderWithSubCodeRef Header => new(_data);
    public static implicit operator DiscordUnlinkRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    /// <summary>
    /// Returns the wrapped span itself, so the caller gets exactly the bytes it passed in,
    /// including any length beyond 4.
    /// </summary>
    public static implicit operator Span<byte>(DiscordUnlinkRequestRef packet)
        => packet._data;
}
