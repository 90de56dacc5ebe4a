using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Result of entering Blood Castle or Devil Square event.
/// </summary>
public readonly struct BloodCastleEnterResult
{
    private readonly Memory<byte> _data;

    public BloodCastleEnterResult(Memory<byte> data) : this(data, true) {}
    /// <summary>
    /// Wrapping a received buffer passes false so its header bytes stay untouched; only the public
    /// constructor stamps type, code and length.
    /// </summary>
    private BloodCastleEnterResult(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Math.Min caps the value at 4, so the byte cast cannot truncate; a shorter buffer
            // records its own size.
            header.Length = (byte)Math.Min(data.Length, Length);
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0x9A;
    public static int Length => 4;

    public C1Header Header => new (_data);

    /// <summary>
    /// Result of the attempt to enter Blood Castle or Devil Square.
    /// </summary>
    public EnterResult Result
    {
        get => (EnterResult)_data.Span[3];
        set => _data.Span[3] = (byte)value;
    }

    public static implicit operator BloodCastleEnterResult(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(BloodCastleEnterResult packet) => packet._data;

    /// <summary>
    /// Blood Castle or Devil Square enter result.
    /// </summary>
    public enum EnterResult
    {
        Success = 0,
        Failed = 1,
        NotOpen = 2,
        CharacterLevelTooHigh = 3,
        CharacterLevelTooLow = 4,
        Full = 5
    }
}
