using System;
using System.Buffers.Binary;
using RENVOLOR.Network;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct QuestEventLimitResultRef
{
    private readonly Span<byte> _data;

    public QuestEventLimitResultRef(Span<byte> data) : this(data, true) { }

    private QuestEventLimitResultRef(Span<byte> data, bool initialize)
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
    public static byte Code => 246;
    public static byte SubCode => 0;
    public static int Length => 5;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public byte Result
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public static implicit operator QuestEventLimitResultRef(Span<byte> packet) => new(packet, initialize: false);
    public static implicit operator Span<byte>(QuestEventLimitResultRef packet) => packet._data;
}
