using System;

namespace RENVOLOR.Network.Packets.ClientToServer;

/**
 * @summary Serializes the pentagram definition/use command
 * @field action - UINTB = 4
 * @field slot - UINTB = 5
 * @field index - UINTB = 6
 * @field terms - UINTL = 7
 */
public readonly ref struct RenvolorPentagramCommandRef
{
    /// <summary>
    /// The wrapper only views the caller's buffer and owns no memory. Every property reads or
    /// writes those bytes in place, so the buffer must outlive the wrapper.
    /// </summary>
    private readonly Span<byte> _data;
    /// <summary>
    /// Use this constructor for outgoing packets: it writes type, code, length and subcode into the
    /// buffer. The buffer must hold at least 11 bytes, or the Terms setter throws when the slice
    /// from offset 7 is shorter than four bytes.
    /// </summary>
    public RenvolorPentagramCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorPentagramCommandRef(Span<byte> data, bool initialize)
    {
        // _data must be assigned before Header is read below, because Header wraps _data; in the
        // other order the header would wrap an empty span.
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The packet has a fixed size, so a larger buffer still reports 11. A 64-byte rented
            // buffer gives length 11, while a 9-byte buffer reports 9.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 91;
    /// <summary>
    /// Gets the packet length.
    /// </summary>
    public static int Length => 11;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    public byte Slot
    {
        get => _data[5];
        set => _data[5] = value;
    }
    public byte Index
    {
        get => _data[6];
        set => _data[6] = value;
    }
    /// <summary>
    /// Four bytes, little-endian, at offsets 7 to 10, which is why Length is 11 (7 + 4). A value of
    /// 1 is stored as 01 00 00 00.
    /// </summary>
    public uint Terms
    {
        get => System.Buffers.Binary.BinaryPrimitives.ReadUInt32LittleEndian(_data[7..]);
        set => System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(_data[7..], value);
    }
    /// <summary>
    /// Wrapping received or prebuilt bytes skips initialization, so an existing header is read as
    /// it stands and never overwritten.
    /// </summary>
    public static implicit operator RenvolorPentagramCommandRef(Span<byte> packet) => new(packet, false);
    /// <summary>
    /// Hands back the same span, not a copy; writes made through the wrapper are already in it.
    /// </summary>
    public static implicit operator Span<byte>(RenvolorPentagramCommandRef packet) => packet._data;
}

/**
 * @summary Serializes the jewel bank data command
 * @field action - UINTB = 4
 * @field slot - UINTB = 5
 * @field amount - UINT = 6
 * @field key - STR = 10
 */
public readonly ref struct RenvolorJewelBankCommandRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// The packet has a variable length, so size the buffer with GetRequiredSize; the header
    /// records the whole buffer length.
    /// </summary>
    public RenvolorJewelBankCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorJewelBankCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The byte cast keeps only the low 8 bits, so the buffer must not exceed 255 bytes (a
            // 300-byte buffer would be recorded as 44).
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 58;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    public byte Slot
    {
        get => _data[5];
        set => _data[5] = value;
    }
    public uint Amount
    {
        // Amount occupies offsets 6 to 9 in little-endian order, so the key text starts right
        // after it at 10.
        get => System.Buffers.Binary.BinaryPrimitives.ReadUInt32LittleEndian(_data[6..]);
        set => System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(_data[6..], value);
    }
    public string Key
    {
        // Reads from offset 10 to the end of the buffer; a buffer shorter than 10 bytes makes the
        // slice throw.
        get => _data.ExtractString(10, _data.Length - 10, System.Text.Encoding.UTF8);
        set => _data[10..].WriteString(value, System.Text.Encoding.UTF8);
    }
    public static implicit operator RenvolorJewelBankCommandRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorJewelBankCommandRef packet) => packet._data;

    /// <summary>
    /// Counts UTF-8 bytes, not characters, then adds one terminator byte and the 10 bytes ahead of
    /// the key. "ab" needs 2 + 1 + 10 = 13, and "é" also needs 13 because it encodes to two bytes.
    /// </summary>
    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 10;
    /// <summary>
    /// contentLength must already be a UTF-8 byte count; a character count undersizes the buffer
    /// for non-ASCII text.
    /// </summary>
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 10;
}

/**
 * @summary Serializes the muun summon/feed command
 * @field action - UINTB = 4
 * @field slot - UINTB = 5
 */
public readonly ref struct RenvolorMuunCommandRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// The buffer must hold at least 6 bytes for the header, action and slot.
    /// </summary>
    public RenvolorMuunCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorMuunCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Reports 6 even when the buffer is larger, so trailing buffer bytes are not counted
            // as part of the packet.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 43;
    /// <summary>
    /// Gets the packet length.
    /// </summary>
    public static int Length => 6;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    public byte Slot
    {
        get => _data[5];
        set => _data[5] = value;
    }
    public static implicit operator RenvolorMuunCommandRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorMuunCommandRef packet) => packet._data;
}

