/*
 * Builds or reads the world boss packet over a caller-owned buffer. A C2 header with subcode is
 * followed from offset 5 by a UTF-8 JSON array that runs to the buffer end. Size it with
 * GetRequiredSize, construct it to stamp the header, then set Json.
 */
using System.Buffers;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// World boss catalog and spawn windows, sent as JSON.
/// </summary>
public readonly struct RenvolorWorldBossesState
{
    private readonly Memory<byte> _data;

    public RenvolorWorldBossesState(Memory<byte> data) : this(data, true) {}
    private RenvolorWorldBossesState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The header length is the buffer size cast to ushort, not the length of the JSON
            // text.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x0C;

    public C2HeaderWithSubCode Header => new (_data);

    /// <summary>
    /// JSON array of world bosses. Stored as a NUL-terminated string in the packet body.
    /// </summary>
    public string Json
    {
        // Reading covers everything from offset 5 to the buffer end, and writing slices the same
        // range.
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorWorldBossesState(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(RenvolorWorldBossesState packet) => packet._data;

    /// <summary>
    /// For [{}] this gives 4 bytes of text + 1 + 5 = 10.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;

    /// <summary>
    /// The count must be UTF-8 bytes, since multi-byte characters take more than one byte each.
    /// </summary>
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
