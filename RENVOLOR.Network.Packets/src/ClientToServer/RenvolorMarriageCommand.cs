using System.Buffers.Binary;
using System.IO.Pipelines;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to interact with the marriage system. The server
/// reads/writes the same <see cref="Argument"/> shape used by the legacy
/// `/marry` slash command (or the dedicated MarriageDetailWindow), then
/// returns the resulting state via the SubCode 53 packet.
/// <para />
/// RENVOLOR USES SUBCODE = 54 FOR THIS PACKET
/// <para />
/// Length: 0x35
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorMarriageCommand
{
    private readonly Memory<byte> _data;

    public RenvolorMarriageCommand(Memory<byte> data) : this(data, true) { }

    private RenvolorMarriageCommand(Memory<byte> data, bool initialize)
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

    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 54;
    /// <summary>
    /// Header, action byte and a 48-byte argument: 4 + 1 + 48 = 53.
    /// </summary>
    public static int Length => 53;

    public C1HeaderWithSubCode Header => new(_data);

    public RenvolorMarriageActionType Action
    {
        get => (RenvolorMarriageActionType)_data.Span[4];
        // The byte is cast straight to the enum, so unknown action values survive a read.
        set => _data.Span[4] = (byte)value;
    }

    /// <summary>
    /// Per-action argument: name for Propose, title for SetTitle, etc.
    /// Server validates length and content per action.
    /// </summary>
    public string Argument
    {
        // Argument covers bytes 5 to 52. The 48-byte limit is the same for every action and is
        // counted in UTF-8 bytes, so non-ASCII text fits fewer characters.
        get => _data.Span.ExtractString(5, 48, Encoding.UTF8);
        set => _data.Slice(5, 48).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorMarriageCommand(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorMarriageCommand packet) => packet._data;

    /// <summary>
    /// Action types. TeleportToSpouse only fires when the candidate has
    /// Marriage Hacking buff active (checked on the server).
    /// </summary>
    public enum RenvolorMarriageActionType
    {
        /// <summary>
        /// Values start at 1, so a zero action byte names no action. These numbers are the bytes
        /// sent on the wire, and renumbering changes what the server receives.
        /// </summary>
        Request = 1,
        Propose = 2,
        Accept = 3,
        Decline = 4,
        Divorce = 5,
        SetTitle = 6,
        TeleportToSpouse = 7,
    }
}
