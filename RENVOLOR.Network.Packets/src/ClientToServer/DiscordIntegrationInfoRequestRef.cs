/*
 * Header-only request view over a span, shaped like the other four-byte F5 requests and told apart
 * from them by subcode 0x02.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Client-to-server request for DiscordIntegrationInfo.
/// 4 bytes: C1 F5 02.
/// </summary>
public readonly ref struct DiscordIntegrationInfoRequestRef
{
    private readonly Span<byte> _data;
    public DiscordIntegrationInfoRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    /// <summary>
    /// The flag separates building (true, header written) from viewing received bytes (false,
    /// header left intact); only the span conversion passes false.
    /// </summary>
    private DiscordIntegrationInfoRequestRef(Span<byte> data, bool initialize)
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
    public static byte SubCode => 0x02;
    public static int Length => 0x04;

    /// <summary>
    /// Each access builds a fresh header view over the same span, so writes through it land in the
    /// packet buffer.
    /// </summary>
    public C1HeaderWithSubCodeRef Header => new(_data);

    public static implicit operator DiscordIntegrationInfoRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(DiscordIntegrationInfoRequestRef packet)
        => packet._data;
}
