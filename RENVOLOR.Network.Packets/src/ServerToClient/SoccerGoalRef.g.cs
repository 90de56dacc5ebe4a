using System;
using System.Buffers.Binary;
using RENVOLOR.Network;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct SoccerGoalRef
{
    private readonly Span<byte> _data;

    public SoccerGoalRef(Span<byte> data) : this(data, true) { }

    private SoccerGoalRef(Span<byte> data, bool initialize)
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
    public static byte SubCode => 37;
    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public static implicit operator SoccerGoalRef(Span<byte> packet) => new(packet, initialize: false);
    public static implicit operator Span<byte>(SoccerGoalRef packet) => packet._data;
}
