using System;
using System.Buffers.Binary;
using System.Text;
using RENVOLOR.Network;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct CharacterRenameResultRef
{
    private readonly Span<byte> _data;

    public CharacterRenameResultRef(Span<byte> data) : this(data, true) { }

    private CharacterRenameResultRef(Span<byte> data, bool initialize)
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
    public static byte SubCode => 22;
    public static int Length => 25;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public string OldName
    {
        get => _data.ExtractString(4, 10, Encoding.UTF8);
        set => _data.Slice(4, 10).WriteString(value, Encoding.UTF8);
    }

    public string NewName
    {
        get => _data.ExtractString(14, 10, Encoding.UTF8);
        set => _data.Slice(14, 10).WriteString(value, Encoding.UTF8);
    }

    public byte Result
    {
        get => _data[24];
        set => _data[24] = value;
    }

    public static implicit operator CharacterRenameResultRef(Span<byte> packet) => new(packet, initialize: false);
    public static implicit operator Span<byte>(CharacterRenameResultRef packet) => packet._data;
}
