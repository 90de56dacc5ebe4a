/*
 * Variable-length guild action packet with subcode 19: four header bytes, one action byte, then
 * UTF-8 argument text running to the end of the buffer. Only ClaimRewards (1) is defined, yet the
 * Action getter casts any byte, so other values come back as unnamed enum values.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: RENVOLOR guild action.
public readonly struct RenvolorGuildsAction
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 19;

    private readonly Memory<byte> _data;

    public RenvolorGuildsAction(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorGuildsAction(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The header length is the full buffer size cast to a byte, so the packet must stay
            // within 255 bytes.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public RenvolorGuildsActionType Action
    {
        get => (RenvolorGuildsActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    public string Argument
    {
        get => _data.Span.ExtractString(5, _data.Length - 5,
            System.Text.Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, System.Text.Encoding.UTF8);
    }

    public static implicit operator RenvolorGuildsAction(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorGuildsAction packet) =>
        packet._data;

    public static int GetRequiredSize(string content) =>
        System.Text.Encoding.UTF8.GetByteCount(content) +
        sizeof(byte) + 5;

    /// <summary>
    /// Takes a byte count that was worked out beforehand; passing a character count instead
    /// undercounts multi-byte UTF-8 text.
    /// </summary>
    public static int GetRequiredSize(int contentLength) =>
        contentLength + sizeof(byte) + 5;

    public enum RenvolorGuildsActionType
    {
        ClaimRewards = 1,
    }
}
