/*
 * Header-only community request with subcode 0x14. It shares code F5 with the community action
 * packet, which uses subcode 0x16.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct RenvolorCommunityRequestRef
{
    private readonly Span<byte> _data;
    public RenvolorCommunityRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private RenvolorCommunityRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // At most 4, so an 8-byte buffer still reports 4.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x14;
    public static int Length => 0x04;

    public C1HeaderWithSubCodeRef Header => new(_data);

    /// <summary>
    /// Reads an existing packet without comparing the subcode with 0x14.
    /// </summary>
    public static implicit operator RenvolorCommunityRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorCommunityRequestRef packet)
        => packet._data;
}
