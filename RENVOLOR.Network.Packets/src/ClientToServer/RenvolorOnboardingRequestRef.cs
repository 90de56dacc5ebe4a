/*
 * Header-only onboarding request with subcode 0x0E, written over a caller's span and readable back
 * from received bytes through the implicit conversion.
 */
using System;
using System.Buffers.Binary;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct RenvolorOnboardingRequestRef
{
    private readonly Span<byte> _data;
    public RenvolorOnboardingRequestRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private RenvolorOnboardingRequestRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // Clamped, so a span of 12 bytes still yields 4.
            Header.Length = (byte)Math.Min(data.Length, Length);
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x0E;
    public static int Length => 0x04;

    public C1HeaderWithSubCodeRef Header => new(_data);

    public static implicit operator RenvolorOnboardingRequestRef(Span<byte> packet)
        => new(packet, initialize: false);
    /// <summary>
    /// Returns the same memory the struct was built over.
    /// </summary>
    public static implicit operator Span<byte>(RenvolorOnboardingRequestRef packet)
        => packet._data;
}
