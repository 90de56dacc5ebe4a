using System;
using System.Buffers.Binary;
using System.Text;
using RENVOLOR.Network;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct SoccerMatchResultRef
{
    private readonly Span<byte> _data;

    public SoccerMatchResultRef(Span<byte> data) : this(data, true) { }

    private SoccerMatchResultRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 243;
    public static byte SubCode => 36;
    public static int Length => 30;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public byte Type
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public string Team1Name
    {
        get => _data.ExtractString(5, 10, Encoding.UTF8);
        set => _data.Slice(5, 10).WriteString(value, Encoding.UTF8);
    }

    public ushort Team1Score
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data.Slice(16));
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data.Slice(16), value);
    }

    public string Team2Name
    {
        get => _data.ExtractString(18, 10, Encoding.UTF8);
        set => _data.Slice(18, 10).WriteString(value, Encoding.UTF8);
    }

    public ushort Team2Score
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data.Slice(28));
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data.Slice(28), value);
    }

    public static implicit operator SoccerMatchResultRef(Span<byte> packet) => new(packet, initialize: false);
    public static implicit operator Span<byte>(SoccerMatchResultRef packet) => packet._data;
}