/**
 * @summary Requests catch-up cap data
 */
public readonly ref struct RenvolorCatchupCapRequestRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// This request has no body; the 4-byte header is the whole packet.
    /// </summary>
    public RenvolorCatchupCapRequestRef(Span<byte> data) : this(data, true) { }
    private RenvolorCatchupCapRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // A buffer longer than 4 still reports 4, and a shorter one reports its own size.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 60;
    /// <summary>
    /// Gets the packet length.
    /// </summary>
    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public static implicit operator RenvolorCatchupCapRequestRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorCatchupCapRequestRef packet) => packet._data;
}

/**
 * @summary Requests Season Nine client data
 */
public readonly ref struct RenvolorSeasonNineClientRequestRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// This request has no body; the packet is the 4-byte header alone.
    /// </summary>
    public RenvolorSeasonNineClientRequestRef(Span<byte> data) : this(data, true) { }
    private RenvolorSeasonNineClientRequestRef(Span<byte> data, bool initialize)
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

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 88;
    /// <summary>
    /// Gets the packet length.
    /// </summary>
    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public static implicit operator RenvolorSeasonNineClientRequestRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorSeasonNineClientRequestRef packet) => packet._data;
}

/**
 * @summary Requests season plan data
 */
public readonly ref struct RenvolorSeasonPlanRequestRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// This request has no body; the packet is the 4-byte header alone.
    /// </summary>
    public RenvolorSeasonPlanRequestRef(Span<byte> data) : this(data, true) { }
    private RenvolorSeasonPlanRequestRef(Span<byte> data, bool initialize)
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

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 62;
    /// <summary>
    /// Gets the packet length.
    /// </summary>
    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public static implicit operator RenvolorSeasonPlanRequestRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorSeasonPlanRequestRef packet) => packet._data;
}

/**
 * @summary Serializes the leftover feed command
 * @field action - UINTB = 4
 * @field zero-terminated string
 */
public readonly ref struct RenvolorLeftoversCommandRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// Size the buffer with GetRequiredSize so the recorded length covers the action byte, the text
    /// and its terminator.
    /// </summary>
    public RenvolorLeftoversCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorLeftoversCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The buffer must not exceed 255 bytes, since the byte cast keeps only the low 8 bits
            // of the length.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 64;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    public string Id
    {
        // The text runs from offset 5 to the buffer end, directly after the action byte.
        get => _data.ExtractString(5, _data.Length - 5, System.Text.Encoding.UTF8);
        set => _data[5..].WriteString(value, System.Text.Encoding.UTF8);
    }
    public static implicit operator RenvolorLeftoversCommandRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorLeftoversCommandRef packet) => packet._data;

    /// <summary>
    /// "abc" needs 3 + 1 + 5 = 9 bytes: text, terminator, then header and action.
    /// </summary>
    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/**
 * @summary Serializes the mount chain command
 * @field action - UINTB = 4
 * @field zero-terminated string - item code
 */
public readonly ref struct RenvolorMountChainCommandRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// Same layout as the leftover command, with the text at offset 5; only the subcode differs.
    /// </summary>
    public RenvolorMountChainCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorMountChainCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The buffer must not exceed 255 bytes, or the recorded length wraps.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 66;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    public string Id
    {
        get => _data.ExtractString(5, _data.Length - 5, System.Text.Encoding.UTF8);
        set => _data[5..].WriteString(value, System.Text.Encoding.UTF8);
    }
    public static implicit operator RenvolorMountChainCommandRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorMountChainCommandRef packet) => packet._data;

    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/**
 * @summary Serializes the party options command
 * @field action - UINTB = 4
 * @field zero-terminated string - payload
 */
public readonly ref struct RenvolorPartyOptionsCommandRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// Same layout as the leftover command; the payload text starts at offset 5.
    /// </summary>
    public RenvolorPartyOptionsCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorPartyOptionsCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The buffer must not exceed 255 bytes, or the recorded length wraps.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 68;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    public string Payload
    {
        get => _data.ExtractString(5, _data.Length - 5, System.Text.Encoding.UTF8);
        set => _data[5..].WriteString(value, System.Text.Encoding.UTF8);
    }
    public static implicit operator RenvolorPartyOptionsCommandRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorPartyOptionsCommandRef packet) => packet._data;

    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/**
 * @summary Serializes the ranking system command
 * @field action - UINTB = 4
 * @field zero-terminated string - payload
 */
