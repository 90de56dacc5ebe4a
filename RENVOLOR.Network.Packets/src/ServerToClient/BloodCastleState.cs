/*
 * Reads or writes the 13-byte event status packet directly in a caller-owned buffer. It holds the
 * state, the remaining seconds, the monster counts, the item owner and the item level. The public
 * constructor stamps the C1 header, while the implicit conversion from Memory<byte> wraps a
 * received packet untouched. All two-byte values are little-endian.
 */
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// State of Blood Castle or Devil Square event.
/// </summary>
public readonly struct BloodCastleState
{
    private readonly Memory<byte> _data;

    public BloodCastleState(Memory<byte> data) : this(data, true) {}
    private BloodCastleState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The length byte is the smaller of the buffer size and 13. A 20-byte buffer is
            // announced as 13 and a 10-byte buffer as 10; in that case reading offset 10 or later
            // throws.
            header.Length = (byte)Math.Min(data.Length, Length);
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0x9B;
    public static int Length => 13;

    public C1Header Header => new (_data);

    /// <summary>
    /// Event state.
    /// </summary>
    public Status State
    {
        get => (Status)_data.Span[3];
        set => _data.Span[3] = (byte)value;
    }

    /// <summary>
    /// Remaining Second.
    /// </summary>
    public ushort RemainSecond
    {
        // RemainSecond, MaxMonster, CurMonster and ItemOwnerId occupy bytes 4–5, 6–7, 8–9 and
        // 10–11, which leaves ItemLevel as byte 12, the last of the 13.
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data.Span[4..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data.Span[4..], value);
    }

    /// <summary>
    /// Max Monster.
    /// </summary>
    public ushort MaxMonster
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data.Span[6..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data.Span[6..], value);
    }

    /// <summary>
    /// Current Monsters.
    /// </summary>
    public ushort CurMonster
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data.Span[8..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data.Span[8..], value);
    }

    /// <summary>
    /// Player ID that killed the monster carrying the event item.
    /// </summary>
    public ushort ItemOwnerId
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(_data.Span[10..]);
        set => BinaryPrimitives.WriteUInt16LittleEndian(_data.Span[10..], value);
    }

    /// <summary>
    /// Bridge item level.
    /// </summary>
    public byte ItemLevel
    {
        get => _data.Span[12];
        set => _data.Span[12] = value;
    }

    public static implicit operator BloodCastleState(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(BloodCastleState packet) => packet._data;

    /// <summary>
    /// No member has the value 3. State casts the raw byte, so an unlisted byte reads back as an
    /// unnamed Status value instead of failing.
    /// </summary>
    public enum Status
    {
        BloodCastleStarted = 0,
        BloodCastleGateNotDestroyed = 1,
        BloodCastleEnded = 2,
        BloodCastleGateDestroyed = 4,
        ChaosCastleStarted = 5,
        ChaosCastleRunning = 6,
        ChaosCastleEnded = 7,
        ChaosCastleStageOne = 8,
        ChaosCastleStageTwo = 9,
        ChaosCastleStageThree = 10
    }
}
