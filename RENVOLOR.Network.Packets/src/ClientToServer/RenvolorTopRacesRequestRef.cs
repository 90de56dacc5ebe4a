/*
 * Four-byte top races request at subcode 0x17 with no payload beyond the header.
 */
using System;
using System.Buffers.Binary;
namespace RENVOLOR.Network.Packets.ClientToServer;
public readonly ref struct RenvolorTopRacesRequestRef
{
    private readonly Span<byte> _data;
    public RenvolorTopRacesRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    /// <summary>
    /// When initialize is true the header is overwritten in full; when it is false, as with the
    /// span conversion, the bytes stay as received.
    /// </summary>
    private RenvolorTopRacesRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // An oversized span still reports 4.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x17;
    public static int Length => 0x04;
    public C1HeaderWithSubCodeRef Header => new(_data);
    public static implicit operator RenvolorTopRacesRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorTopRacesRequestRef packet)
        => packet._data;
}
