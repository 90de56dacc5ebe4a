/*
 * Writes and reads a missions action whose size depends on its argument: the action byte sits at
 * index 4, and UTF-8 text fills from index 5 to the end of the buffer. The constructor records the
 * buffer length in the header, so the buffer has to be allocated at its final size, which
 * GetRequiredSize supplies.
 */
using System.Runtime.CompilerServices;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: RENVOLOR missions action (claim rewards, invite code, etc.)
//   Header: 4 bytes (Type=193, Code=245, Length=packet length, SubCode=10)
//   Sub: 1 byte action | N bytes argument
public readonly struct RenvolorMissionsAction
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 10;

    private readonly Memory<byte> _data;

    public RenvolorMissionsAction(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorMissionsAction(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public RenvolorMissionsActionType Action
    {
        // Unchecked cast, so a byte outside 1–4 gives an unnamed enum value.
        get => (RenvolorMissionsActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    public string Argument
    {
        get => _data.Span.ExtractString(5, _data.Length - 5,
            System.Text.Encoding.UTF8);
        // Writes into the slice starting at 5, which covers every byte through the end of the
        // buffer.
        set => _data.Slice(5).Span.WriteString(value, System.Text.Encoding.UTF8);
    }

    public static implicit operator RenvolorMissionsAction(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorMissionsAction packet) =>
        packet._data;

    /// <summary>
    /// Counts UTF-8 bytes, not characters: "añ" is 3 bytes, so the total is 3 + 1 + 5 = 9.
    /// </summary>
    public static int GetRequiredSize(string content) =>
        System.Text.Encoding.UTF8.GetByteCount(content) +
        sizeof(byte) + 5;

    public static int GetRequiredSize(int contentLength) =>
        contentLength + sizeof(byte) + 5;

    public enum RenvolorMissionsActionType
    {
        ClaimMission = 1,
        ClaimStreak = 2,
        ClaimCalendar = 3,
        EnterInvite = 4,
    }
}
