/*
 * Packs UTF-8 JSON text after a C2 header with type 194, code 245 and sub-code 65, with the text
 * at byte 5. For an outgoing packet: get the size from GetRequiredSize, allocate, construct, then
 * assign Json. An incoming buffer is wrapped through the implicit cast instead.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorLeftoversState
{
    private readonly Memory<byte> _data;

    public RenvolorLeftoversState(Memory<byte> data) : this(data, true) { }

    private RenvolorLeftoversState(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 65;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        // Writes into the slice that starts at byte 5 and never touches the header length, which
        // the constructor set from the buffer size.
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorLeftoversState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorLeftoversState packet) => packet._data;
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
