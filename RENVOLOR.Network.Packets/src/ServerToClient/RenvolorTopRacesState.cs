/*
 * Builds or reads the race-class standings packet in a caller-owned buffer. After a C2 header with
 * subcode, a UTF-8 JSON text occupies offset 5 to the end. GetRequiredSize sizes the buffer, the
 * public constructor stamps the header, and Json fills the body.
 */
using System.Buffers;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Top race-class standings, sent as a JSON string.
/// </summary>
public readonly struct RenvolorTopRacesState
{
    private readonly Memory<byte> _data;

    public RenvolorTopRacesState(Memory<byte> data) : this(data, true) {}
    private RenvolorTopRacesState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The full buffer length goes into the 16-bit header field, so a buffer larger than
            // the text sends trailing bytes too.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x18;

    public C2HeaderWithSubCode Header => new (_data);

    /// <summary>
    /// JSON body. Stored as a NUL-terminated string in the packet body.
    /// </summary>
    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorTopRacesState(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(RenvolorTopRacesState packet) => packet._data;

    /// <summary>
    /// Counts encoded bytes: ü takes 2 bytes in UTF-8, so a text of only ü needs 2 + 1 + 5 = 8.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;

    /// <summary>
    /// The caller must pass bytes, not characters; 1 is added for the terminator and 5 for the body
    /// offset.
    /// </summary>
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
