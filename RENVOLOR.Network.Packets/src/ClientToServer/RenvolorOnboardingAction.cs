/*
 * Variable-length onboarding action with subcode 16, laid out as the header, one action byte (skip
 * guide, skip step or claim rewards) and a UTF-8 argument reaching to the end of the buffer. The
 * public constructor takes the header length from the buffer, so size the buffer first with
 * GetRequiredSize. The implicit conversion wraps received bytes without writing.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: RENVOLOR onboarding action.
public readonly struct RenvolorOnboardingAction
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 16;

    private readonly Memory<byte> _data;

    public RenvolorOnboardingAction(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorOnboardingAction(Memory<byte> data, bool initialize)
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

    public RenvolorOnboardingActionType Action
    {
        get => (RenvolorOnboardingActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    public string Argument
    {
        // The read length is _data.Length - 5, so the buffer must hold at least five bytes for
        // that range to be non-negative.
        get => _data.Span.ExtractString(5, _data.Length - 5,
            System.Text.Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, System.Text.Encoding.UTF8);
    }

    public static implicit operator RenvolorOnboardingAction(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorOnboardingAction packet) =>
        packet._data;

    public static int GetRequiredSize(string content) =>
        System.Text.Encoding.UTF8.GetByteCount(content) +
        sizeof(byte) + 5;

    /// <summary>
    /// An argument of 7 bytes needs 7 + 1 + 5 = 13 bytes in total.
    /// </summary>
    public static int GetRequiredSize(int contentLength) =>
        contentLength + sizeof(byte) + 5;

    public enum RenvolorOnboardingActionType
    {
        SkipGuide = 1,
        SkipStep = 2,
        ClaimRewards = 3,
    }
}
