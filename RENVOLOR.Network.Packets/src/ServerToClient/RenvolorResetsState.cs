/*
 * Builds or reads the reset-history packet over a caller-owned buffer. A C2 header with subcode
 * comes first, followed by UTF-8 JSON from offset 5 through the last byte. Size it with
 * GetRequiredSize, construct it, then write Json.
 */
using System.Buffers;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Reset-history feed, sent as a JSON string.
/// </summary>
public readonly struct RenvolorResetsState
{
    private readonly Memory<byte> _data;

    public RenvolorResetsState(Memory<byte> data) : this(data, true) {}
    private RenvolorResetsState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The announced length equals the buffer size, so the buffer, rather than the JSON
            // text, decides what is sent.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x1E;

    public C2HeaderWithSubCode Header => new (_data);

    /// <summary>
    /// JSON body. NUL-terminated UTF-8 string in the packet body.
    /// </summary>
    public string Json
    {
        // The getter reads offset 5 through the end of the buffer; the setter slices the same
        // range.
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorResetsState(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(RenvolorResetsState packet) => packet._data;

    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;

    /// <summary>
    /// A contentLength of 500 bytes needs 500 + 1 + 5 = 506 bytes.
    /// </summary>
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
