/*
 * Holds UTF-8 JSON text from byte 5 onward, behind a C2 header with type 194, code 245 and
 * sub-code 67. The public constructor writes the header from the buffer size. GetRequiredSize
 * gives that size as the UTF-8 byte count plus 6.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorMountChainState
{
    private readonly Memory<byte> _data;

    public RenvolorMountChainState(Memory<byte> data) : this(data, true) { }

    private RenvolorMountChainState(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 67;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    /// <summary>
    /// Wraps the given memory as it is, so the struct and the caller's buffer share the same bytes,
    /// and no header is written.
    /// </summary>
    public static implicit operator RenvolorMountChainState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorMountChainState packet) => packet._data;
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
