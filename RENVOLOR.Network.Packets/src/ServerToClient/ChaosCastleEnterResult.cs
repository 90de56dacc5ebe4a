/*
 * Reads or writes the 5-byte Chaos Castle entry reply over a caller-owned buffer: a C1 header with
 * subcode followed by one result byte at offset 4. Only the public constructor writes the header.
 */
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Result of entering the Chaos Castle.
/// </summary>
public readonly struct ChaosCastleEnterResult
{
    private readonly Memory<byte> _data;

    public ChaosCastleEnterResult(Memory<byte> data) : this(data, true) {}
    private ChaosCastleEnterResult(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // A buffer longer than 5 bytes is still announced as 5, so its trailing bytes are not
            // part of the packet.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xAF;
    public static byte SubCode => 0x01;
    public static int Length => 5;

    public C1HeaderWithSubCode Header => new (_data);

    /// <summary>
    /// Result of the attempt to enter the Chaos Castle.
    /// </summary>
    public EnterResult Result
    {
        get => (EnterResult)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    public static implicit operator ChaosCastleEnterResult(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(ChaosCastleEnterResult packet) => packet._data;

    /// <summary>
    /// Chaos Castle enter result.
    /// </summary>
    public enum EnterResult
    {
        /// <summary>
        /// Values 3, 4 and 6 are unused. Result casts the raw byte, so any of them reads back as an
        /// unnamed EnterResult.
        /// </summary>
        Success = 0,
        Failed = 1,
        NotOpen = 2,
        Full = 5,
        NotEnoughMoney = 7,
        PlayerKillerCantEnter = 8
    }
}
