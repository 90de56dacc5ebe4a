/*
 * Defines two packets under code 0xF5: a header-only request (subcode 32) and a ten-byte action
 * (subcode 34). The action carries an action kind, a vault flag, a slot index and a 16-bit PIN at
 * fixed offsets. Both wrap the caller's buffer. The public constructors write the header, and the
 * implicit conversions from Memory<byte> wrap received bytes without touching them.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly struct RenvolorAccountSafetyRequest
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 32;
    public static int Length => 4;
    private readonly Memory<byte> _data;

    public RenvolorAccountSafetyRequest(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorAccountSafetyRequest(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public static implicit operator RenvolorAccountSafetyRequest(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorAccountSafetyRequest packet) =>
        packet._data;
}

public readonly struct RenvolorAccountSafetyAction
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 34;
    public static int Length => 10;

    private readonly Memory<byte> _data;

    public RenvolorAccountSafetyAction(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorAccountSafetyAction(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            // Header stamp for the action; Length is capped at 10 even when the buffer is larger.
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    // bytes 4..9: Action(4), Vault(5), Slot(6), Reserved(7), Pin u16(8-9)
    public RenvolorAccountSafetyActionType Action
    {
        // The byte is cast unchecked, so a value outside 1–3 yields an enum value with no named
        // member rather than an error.
        get => (RenvolorAccountSafetyActionType)_data.Span[4];
        set => _data.Span[4] = (byte)value;
    }

    public bool Vault
    {
        get => _data.Span.Slice(5).GetBoolean();
        set => _data.Span.Slice(5).SetBoolean(value);
    }

    public byte Slot
    {
        get => _data.Span[6];
        set => _data.Span[6] = value;
    }

    /// <summary>
    /// Stored little-endian in bytes 8 and 9, so 1234 (0x04D2) is written as 0xD2 then 0x04. No
    /// property reads or writes byte 7.
    /// </summary>
    public ushort Pin
    {
        get => System.Buffers.Binary.BinaryPrimitives
            .ReadUInt16LittleEndian(_data.Span.Slice(8));
        set => System.Buffers.Binary.BinaryPrimitives
            .WriteUInt16LittleEndian(_data.Span.Slice(8), value);
    }

    /// <summary>
    /// Wraps without writing the header, so a received action keeps its own Length and SubCode
    /// bytes.
    /// </summary>
    public static implicit operator RenvolorAccountSafetyAction(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorAccountSafetyAction packet) =>
        packet._data;

    public enum RenvolorAccountSafetyActionType
    {
        EnterPin = 1,
        LockItem = 2,
        UnlockItem = 3,
    }
}
