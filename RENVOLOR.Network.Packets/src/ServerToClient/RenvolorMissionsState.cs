/*
 * Builds or reads the player's missions packet over a caller-owned buffer. A C2 header with
 * subcode is followed, from offset 5 to the buffer end, by a UTF-8 JSON array. Size it with
 * GetRequiredSize, construct to write the header, then set Json.
 */
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Missions progress of the player, sent as a JSON array.
/// </summary>
public readonly struct RenvolorMissionsState
{
    private readonly Memory<byte> _data;

    public RenvolorMissionsState(Memory<byte> data) : this(data, true) {}
    private RenvolorMissionsState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The length is the buffer's full size, so extra buffer bytes beyond the text are sent
            // as well.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x09;

    public C2HeaderWithSubCode Header => new (_data);

    /// <summary>
    /// JSON array of mission summaries. Stored as a NUL-terminated string in the packet body.
    /// </summary>
    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorMissionsState(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(RenvolorMissionsState packet) => packet._data;

    /// <summary>
    /// For [1,2,3] this gives 7 bytes of text, plus 1 for the terminator and 5 for the body offset,
    /// so 13.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;

    /// <summary>
    /// This overload trusts the caller's count as UTF-8 bytes and adds the same 6 bytes.
    /// </summary>
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
