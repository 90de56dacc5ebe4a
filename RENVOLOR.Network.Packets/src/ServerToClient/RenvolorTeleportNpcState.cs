/*
 * Places UTF-8 JSON text at byte 5, behind a C2 header with type 194, code 245 and sub-code 75.
 * The public constructor records the full buffer length in that header. GetRequiredSize returns
 * the encoded text length plus 6, which is the size to allocate before constructing.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorTeleportNpcState
{
    private readonly Memory<byte> _data;

    public RenvolorTeleportNpcState(Memory<byte> data) : this(data, true) { }

    private RenvolorTeleportNpcState(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 75;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    /// <summary>
    /// Takes the memory as it is, with no header write, so reading a received packet leaves it
    /// byte-for-byte the same.
    /// </summary>
    public static implicit operator RenvolorTeleportNpcState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorTeleportNpcState packet) => packet._data;
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
