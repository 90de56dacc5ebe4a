/*
 * Frames UTF-8 JSON text beginning at byte 5, behind a C2 header with type 194, code 245 and
 * sub-code 79. Constructing writes that header with the buffer's length. The implicit cast from
 * Memory<byte> instead wraps bytes that were received, without any writes.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorVaultPageState
{
    private readonly Memory<byte> _data;

    public RenvolorVaultPageState(Memory<byte> data) : this(data, true) { }

    private RenvolorVaultPageState(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 79;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorVaultPageState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorVaultPageState packet) => packet._data;
    /// <summary>
    /// The encoded text plus 5 leading bytes plus 1 trailing byte. For "{\"a\":1}" that is 7 + 1 +
    /// 5 = 13.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
