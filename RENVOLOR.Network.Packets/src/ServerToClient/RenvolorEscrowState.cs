/*
 * Carries UTF-8 JSON text from byte 5 to the end of the buffer, behind a C2 header with type 194,
 * code 245 and sub-code 77. The header length is fixed from the buffer size at construction, so
 * the buffer must already be its final size before Json is written.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorEscrowState
{
    private readonly Memory<byte> _data;

    public RenvolorEscrowState(Memory<byte> data) : this(data, true) { }

    private RenvolorEscrowState(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 77;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorEscrowState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorEscrowState packet) => packet._data;
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    /// <summary>
    /// contentLength must be the UTF-8 byte count, not the character count. "é" is 2 bytes and
    /// gives 8, while passing its 1 character would give 7.
    /// </summary>
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
