/*
 * Stores UTF-8 JSON text from byte 5 to the end of the buffer, behind a C2 header with type 194,
 * code 245 and sub-code 87. The constructor stamps the header length from the buffer, so the
 * buffer must already be sized with GetRequiredSize when Json is assigned.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorUltimateAutoPlayPolicy
{
    private readonly Memory<byte> _data;

    public RenvolorUltimateAutoPlayPolicy(Memory<byte> data) : this(data, true) { }

    private RenvolorUltimateAutoPlayPolicy(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 87;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        // Writes into the slice from byte 5 onward. The header length stays at the value the
        // constructor set, whatever length the text has.
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorUltimateAutoPlayPolicy(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorUltimateAutoPlayPolicy packet) => packet._data;
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
