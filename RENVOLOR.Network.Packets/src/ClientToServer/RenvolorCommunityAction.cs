/*
 * Lays out a variable-length action packet: four header bytes, one action byte at index 4, then
 * UTF-8 text filling the rest of the buffer. GetRequiredSize gives the buffer size to allocate
 * before the public constructor runs, because the header length is taken from the buffer itself.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: RENVOLOR community action.
public readonly struct RenvolorCommunityAction
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 22;

    private readonly Memory<byte> _data;

    public RenvolorCommunityAction(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorCommunityAction(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The length field is one byte and holds the whole buffer size, so this layout fits
            // buffers of at most 255 bytes.
            header.Length = (byte)data.Length;
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public RenvolorCommunityActionType Action
    {
        get => (RenvolorCommunityActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    public string Argument
    {
        // Reads from offset 5 to the end of the buffer, so any unused tail bytes fall inside the
        // extracted range.
        get => _data.Span.ExtractString(5, _data.Length - 5,
            System.Text.Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, System.Text.Encoding.UTF8);
    }

    public static implicit operator RenvolorCommunityAction(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorCommunityAction packet) =>
        packet._data;

    public static int GetRequiredSize(string content) =>
        System.Text.Encoding.UTF8.GetByteCount(content) +
        sizeof(byte) + 5;

    public static int GetRequiredSize(int contentLength) =>
        contentLength + sizeof(byte) + 5;

    public enum RenvolorCommunityActionType
    {
        ClaimDiscord = 1,
        ClaimZalo = 2,
        EnterCode = 3,
        ClaimRewards = 4,
    }
}
