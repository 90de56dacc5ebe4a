/*
 * Puts UTF-8 JSON text at byte 5, after a C2 header with type 194, code 245 and sub-code 44. The
 * header length is copied from the buffer length when the public constructor runs, so size the
 * buffer before building it. Received data is wrapped through the implicit cast without rewriting.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorMuunState
{
    private readonly Memory<byte> _data;

    public RenvolorMuunState(Memory<byte> data) : this(data, true) { }

    private RenvolorMuunState(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 44;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorMuunState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorMuunState packet) => packet._data;
    /// <summary>
    /// Counts UTF-8 bytes, adds the 5 leading bytes and one trailing byte. For "[1,2]" this gives 5
    /// + 1 + 5 = 11.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
