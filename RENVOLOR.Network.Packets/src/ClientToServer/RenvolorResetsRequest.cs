/*
 * Declares two reset packets under code 0xF5: a header-only request (subcode 29, 4 bytes) and a
 * 5-byte action (subcode 31) whose only payload is the action byte at index 4. Both wrap the given
 * buffer. The public constructors write the header, and the implicit conversions from Memory<byte>
 * wrap received bytes unchanged.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly struct RenvolorResetsRequest
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 29;
    public static int Length => 4;
    private readonly Memory<byte> _data;

    public RenvolorResetsRequest(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorResetsRequest(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Capped at 4, since the request carries nothing after the header.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public static implicit operator RenvolorResetsRequest(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorResetsRequest packet) =>
        packet._data;
}

public readonly struct RenvolorResetsAction
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 31;
    public static int Length => 5;

    private readonly Memory<byte> _data;

    public RenvolorResetsAction(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorResetsAction(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Capped at 5, so a larger buffer still reports the header plus one action byte.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    // 1=Reset, 2=ReLife, 3=DelegatedOn, 4=DelegatedOff, 5=Info
    public RenvolorResetsActionType Action
    {
        // Unchecked cast: a byte such as 9 becomes an enum value with no named member instead of
        // failing.
        get => (RenvolorResetsActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    /// <summary>
    /// Wraps received bytes; the header stays as it arrived.
    /// </summary>
    public static implicit operator RenvolorResetsAction(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorResetsAction packet) =>
        packet._data;

    public enum RenvolorResetsActionType
    {
        Reset = 1,
        Relife = 2,
        DelegatedOn = 3,
        DelegatedOff = 4,
        Info = 5,
    }
}
