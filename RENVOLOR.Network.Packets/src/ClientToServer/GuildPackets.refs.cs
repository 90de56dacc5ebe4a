using System;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

// The guild requests. No file of the first commit gives them, so their codes were chosen (see the README): code F2, as
// the chat and the item move, one sub code a request, all of one layout.

/// <summary>
/// A guild request: a name in the 10 bytes from offset 4 and, for an answer, whether it is accepted at offset 14. The
/// sub code tells the request: F2 50 creates the guild of the name, F2 51 asks the guild master of the name to join
/// the guild, F2 52 is the guild master's answer to the player of the name, F2 53 asks the guild master of the name for
/// an alliance, F2 54 is the answer to the guild master of the name.
/// </summary>
public readonly ref struct GuildRequestRef
{
    private readonly Span<byte> _data;

    public GuildRequestRef(Span<byte> data, byte subCode) : this(data, true)
    {
        Header.SubCode = subCode;
    }

    private GuildRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            Header.Length = (byte)Math.Min(data.Length, Length);
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte CreateSubCode => 0x50;

    public static byte JoinSubCode => 0x51;

    public static byte JoinAnswerSubCode => 0x52;

    public static byte AllianceSubCode => 0x53;

    public static byte AllianceAnswerSubCode => 0x54;

    public static int Length => 15;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public string Name
    {
        get => _data.ExtractString(4, 10, Encoding.UTF8);
        set => _data.Slice(4, 10).WriteString(value, Encoding.UTF8);
    }

    public bool Accepted
    {
        get => _data[14] != 0;
        set => _data[14] = value ? (byte)1 : (byte)0;
    }

    public static implicit operator GuildRequestRef(Span<byte> packet) => new GuildRequestRef(packet, false);
    public static implicit operator Span<byte>(GuildRequestRef packet) => packet._data;
}