public readonly ref struct RenvolorRankingCommandRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// Same layout as the leftover command; the payload text starts at offset 5.
    /// </summary>
    public RenvolorRankingCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorRankingCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The buffer must not exceed 255 bytes, or the recorded length wraps.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 70;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    public string Payload
    {
        get => _data.ExtractString(5, _data.Length - 5, System.Text.Encoding.UTF8);
        set => _data[5..].WriteString(value, System.Text.Encoding.UTF8);
    }
    public static implicit operator RenvolorRankingCommandRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorRankingCommandRef packet) => packet._data;

    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/**
 * @summary Serializes the custom rank query command
 * @field action - UINTB = 4
 * @field zero-terminated string - rank ID
 */
public readonly ref struct RenvolorCustomRanksCommandRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// Same layout as the leftover command; the rank ID text starts at offset 5.
    /// </summary>
    public RenvolorCustomRanksCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorCustomRanksCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The buffer must not exceed 255 bytes, or the recorded length wraps.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 72;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    public string RankId
    {
        get => _data.ExtractString(5, _data.Length - 5, System.Text.Encoding.UTF8);
        set => _data[5..].WriteString(value, System.Text.Encoding.UTF8);
    }
    public static implicit operator RenvolorCustomRanksCommandRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorCustomRanksCommandRef packet) => packet._data;

    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/**
 * @summary Serializes the NPC travel command
 * @field action - UINTB = 4
 * @field zero-terminated string - destination location ID
 */
public readonly ref struct RenvolorTeleportNpcCommandRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// Same layout as the leftover command; the destination text starts at offset 5.
    /// </summary>
    public RenvolorTeleportNpcCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorTeleportNpcCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The buffer must not exceed 255 bytes, or the recorded length wraps.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 74;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    public string DestinationId
    {
        get => _data.ExtractString(5, _data.Length - 5, System.Text.Encoding.UTF8);
        set => _data[5..].WriteString(value, System.Text.Encoding.UTF8);
    }
    public static implicit operator RenvolorTeleportNpcCommandRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorTeleportNpcCommandRef packet) => packet._data;

    /// <summary>
    /// A destination "12" needs 2 + 1 + 5 = 8 bytes.
    /// </summary>
    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/**
 * @summary Serializes the escrow command
 * @field action - UINTB = 4
 * @field zero-terminated string - payload
 */
public readonly ref struct RenvolorEscrowCommandRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// Same layout as the leftover command; the payload text starts at offset 5.
    /// </summary>
    public RenvolorEscrowCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorEscrowCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The buffer must not exceed 255 bytes, or the recorded length wraps.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 76;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    public string Payload
    {
        get => _data.ExtractString(5, _data.Length - 5, System.Text.Encoding.UTF8);
        set => _data[5..].WriteString(value, System.Text.Encoding.UTF8);
    }
    public static implicit operator RenvolorEscrowCommandRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorEscrowCommandRef packet) => packet._data;

    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/**
 * @summary Requests a vault page
 * @field action - UINTB = 4
 * @field page - UINTB = 5
 */
public readonly ref struct RenvolorVaultPageCommandRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// The buffer must hold at least 6 bytes for the header, action and page.
    /// </summary>
    public RenvolorVaultPageCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorVaultPageCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Reports 6 for any larger buffer.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 78;
    /// <summary>
    /// Gets the packet length.
    /// </summary>
    public static int Length => 6;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    /// <summary>
    /// Page is a single byte, so only pages 0 to 255 can be requested.
    /// </summary>
    public byte Page
    {
        get => _data[5];
        set => _data[5] = value;
    }
    public static implicit operator RenvolorVaultPageCommandRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorVaultPageCommandRef packet) => packet._data;
}

/**
 * @summary Requests the ultimate auto-play state
 */
public readonly ref struct RenvolorUltimateAutoPlayRequestRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// This request has no body; the packet is the 4-byte header alone.
    /// </summary>
    public RenvolorUltimateAutoPlayRequestRef(Span<byte> data) : this(data, true) { }
    private RenvolorUltimateAutoPlayRequestRef(Span<byte> data, bool initialize)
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

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 86;
    /// <summary>
    /// Gets the packet length.
    /// </summary>
    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public static implicit operator RenvolorUltimateAutoPlayRequestRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorUltimateAutoPlayRequestRef packet) => packet._data;
}

/**
 * @summary Serializes the error report command
 * @field action - UINTB = 5
 * @field zero-terminated UTF-8 payload = 6
 */
public readonly ref struct RenvolorBugReportCommandRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// This packet uses the C2 header, whose length is 16 bits wide, so reports can exceed the
    /// 255-byte limit of the C1 packets.
    /// </summary>
    public RenvolorBugReportCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorBugReportCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The ushort cast keeps the low 16 bits, so the buffer must not exceed 65535 bytes
            // (65540 would be recorded as 4).
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 194;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 84;

    /// <summary>
    /// With this header the fields begin at offset 5, one byte later than in the C1 packets, so
    /// Action sits at 5 and the text at 6.
    /// </summary>
    public C2HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[5];
        set => _data[5] = value;
    }
    public string Json
    {
        // Reads from offset 6 to the end of the buffer; a buffer shorter than 6 bytes makes the
        // slice throw.
        get => _data.ExtractString(6, _data.Length - 6, System.Text.Encoding.UTF8);
        set => _data[6..].WriteString(value, System.Text.Encoding.UTF8);
    }
    public static implicit operator RenvolorBugReportCommandRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorBugReportCommandRef packet) => packet._data;

    /// <summary>
    /// "{}" needs 2 + 1 + 6 = 9 bytes. Larger reports stay within the 65535-byte limit of the
    /// length field.
    /// </summary>
    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 6;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 6;
}

/**
 * @summary Sends an automatic error report as JSON.
 */
public readonly ref struct RenvolorAutoErrorReportRef
{
    private readonly Span<byte> _data;
    public RenvolorAutoErrorReportRef(Span<byte> data) : this(data, true) { }
    /// <summary>
    /// A C2 packet with no action byte; the JSON text follows the header directly.
    /// </summary>
    private RenvolorAutoErrorReportRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The buffer must not exceed 65535 bytes, or the recorded length wraps.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 194;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 96;

    public C2HeaderWithSubCodeRef Header => new(_data);
    public string Json
    {
        // The text starts at offset 5, not 6 as in the error report command, because this packet
        // has no action byte.
        get => _data.ExtractString(5, _data.Length - 5, System.Text.Encoding.UTF8);
        set => _data[5..].WriteString(value, System.Text.Encoding.UTF8);
    }
    public static implicit operator RenvolorAutoErrorReportRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorAutoErrorReportRef packet) => packet._data;

    /// <summary>
    /// "{}" needs 2 + 1 + 5 = 8 bytes.
    /// </summary>
    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 5;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}

/**
 * @summary Requests an arena travel
 * @field action - UINTB = 4
 * @field index - UINTB = 5
 */
public readonly ref struct RenvolorArenaTravelRequestRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// The buffer must hold at least 6 bytes for the header, action and index.
    /// </summary>
    public RenvolorArenaTravelRequestRef(Span<byte> data) : this(data, true) { }
    private RenvolorArenaTravelRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Reports 6 for any larger buffer.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 82;
    /// <summary>
    /// Gets the packet length.
    /// </summary>
    public static int Length => 6;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    public byte Index
    {
        get => _data[5];
        set => _data[5] = value;
    }
    public static implicit operator RenvolorArenaTravelRequestRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorArenaTravelRequestRef packet) => packet._data;
}

/**
 * @summary Serializes the item stack command.
 */
public readonly ref struct RenvolorItemStackCommandRef
{
    private readonly Span<byte> _data;
    /// <summary>
    /// Four single-byte fields at offsets 4 to 7 come before the text, so size the buffer with
    /// GetRequiredSize.
    /// </summary>
    public RenvolorItemStackCommandRef(Span<byte> data) : this(data, true) { }
    private RenvolorItemStackCommandRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The buffer must not exceed 255 bytes, since the byte cast keeps only the low 8 bits
            // of the length.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    /// <summary>
    /// Gets the type value.
    /// </summary>
    public static byte HeaderType => 193;
    /// <summary>
    /// Gets the code value.
    /// </summary>
    public static byte Code => 245;
    /// <summary>
    /// Gets the subcode value.
    /// </summary>
    public static byte SubCode => 80;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public byte Action
    {
        get => _data[4];
        set => _data[4] = value;
    }
    public byte Storage
    {
        get => _data[5];
        set => _data[5] = value;
    }
    public byte Slot
    {
        get => _data[6];
        set => _data[6] = value;
    }
    /// <summary>
    /// Count is one byte, so a stack count is limited to 0 to 255; larger values must be split or
    /// clamped by the caller before the assignment.
    /// </summary>
    public byte Count
    {
        get => _data[7];
        set => _data[7] = value;
    }
    public string Kind
    {
        // The kind text runs from offset 8 to the buffer end.
        get => _data.ExtractString(8, _data.Length - 8, System.Text.Encoding.UTF8);
        set => _data[8..].WriteString(value, System.Text.Encoding.UTF8);
    }
    public static implicit operator RenvolorItemStackCommandRef(Span<byte> packet) => new(packet, false);
    public static implicit operator Span<byte>(RenvolorItemStackCommandRef packet) => packet._data;

    /// <summary>
    /// "x" needs 1 + 1 + 8 = 10 bytes: text, terminator, then the header and four field bytes.
    /// </summary>
    public static int GetRequiredSize(string content) => System.Text.Encoding.UTF8.GetByteCount(content) + 1 + 8;
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 8;
}
