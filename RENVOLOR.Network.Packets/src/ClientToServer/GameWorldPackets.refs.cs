using System;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

// The packets of the character selection, the chat, the NPC talk, the skill and the pick-up. No file of the first
// commit gives them, so their codes were chosen (see the README): code F3 for the characters (as 001's character
// rename, F3 16), code F2 for the chat, the server messages, the NPC talk, the skill and the pick-up.

/// <summary>
/// Asks for the characters of the account: C1 04 F3 00.
/// </summary>
public readonly ref struct CharacterListRequestRef
{
    private readonly Span<byte> _data;

    public CharacterListRequestRef(Span<byte> data) : this(data, true) { }

    private CharacterListRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF3;

    public static byte SubCode => 0x00;

    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public static implicit operator CharacterListRequestRef(Span<byte> packet) => new CharacterListRequestRef(packet, false);
    public static implicit operator Span<byte>(CharacterListRequestRef packet) => packet._data;
}

/// <summary>
/// Creates a character: the number of its class at offset 4, its name in the 10 bytes from offset 5.
/// </summary>
public readonly ref struct CharacterCreateRequestRef
{
    private readonly Span<byte> _data;

    public CharacterCreateRequestRef(Span<byte> data) : this(data, true) { }

    private CharacterCreateRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF3;

    public static byte SubCode => 0x01;

    public static int Length => 15;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public byte CharacterClass
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public string Name
    {
        // Ten bytes of UTF-8 from offset 5, as the ticket login's user name.
        get => _data.ExtractString(5, 10, Encoding.UTF8);
        set => _data.Slice(5, 10).WriteString(value, Encoding.UTF8);
    }

    public static implicit operator CharacterCreateRequestRef(Span<byte> packet) => new CharacterCreateRequestRef(packet, false);
    public static implicit operator Span<byte>(CharacterCreateRequestRef packet) => packet._data;
}

/// <summary>
/// Selects a character of the account, which enters the world: its name in the 10 bytes from offset 4.
/// </summary>
public readonly ref struct CharacterSelectRequestRef
{
    private readonly Span<byte> _data;

    public CharacterSelectRequestRef(Span<byte> data) : this(data, true) { }

    private CharacterSelectRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF3;

    public static byte SubCode => 0x03;

    public static int Length => 14;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public string Name
    {
        // Ten bytes of UTF-8 from offset 4, as the ticket login's user name.
        get => _data.ExtractString(4, 10, Encoding.UTF8);
        set => _data.Slice(4, 10).WriteString(value, Encoding.UTF8);
    }

    public static implicit operator CharacterSelectRequestRef(Span<byte> packet) => new CharacterSelectRequestRef(packet, false);
    public static implicit operator Span<byte>(CharacterSelectRequestRef packet) => packet._data;
}

/// <summary>
/// A chat line of the player (a command when it starts with a slash): UTF-8 text from offset 4 to the end.
/// </summary>
public readonly ref struct ChatMessageRef
{
    private readonly Span<byte> _data;

    public ChatMessageRef(Span<byte> data) : this(data, true) { }

    private ChatMessageRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Size the span with GetRequiredSize: its length becomes the packet length.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0x00;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public string Message
    {
        get => _data.ExtractString(4, _data.Length - 4, Encoding.UTF8);
        set => _data[4..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator ChatMessageRef(Span<byte> packet) => new ChatMessageRef(packet, false);
    public static implicit operator Span<byte>(ChatMessageRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes, not characters, plus the terminator and the 4 bytes ahead of the text.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 4;
}

/// <summary>
/// Talks to an NPC of the player's map: the number of the NPC (its monster definition), little-endian at offset 4.
/// </summary>
public readonly ref struct NpcTalkRequestRef
{
    private readonly Span<byte> _data;

    public NpcTalkRequestRef(Span<byte> data) : this(data, true) { }

    private NpcTalkRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0x30;

    public static int Length => 6;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public ushort NpcNumber
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[4..], value);
    }

    public static implicit operator NpcTalkRequestRef(Span<byte> packet) => new NpcTalkRequestRef(packet, false);
    public static implicit operator Span<byte>(NpcTalkRequestRef packet) => packet._data;
}

/// <summary>
/// Casts a learned skill at a monster or a player of the player's map: the number of the skill, little-endian at offset 4,
/// the number of the monster (its monster definition), little-endian at offset 6, and the name of a player in the 10 bytes
/// from offset 8 (empty for the monster).
/// </summary>
public readonly ref struct SkillRequestRef
{
    private readonly Span<byte> _data;

    public SkillRequestRef(Span<byte> data) : this(data, true) { }

    private SkillRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0x31;

    public static int Length => 18;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public ushort SkillNumber
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[4..], value);
    }

    public ushort TargetNumber
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[6..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[6..], value);
    }

    public string TargetName
    {
        get => _data.ExtractString(8, 10, Encoding.UTF8);
        set => _data[8..18].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator SkillRequestRef(Span<byte> packet) => new SkillRequestRef(packet, false);
    public static implicit operator Span<byte>(SkillRequestRef packet) => packet._data;
}

/// <summary>
/// Picks up the item or money which lies nearest to the player on its map: C1 04 F2 32.
/// </summary>
public readonly ref struct PickUpRequestRef
{
    private readonly Span<byte> _data;

    public PickUpRequestRef(Span<byte> data) : this(data, true) { }

    private PickUpRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0x32;

    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public static implicit operator PickUpRequestRef(Span<byte> packet) => new PickUpRequestRef(packet, false);
    public static implicit operator Span<byte>(PickUpRequestRef packet) => packet._data;
}
