/*
 * Builds a variable-length gift-code action packet: the header, an action byte at index 4
 * selecting redeem (1) or reward claim (2), and a UTF-8 argument from index 5 to the end of the
 * buffer. The public constructor sets the header length from the buffer, so the buffer must
 * already be sized, for example with GetRequiredSize.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly struct RenvolorGiftCodesAction
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 28;

    private readonly Memory<byte> _data;

    public RenvolorGiftCodesAction(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorGiftCodesAction(Memory<byte> data, bool initialize)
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

    public RenvolorGiftCodesActionType Action
    {
        // Unchecked cast: a byte other than 1 or 2 becomes an unnamed enum value.
        get => (RenvolorGiftCodesActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    public string Argument
    {
        get => _data.Span.ExtractString(5, _data.Length - 5,
            System.Text.Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// Wraps received bytes; the header is not rewritten.
    /// </summary>
    public static implicit operator RenvolorGiftCodesAction(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorGiftCodesAction packet) =>
        packet._data;

    /// <summary>
    /// A 10-character ASCII code gives 10 + 1 + 5 = 16 bytes, which leaves the argument area one
    /// byte longer than the text.
    /// </summary>
    public static int GetRequiredSize(string content) =>
        System.Text.Encoding.UTF8.GetByteCount(content) +
        sizeof(byte) + 5;

    public static int GetRequiredSize(int contentLength) =>
        contentLength + sizeof(byte) + 5;

    public enum RenvolorGiftCodesActionType
    {
        Redeem = 1,
        ClaimRewards = 2,
    }
}
