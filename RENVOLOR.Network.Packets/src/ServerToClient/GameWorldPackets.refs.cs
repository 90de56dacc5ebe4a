using System;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

// The packets of the character selection, the chat and the NPC talk. No file of the first commit gives them, so
// their codes were chosen (see the README): code F3 for the characters (as 001's character rename, F3 16),
// code F2 for the chat, the server messages and the NPC talk.

/// <summary>
/// The characters of the account, as JSON (an array of name, class, level and map) from offset 5.
/// </summary>
public readonly ref struct CharacterListRef
{
    private readonly Span<byte> _data;

    public CharacterListRef(Span<byte> data) : this(data, true) { }

    private CharacterListRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Size the span with GetRequiredSize: its length becomes the packet length.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;

    public static byte Code => 0xF3;

    public static byte SubCode => 0x00;

    public C2HeaderWithSubCodeRef Header => new C2HeaderWithSubCodeRef(_data);

    public string Json
    {
        get => _data.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data[5..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator CharacterListRef(Span<byte> packet) => new CharacterListRef(packet, false);
    public static implicit operator Span<byte>(CharacterListRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes, not characters, plus the terminator and the 5 bytes ahead of the text.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;
}

/// <summary>
/// The result of a character creation: success at offset 4, the name in the 10 bytes from offset 5.
/// </summary>
public readonly ref struct CharacterCreateResultRef
{
    private readonly Span<byte> _data;

    public CharacterCreateResultRef(Span<byte> data) : this(data, true) { }

    private CharacterCreateResultRef(Span<byte> data, bool initialize)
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

    public bool Success
    {
        get => _data[4] != 0;
        set => _data[4] = value ? (byte)1 : (byte)0;
    }

    public string Name
    {
        // Ten bytes of UTF-8 from offset 5, as the ticket login's user name.
        get => _data.ExtractString(5, 10, Encoding.UTF8);
        set => _data.Slice(5, 10).WriteString(value, Encoding.UTF8);
    }

    public static implicit operator CharacterCreateResultRef(Span<byte> packet) => new CharacterCreateResultRef(packet, false);
    public static implicit operator Span<byte>(CharacterCreateResultRef packet) => packet._data;
}

/// <summary>
/// The selected character entered the world: its map (little-endian at offset 4), its position (6, 7) and its name (10 bytes from offset 8).
/// </summary>
public readonly ref struct EnteredWorldRef
{
    private readonly Span<byte> _data;

    public EnteredWorldRef(Span<byte> data) : this(data, true) { }

    private EnteredWorldRef(Span<byte> data, bool initialize)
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

    public static int Length => 18;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public ushort Map
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[4..], value);
    }

    public byte X
    {
        get => _data[6];
        set => _data[6] = value;
    }

    public byte Y
    {
        get => _data[7];
        set => _data[7] = value;
    }

    public string Name
    {
        // Ten bytes of UTF-8 from offset 8, as the ticket login's user name.
        get => _data.ExtractString(8, 10, Encoding.UTF8);
        set => _data.Slice(8, 10).WriteString(value, Encoding.UTF8);
    }

    public static implicit operator EnteredWorldRef(Span<byte> packet) => new EnteredWorldRef(packet, false);
    public static implicit operator Span<byte>(EnteredWorldRef packet) => packet._data;
}

/// <summary>
/// A message of the server to the player: its message type at offset 5, the UTF-8 text from offset 6.
/// </summary>
public readonly ref struct ServerMessageRef
{
    private readonly Span<byte> _data;

    public ServerMessageRef(Span<byte> data) : this(data, true) { }

    private ServerMessageRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Size the span with GetRequiredSize: its length becomes the packet length.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;

    public static byte Code => 0xF2;

    public static byte SubCode => 0x0D;

    public C2HeaderWithSubCodeRef Header => new C2HeaderWithSubCodeRef(_data);

    public byte Type
    {
        get => _data[5];
        set => _data[5] = value;
    }

    public string Message
    {
        get => _data.ExtractString(6, _data.Length - 6, Encoding.UTF8);
        set => _data[6..].WriteString(value, Encoding.UTF8);
    }

    public static implicit operator ServerMessageRef(Span<byte> packet) => new ServerMessageRef(packet, false);
    public static implicit operator Span<byte>(ServerMessageRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes, not characters, plus the terminator and the 6 bytes ahead of the text.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 6;
}
