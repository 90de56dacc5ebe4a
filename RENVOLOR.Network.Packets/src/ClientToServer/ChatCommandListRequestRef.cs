/*
 * Wraps a header-only request in a caller's span. Constructing it writes the four header bytes,
 * converting a span to it leaves the existing bytes as they are, and converting back yields the
 * same memory.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Client-to-server request for the available chat commands.
/// 4 bytes: C1 F5 00.
/// </summary>
public readonly ref struct ChatCommandListRequestRef
{
    private readonly Span<byte> _data;
    public ChatCommandListRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private ChatCommandListRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // A longer buffer, say 8 bytes, still gets length 4.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x00;
    public static int Length => 0x04;

    public C1HeaderWithSubCodeRef Header => new(_data);

    /// <summary>
    /// Used for parsing, so no header field is overwritten.
    /// </summary>
    public static implicit operator ChatCommandListRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(ChatCommandListRequestRef packet)
        => packet._data;
}
