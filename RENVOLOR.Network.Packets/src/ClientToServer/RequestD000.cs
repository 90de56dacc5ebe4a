/*
 * Describes a four-byte client packet with no payload fields, so building one amounts to stamping
 * the header.
 */
using System.Buffers.Binary;
using System.IO.Pipelines;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RequestD000
{
    private readonly Memory<byte> _data;
    public RequestD000(Memory<byte> data) : this(data, true) { }
    private RequestD000(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // For a buffer longer than four bytes the recorded length is still 4, and the extra
            // bytes are not counted.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }
    
    public static byte HeaderType => 193;
    public static byte Code => 208;
    public static byte SubCode => 0;
    public static int Length => 4;
    
    public C1HeaderWithSubCode Header => new(_data);

    public static implicit operator RequestD000(Memory<byte> packet) => new(packet, false);
    /// <summary>
    /// Hands back the same memory, so the stamped packet can be sent without copying.
    /// </summary>
    public static implicit operator Memory<byte>(RequestD000 packet) => packet._data;
}
