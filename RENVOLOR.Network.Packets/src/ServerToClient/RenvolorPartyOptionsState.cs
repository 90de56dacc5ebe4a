/*
 * Lays UTF-8 JSON text from byte 5 to the buffer end, behind a C2 header with type 194, code 245
 * and sub-code 69. Construction writes the header once from the buffer size. The implicit cast
 * from Memory<byte> wraps a received packet without any writes.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorPartyOptionsState
{
    private readonly Memory<byte> _data;

    public RenvolorPartyOptionsState(Memory<byte> data) : this(data, true) { }

    private RenvolorPartyOptionsState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var headerData = Header;
            headerData.Type = HeaderType;
            headerData.Code = Code;
            // The ushort cast keeps only the low 16 bits of the buffer length, so buffers larger
            // than 65535 bytes record a wrapped length.
            headerData.Length = (ushort)data.Length;
            headerData.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 194;
    public static byte Code => 245;
    public static byte SubCode => 69;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorPartyOptionsState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorPartyOptionsState packet) => packet._data;
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
