using System;
using System.Buffers.Binary;
using RENVOLOR.Network;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct QuestStartedByItemRef
{
    private readonly Span<byte> _data;

    public QuestStartedByItemRef(Span<byte> data) : this(data, true) { }

    private QuestStartedByItemRef(Span<byte> data, bool initialize)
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
    public static byte SubCode => 4;
    public static int Length => 12;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public uint QuestIndex
    {
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data.Slice(8));
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data.Slice(8), value);
    }

    public static implicit operator QuestStartedByItemRef(Span<byte> packet) => new(packet, initialize: false);
    public static implicit operator Span<byte>(QuestStartedByItemRef packet) => packet._data;
}
