/*
 * Builds or reads the community-hub packet: a variable-length C2 header with subcode, then one
 * UTF-8 JSON text running from offset 5 to the end of a caller-owned buffer. Size the buffer with
 * GetRequiredSize, construct it to stamp the header, then assign Json.
 */
using System.Buffers;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Community-hub data, sent as a JSON string.
/// </summary>
public readonly struct RenvolorCommunityState
{
    private readonly Memory<byte> _data;

    public RenvolorCommunityState(Memory<byte> data) : this(data, true) {}
    private RenvolorCommunityState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The header announces the full buffer size, so an oversized buffer sends its spare
            // bytes too.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x15;

    public C2HeaderWithSubCode Header => new (_data);

    /// <summary>
    /// JSON body. Stored as a NUL-terminated string in the packet body.
    /// </summary>
    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorCommunityState(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(RenvolorCommunityState packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes, then adds 1 for the terminator and 5 for the body offset; {"a":1} is 7
    /// bytes, giving 13.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;

    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
