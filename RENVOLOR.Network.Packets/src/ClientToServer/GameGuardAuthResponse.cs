/*
 * Wraps a caller-owned buffer as a fixed 20-byte client packet: four header bytes followed by a
 * 16-byte authentication block exposed as a span. The public constructor stamps the header, while
 * the implicit conversion from memory only reinterprets an existing buffer.
 */
using System.Buffers.Binary;
using System.IO.Pipelines;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client with its GameGuard authentication data.
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct GameGuardAuthResponse
{
    private readonly Memory<byte> _data;
    public GameGuardAuthResponse(Memory<byte> data) : this(data, true) { }
    private GameGuardAuthResponse(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }
    
    public static byte HeaderType => 195;
    public static byte Code => 115;
    public static byte SubCode => 0;
    public static int Length => 20;
    
    public C3HeaderWithSubCode Header => new(_data);
    
    /// <summary>
    /// The returned span aliases bytes 4 through 19 of the buffer, so writes land directly in the
    /// packet.
    /// </summary>
    public Span<byte> Data => _data.Slice(4, 16).Span;

    public static implicit operator GameGuardAuthResponse(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(GameGuardAuthResponse packet) => packet._data;
}
