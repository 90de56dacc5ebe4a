/*
 * Sends UTF-8 JSON text from byte 5 onward, behind a C2 header with type 194, code 245 and
 * sub-code 89. Because the header length comes from data.Length at construction, the buffer has to
 * be its final size first. Json is set afterwards, and setting it does not adjust the header.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorSeasonNineClientState
{
    private readonly Memory<byte> _data;

    public RenvolorSeasonNineClientState(Memory<byte> data) : this(data, true) { }

    private RenvolorSeasonNineClientState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var headerData = Header;
            headerData.Type = HeaderType;
            headerData.Code = Code;
            // A buffer sized with GetRequiredSize("{}") is 8 bytes long, so 8 is written here.
            headerData.Length = (ushort)data.Length;
            headerData.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 194;
    public static byte Code => 245;
    public static byte SubCode => 89;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorSeasonNineClientState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorSeasonNineClientState packet) => packet._data;
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
