using System.Buffers.Binary;
using System.IO.Pipelines;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// Sent by the client to ask the server for the character's level timetable:
/// when each configured level unlocks, the highest level the character has
/// hit, and the rewards already taken. The server replies with one SubCode
/// <c>51</c> packet per timetable row.
/// <para />
/// RENVOLOR USES SUBCODE = 50 FOR THIS PACKET
/// <para />
/// Length: 0x45
/// <para />
/// Direction: Client to Server
/// </summary>
public readonly struct RenvolorTimetableCommand
{
    private readonly Memory<byte> _data;

    public RenvolorTimetableCommand(Memory<byte> data) : this(data, true) { }

    private RenvolorTimetableCommand(Memory<byte> data, bool initialize)
    {
        _data = data;

        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Records the smaller of buffer size and 69, so a larger buffer still reports 69.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 193;
    public static byte Code => 245;
    public static byte SubCode => 50;
    public static int Length => 69;

    public C1HeaderWithSubCode Header => new(_data);

    public RenvolorTimetableActionType Action
    {
        // The raw byte is cast to the enum as is; values outside the enum pass through unchanged.
        get => (RenvolorTimetableActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    /// <summary>
    /// Reserved for future actions (e.g. claim a reward). Currently empty
    /// for the only supported action, <see cref="RenvolorTimetableActionType.Request"/>.
    /// </summary>
    public string Argument
    {
        // Argument occupies bytes 5 to 68; header, action byte and 64 text bytes make the 69-byte
        // length.
        get => _data.Span.ExtractString(5, 64, Encoding.UTF8);
        set => _data.Slice(5, 64).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorTimetableCommand(Memory<byte> packet) => new(packet, false);
    public static implicit operator Memory<byte>(RenvolorTimetableCommand packet) => packet._data;

    public enum RenvolorTimetableActionType
    {
        /// <summary>
        /// Starts at 1, so a zeroed action byte matches no defined action.
        /// </summary>
        Request = 1,
    }
}
