using System;
using System.Buffers.Binary;
using RENVOLOR.Network;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct RenvolorElementalHitRef
{
    private readonly Span<byte> _data;

    public RenvolorElementalHitRef(Span<byte> data) : this(data, true) { }

    private RenvolorElementalHitRef(Span<byte> data, bool initialize)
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
    public static byte Code => 245;
    public static byte SubCode => 93;
    public static int Length => 11;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public ushort TargetId
    {
        get => BinaryPrimitives.ReadUInt16BigEndian(_data.Slice(4));
        set => BinaryPrimitives.WriteUInt16BigEndian(_data.Slice(4), value);
    }

    public uint Damage
    {
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data.Slice(6));
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data.Slice(6), value);
    }

    public byte Element
    {
        get => _data[10];
        set => _data[10] = value;
    }

    public static implicit operator RenvolorElementalHitRef(Span<byte> packet) => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorElementalHitRef packet) => packet._data;
}
