/*
 * Header-only four-byte request with subcode 14. The public constructor stamps type 0xC1, code
 * 0xF5, the length and the subcode into the buffer. The implicit conversion from Memory<byte>
 * wraps existing bytes without any writes.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: request RENVOLOR onboarding state.
public readonly struct RenvolorOnboardingRequest
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 14;
    public static int Length => 4;
    private readonly Memory<byte> _data;

    public RenvolorOnboardingRequest(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorOnboardingRequest(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Length is capped at 4, the full size of this packet.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public static implicit operator RenvolorOnboardingRequest(Memory<byte> packet) =>
        new(packet, false);

    /// <summary>
    /// Returns the wrapped buffer itself.
    /// </summary>
    public static implicit operator Memory<byte>(RenvolorOnboardingRequest packet) =>
        packet._data;
}
