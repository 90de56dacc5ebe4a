/*
 * Gives the castle siege client requests fixed-layout views over a caller's byte span, so packets
 * are read and written in place without copying. Each struct shares one C1 header layout with code
 * F2 and its own subcode (0x70 to 0x76), and places its fields at fixed offsets after the 4 header
 * bytes. The public constructor is for building an outgoing packet and stamps the header. The
 * implicit conversion from a span is for reading a received packet and leaves its bytes as they
 * are. The conversion back to a span hands out the same bytes.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

// The castle siege's gate lever, defense structures, commands and guild registration. No file of the first commit gives them, so their
// codes were chosen (see the README): code F2, as the NPC talk.

/// <summary>
/// Opens (1 at offset 4) or closes (0) the gate of the lever which the player talked to last.
/// </summary>
public readonly ref struct CastleSiegeGateOperateRequestRef
{
    /// <summary>
    /// The struct owns no buffer: every field read and write goes to the caller's span, and as a
    /// ref struct it can't outlive that span.
    /// </summary>
    private readonly Span<byte> _data;

    public CastleSiegeGateOperateRequestRef(Span<byte> data) : this(data, true) { }

    /// <summary>
    /// With initialize false, as the implicit conversion passes it, the received bytes are only
    /// wrapped, and the header is neither checked nor rewritten.
    /// </summary>
    private CastleSiegeGateOperateRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // The length is capped by the span: a 16-byte buffer still gets 5, while a 3-byte span
            // would get 3.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF2;

    public static byte SubCode => 0x70;

    public static int Length => 5;

    /// <summary>
    /// Each access builds a new header view over the same span, so setting its members writes
    /// straight into _data.
    /// </summary>
    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    /// <summary>
    /// Stored as a raw byte: 1 opens and 0 closes, and any other value is written and read back
    /// unchanged.
    /// </summary>
    public byte Open
    {
        get => _data[4];
        set => _data[4] = value;
    }

    /// <summary>
    /// No length check happens here, so reading Open from a span shorter than 5 bytes throws.
    /// </summary>
    public static implicit operator CastleSiegeGateOperateRequestRef(Span<byte> packet) => new CastleSiegeGateOperateRequestRef(packet, false);
    public static implicit operator Span<byte>(CastleSiegeGateOperateRequestRef packet) => packet._data;
}

/// <summary>
/// Buys a defense structure: its monster number (little-endian at offset 4) and instance id (offset 6).
/// </summary>
public readonly ref struct CastleSiegeNpcBuyRequestRef
{
    private readonly Span<byte> _data;

    public CastleSiegeNpcBuyRequestRef(Span<byte> data) : this(data, true) { }

    private CastleSiegeNpcBuyRequestRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x71;

    /// <summary>
    /// 4 header bytes, 2 for the monster number and 1 for the instance id.
    /// </summary>
    public static int Length => 7;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    /// <summary>
    /// Little-endian, so monster number 277 (0x0115) is stored as 0x15 at offset 4 and 0x01 at
    /// offset 5.
    /// </summary>
    public ushort NpcNumber
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[4..], value);
    }

    public byte NpcIndex
    {
        get => _data[6];
        set => _data[6] = value;
    }

    public static implicit operator CastleSiegeNpcBuyRequestRef(Span<byte> packet) => new CastleSiegeNpcBuyRequestRef(packet, false);
    public static implicit operator Span<byte>(CastleSiegeNpcBuyRequestRef packet) => packet._data;
}

/// <summary>
/// Repairs a defense structure: its monster number (little-endian at offset 4) and instance id (offset 6).
/// </summary>
public readonly ref struct CastleSiegeNpcRepairRequestRef
{
    private readonly Span<byte> _data;

    public CastleSiegeNpcRepairRequestRef(Span<byte> data) : this(data, true) { }

    private CastleSiegeNpcRepairRequestRef(Span<byte> data, bool initialize)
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

    /// <summary>
    /// The layout is the same as the buy request's, so only this subcode tells a repair from a buy.
    /// </summary>
    public static byte SubCode => 0x72;

    public static int Length => 7;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public ushort NpcNumber
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[4..], value);
    }

    public byte NpcIndex
    {
        get => _data[6];
        set => _data[6] = value;
    }

    public static implicit operator CastleSiegeNpcRepairRequestRef(Span<byte> packet) => new CastleSiegeNpcRepairRequestRef(packet, false);
    public static implicit operator Span<byte>(CastleSiegeNpcRepairRequestRef packet) => packet._data;
}

/// <summary>
/// Lists the defense structures of the monster number (little-endian at offset 4).
/// </summary>
public readonly ref struct CastleSiegeNpcListRequestRef
{
    private readonly Span<byte> _data;

    public CastleSiegeNpcListRequestRef(Span<byte> data) : this(data, true) { }

    private CastleSiegeNpcListRequestRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x73;

    /// <summary>
    /// 4 header bytes plus the 2-byte monster number, with no instance id, since the whole list of
    /// that number is asked for.
    /// </summary>
    public static int Length => 6;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public ushort MonsterNumber
    {
        // Slicing from offset 4 and reading two bytes needs a span of at least 6 bytes, or it
        // throws.
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data[4..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data[4..], value);
    }

    public static implicit operator CastleSiegeNpcListRequestRef(Span<byte> packet) => new CastleSiegeNpcListRequestRef(packet, false);
    public static implicit operator Span<byte>(CastleSiegeNpcListRequestRef packet) => packet._data;
}

/// <summary>
/// Gives a siege command: the command group at offset 4, the position (x at 5, y at 6), the command (0 attack, 1 defend, 2 wait) at 7.
/// </summary>
public readonly ref struct CastleSiegeCommandRequestRef
{
    private readonly Span<byte> _data;

    public CastleSiegeCommandRequestRef(Span<byte> data) : this(data, true) { }

    private CastleSiegeCommandRequestRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x74;

    /// <summary>
    /// 4 header bytes plus one byte each for the group, x, y and the command.
    /// </summary>
    public static int Length => 8;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public byte Team
    {
        get => _data[4];
        set => _data[4] = value;
    }

    /// <summary>
    /// Coordinates are single bytes, so positions range from 0 to 255 on each axis.
    /// </summary>
    public byte PositionX
    {
        get => _data[5];
        set => _data[5] = value;
    }

    public byte PositionY
    {
        get => _data[6];
        set => _data[6] = value;
    }

    /// <summary>
    /// The command byte is not checked against 0, 1 or 2 here; any value is stored as given.
    /// </summary>
    public byte Command
    {
        get => _data[7];
        set => _data[7] = value;
    }

    public static implicit operator CastleSiegeCommandRequestRef(Span<byte> packet) => new CastleSiegeCommandRequestRef(packet, false);
    public static implicit operator Span<byte>(CastleSiegeCommandRequestRef packet) => packet._data;
}

/// <summary>
/// Registers the guild of the guild master who talks to the registration guardsman for the next siege.
/// </summary>
public readonly ref struct CastleSiegeRegisterRequestRef
{
    private readonly Span<byte> _data;

    public CastleSiegeRegisterRequestRef(Span<byte> data) : this(data, true) { }

    private CastleSiegeRegisterRequestRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x75;

    /// <summary>
    /// Only the header: the guild and guardsman aren't in the packet, so the server must work them
    /// out from the sender.
    /// </summary>
    public static int Length => 4;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    public static implicit operator CastleSiegeRegisterRequestRef(Span<byte> packet) => new CastleSiegeRegisterRequestRef(packet, false);
    public static implicit operator Span<byte>(CastleSiegeRegisterRequestRef packet) => packet._data;
}

/// <summary>
/// Hands in the Sign of Lord item of the inventory slot (offset 4) as marks of the own registered guild, at the registration guardsman.
/// </summary>
public readonly ref struct CastleSiegeMarkRequestRef
{
    private readonly Span<byte> _data;

    public CastleSiegeMarkRequestRef(Span<byte> data) : this(data, true) { }

    private CastleSiegeMarkRequestRef(Span<byte> data, bool initialize)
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

    public static byte SubCode => 0x76;

    public static int Length => 5;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    /// <summary>
    /// One byte, so only inventory slots 0 to 255 can be named.
    /// </summary>
    public byte Slot
    {
        get => _data[4];
        set => _data[4] = value;
    }

    /// <summary>
    /// As with the other requests, a span shorter than 5 bytes only fails once Slot is read.
    /// </summary>
    public static implicit operator CastleSiegeMarkRequestRef(Span<byte> packet) => new CastleSiegeMarkRequestRef(packet, false);
    public static implicit operator Span<byte>(CastleSiegeMarkRequestRef packet) => packet._data;
}
