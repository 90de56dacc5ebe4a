using System;

namespace RENVOLOR.Network.Packets.ClientToServer;

// The item move, the mix at the opened NPC and the mini game entry. No file of the first commit gives them, so their
// codes were chosen (see the README): code F2, as the chat and the NPC talk.

/// <summary>
/// Moves an item: the storage (0 the inventory, 1 the chaos machine, 2 the vault) and slot it comes from at offsets 4
/// and 5, the storage and slot it goes to at offsets 6 and 7.
/// </summary>
public readonly ref struct ItemMoveRequestRef
{
    private readonly Span<byte> _data;

    public ItemMoveRequestRef(Span<byte> data) : this(data, true) { }

    private ItemMoveRequestRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x60;

    public static int Length => 8;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public byte FromStorage
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public byte FromSlot
    {
        get => _data[5];
        set => _data[5] = value;
    }

    public byte ToStorage
    {
        get => _data[6];
        set => _data[6] = value;
    }

    public byte ToSlot
    {
        get => _data[7];
        set => _data[7] = value;
    }

    public static implicit operator ItemMoveRequestRef(Span<byte> packet) => new ItemMoveRequestRef(packet, false);
    public static implicit operator Span<byte>(ItemMoveRequestRef packet) => packet._data;
}

/// <summary>
/// Mixes the items of the chaos machine with a crafting of the opened NPC: the crafting's number at offset 4, the
/// socket slot (for the craftings which work on sockets) at offset 5.
/// </summary>
public readonly ref struct ItemMixRequestRef
{
    private readonly Span<byte> _data;

    public ItemMixRequestRef(Span<byte> data) : this(data, true) { }

    private ItemMixRequestRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x61;

    public static int Length => 6;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public byte MixType
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public byte SocketSlot
    {
        get => _data[5];
        set => _data[5] = value;
    }

    public static implicit operator ItemMixRequestRef(Span<byte> packet) => new ItemMixRequestRef(packet, false);
    public static implicit operator Span<byte>(ItemMixRequestRef packet) => packet._data;
}

/// <summary>
/// Enters a mini game: its type (the number of the data model's mini game type, e.g. 0 Blood Castle) at offset 4,
/// its game level at offset 5.
/// </summary>
public readonly ref struct MiniGameEnterRequestRef
{
    private readonly Span<byte> _data;

    public MiniGameEnterRequestRef(Span<byte> data) : this(data, true) { }

    private MiniGameEnterRequestRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x62;

    public static int Length => 6;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public byte GameType
    {
        get => _data[4];
        set => _data[4] = value;
    }

    public byte GameLevel
    {
        get => _data[5];
        set => _data[5] = value;
    }

    public static implicit operator MiniGameEnterRequestRef(Span<byte> packet) => new MiniGameEnterRequestRef(packet, false);
    public static implicit operator Span<byte>(MiniGameEnterRequestRef packet) => packet._data;
}
