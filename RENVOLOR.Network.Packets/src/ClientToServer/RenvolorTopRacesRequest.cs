/*
 * Header-only request of four bytes. Constructing it writes the header type, code, length and
 * subcode into the supplied buffer, while converting a Memory<byte> to this type only wraps it.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: request Top 10 Race state (subcode 23).
public readonly struct RenvolorTopRacesRequest
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 23;
    public static int Length => 4;
    private readonly Memory<byte> _data;

    public RenvolorTopRacesRequest(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorTopRacesRequest(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // With a larger buffer the recorded length stays 4, so a 32-byte buffer yields 4.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    /// <summary>
    /// No header writes happen here, so incoming packets keep their own bytes.
    /// </summary>
    public static implicit operator RenvolorTopRacesRequest(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorTopRacesRequest packet) =>
        packet._data;
}
