using System;
using System.Buffers.Binary;
using System.Text;
using RENVOLOR.Network;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct RenvolorCustomRanksStateRef
{
    private readonly Span<byte> _data;

    public RenvolorCustomRanksStateRef(Span<byte> data) : this(data, true) { }

    private RenvolorCustomRanksStateRef(Span<byte> data, bool initialize)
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
    public static byte SubCode => 73;
    public C2HeaderWithSubCodeRef Header => new(_data);

    public string Json
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorCustomRanksStateRef(Span<byte> packet) => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorCustomRanksStateRef packet) => packet._data;

    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
