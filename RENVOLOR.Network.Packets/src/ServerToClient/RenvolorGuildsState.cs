/*
 * Builds or reads the guild ladder packet in a caller-owned buffer. The C2 header with subcode
 * comes first, and a UTF-8 JSON text fills everything from offset 5 onward. Callers size the
 * buffer with GetRequiredSize, construct it, then set Json.
 */
using System.Buffers;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Guild ladder, sent as a JSON string.
/// </summary>
public readonly struct RenvolorGuildsState
{
    private readonly Memory<byte> _data;

    public RenvolorGuildsState(Memory<byte> data) : this(data, true) {}
    private RenvolorGuildsState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The length comes from the whole buffer, and the ushort cast limits it to 65535.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x12;

    public C2HeaderWithSubCode Header => new (_data);

    /// <summary>
    /// JSON body. NUL-terminated UTF-8 string in the packet body.
    /// </summary>
    public string Json
    {
        // Reading scans from offset 5 across the remaining buffer length, not a stored text
        // length.
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorGuildsState(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(RenvolorGuildsState packet) => packet._data;

    /// <summary>
    /// Characters are counted by their UTF-8 size, so é adds 2 bytes before the 1 + 5 is added.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;

    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
