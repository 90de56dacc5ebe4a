/*
 * Variable-length onboarding action packet with subcode 0x10, holding an action byte at offset 4
 * and a UTF-8 argument from offset 5 to the end of the span. Because the header length is the
 * span's own length, the buffer is allocated with GetRequiredSize, then constructed, then Action
 * and Argument are filled.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct RenvolorOnboardingActionRef
{
    private readonly Span<byte> _data;
    public RenvolorOnboardingActionRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private RenvolorOnboardingActionRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            Header.Length = (byte)data.Length;
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x10;

    public C1HeaderWithSubCodeRef Header => new(_data);
    /// <summary>
    /// Stored as a single byte, so enum values above 255 lose their high bits when set.
    /// </summary>
    public RenvolorOnboardingAction.RenvolorOnboardingActionType Action { get => (RenvolorOnboardingAction.RenvolorOnboardingActionType)_data[0x04]; set => _data[0x04] = (byte)value; }
    public string Argument { get => _data.ExtractString(0x05, _data.Length - 0x05, Encoding.UTF8); set => _data[0x05..].WriteString(value, Encoding.UTF8); }

    public static implicit operator RenvolorOnboardingActionRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorOnboardingActionRef packet)
        => packet._data;

    /* Helper functions */
    public static int GetRequiredSize(string content)
        => Encoding.UTF8.GetByteCount(content) + sizeof(byte) + 0x05;
    /// <summary>
    /// For example, 7 content bytes give 13 bytes in total, with the argument area at offsets 5 to
    /// 12.
    /// </summary>
    public static int GetRequiredSize(int contentLength)
        => contentLength + sizeof(byte) + 0x05;
}
