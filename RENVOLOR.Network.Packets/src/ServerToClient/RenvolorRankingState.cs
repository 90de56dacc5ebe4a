/*
 * Wraps UTF-8 JSON text placed at byte 5, behind a C2 header with type 194, code 245 and sub-code
 * 71. The public constructor writes that header with the whole buffer length. The implicit cast
 * from Memory<byte> leaves existing bytes alone, so received packets can be read as they are.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorRankingState
{
    private readonly Memory<byte> _data;

    public RenvolorRankingState(Memory<byte> data) : this(data, true) { }

    private RenvolorRankingState(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 71;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorRankingState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorRankingState packet) => packet._data;
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    /// <summary>
    /// Expects a byte count already measured in UTF-8. For 10 encoded bytes it returns 10 + 1 + 5 =
    /// 16.
    /// </summary>
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
