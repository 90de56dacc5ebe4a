/*
 * Sends JSON text as UTF-8 from byte 5 onward, after a C2 header with type 194, code 245 and
 * sub-code 73. Constructing writes that header. The implicit cast from Memory<byte> wraps received
 * bytes without writing anything, so parsing a packet never changes it.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorCustomRanksState
{
    private readonly Memory<byte> _data;

    public RenvolorCustomRanksState(Memory<byte> data) : this(data, true) { }

    private RenvolorCustomRanksState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var headerData = Header;
            headerData.Type = HeaderType;
            headerData.Code = Code;
            // The full buffer length goes into a 16-bit field with no clamp, unlike the C1
            // packets. Lengths above 65535 wrap, so a 65,536-byte buffer would record 0.
            headerData.Length = (ushort)data.Length;
            headerData.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 194;
    public static byte Code => 245;
    public static byte SubCode => 73;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorCustomRanksState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorCustomRanksState packet) => packet._data;
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
