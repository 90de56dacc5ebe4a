/*
 * Frames UTF-8 JSON text behind a C2 header with sub-code (type 194, code 245, sub-code 61), with
 * the text starting at byte 5. The constructor takes the header length from the buffer size. Size
 * the buffer with GetRequiredSize first, construct, and only then set Json.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorCatchupCapState
{
    private readonly Memory<byte> _data;

    public RenvolorCatchupCapState(Memory<byte> data) : this(data, true) { }

    private RenvolorCatchupCapState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var headerData = Header;
            headerData.Type = HeaderType;
            headerData.Code = Code;
            headerData.Length = (ushort)data.Length;
            headerData.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 194;
    public static byte Code => 245;
    public static byte SubCode => 61;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorCatchupCapState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorCatchupCapState packet) => packet._data;
    /// <summary>
    /// Reserves 5 bytes before the text and one byte after it. For "{}" that is 2 + 1 + 5 = 8.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
