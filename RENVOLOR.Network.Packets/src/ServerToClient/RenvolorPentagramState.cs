/*
 * Frames UTF-8 JSON text starting at byte 5, behind a C2 header with type 194, code 245 and
 * sub-code 92. The buffer is sized with GetRequiredSize and constructed, which stamps its length
 * into the header, and then Json is set. The cast from Memory<byte> only reads.
 */
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly struct RenvolorPentagramState
{
    private readonly Memory<byte> _data;

    public RenvolorPentagramState(Memory<byte> data) : this(data, true) { }

    private RenvolorPentagramState(Memory<byte> data, bool initialize)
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
    public static byte SubCode => 92;
    public C2HeaderWithSubCode Header => new(_data);

    public string Json
    {
        // Decodes from byte 5 through the last buffer byte, so a buffer sized by GetRequiredSize
        // includes one byte past the encoded text.
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].Span.WriteString(value, Encoding.UTF8);
    }


    public static implicit operator RenvolorPentagramState(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorPentagramState packet) => packet._data;
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
