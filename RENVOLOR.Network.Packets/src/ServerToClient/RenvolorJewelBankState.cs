/*
 * Wraps a buffer whose bytes from offset 5 hold UTF-8 JSON, behind a C2 header with type 194, code
 * 245 and sub-code 59. The public constructor stamps the header with the current buffer length.
 * The cast from Memory<byte> leaves an incoming packet's header untouched.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorJewelBankState
{
    private readonly Memory<byte> _data;

    public RenvolorJewelBankState(Memory<byte> data) : this(data, true) { }

    private RenvolorJewelBankState(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 59;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        // Passes everything from byte 5 to the end of the buffer to ExtractString, including the
        // extra byte that GetRequiredSize reserves.
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorJewelBankState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorJewelBankState packet) => packet._data;
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
