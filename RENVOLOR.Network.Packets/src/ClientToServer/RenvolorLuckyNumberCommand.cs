using System.Buffers.Binary;
using System.IO.Pipelines;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to interact with the Lucky Number popup. The server
/// rolls the character's available number on Request (and on Pick), shows
/// it via the same packet, and handles Claim once the character is online
/// to deliver any item rolled while they were offline.
/// <para />
/// RENVOLOR USES SUBCODE = 52 FOR THIS PACKET
/// <para />
/// Length: 0x09
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorLuckyNumberCommand
{
    private readonly Memory<byte> _data;

    /// <summary>
    /// The public constructor stamps type 193, code 245 and subcode 52; received buffers are
    /// wrapped through the implicit conversion without touching the header.
    /// </summary>
    public RenvolorLuckyNumberCommand(Memory<byte> data) : this(data, true) { }

    private RenvolorLuckyNumberCommand(Memory<byte> data, bool initialize)
    {
        _data = data;

        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // A buffer shorter than 9 records its own size here, yet Number still needs bytes 5 to
            // 8.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 52;
    /// <summary>Length of the fixed-width header (4) + action byte (1) + uint32 number (4).</summary>
    public static int Length => 9;

    public C1HeaderWithSubCode Header => new(_data);

    public RenvolorLuckyNumberActionType Action
    {
        get => (RenvolorLuckyNumberActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    /// <summary>The number being acted on; ignored on <see cref="RenvolorLuckyNumberActionType.Request"/>.</summary>
    public uint Number
    {
        // Little-endian across bytes 5 to 8; if the buffer is shorter than 9 bytes, the read or
        // write throws.
        get => BinaryPrimitives.ReadUInt32LittleEndian(_data.Span[5..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(_data.Span[5..], value);
    }

    public static implicit operator RenvolorLuckyNumberCommand(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorLuckyNumberCommand packet) => packet._data;

    public enum RenvolorLuckyNumberActionType
    {
        /// <summary>Roll a fresh number if none is owned, then return the state. Number argument ignored.</summary>
        Request = 1,

        /// <summary>Reroll using Pick Tokens. Server returns the new state or an error message.</summary>
        Pick = 2,

        /// <summary>Deliver any pending <c>lottoOwedParcel</c> for the character (called on login and on request). Number argument ignored.</summary>
        ClaimOwed = 3,
    }
}
