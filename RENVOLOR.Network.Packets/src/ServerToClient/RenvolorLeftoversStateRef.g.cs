using System;
using System.Buffers.Binary;
using System.Text;
using RENVOLOR.Network;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct RenvolorLeftoversStateRef
{
    private readonly Span<byte> _data;

    public RenvolorLeftoversStateRef(Span<byte> data) : this(data, true) { }

    private RenvolorLeftoversStateRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }


    public static byte HeaderType => 194;
    public static byte Code => 245;
    public static byte SubCode => 65;
    public C2HeaderWithSubCodeRef Header => new(_data);

    public string Json
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorLeftoversStateRef(Span<byte> packet) => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorLeftoversStateRef packet) => packet._data;

    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
