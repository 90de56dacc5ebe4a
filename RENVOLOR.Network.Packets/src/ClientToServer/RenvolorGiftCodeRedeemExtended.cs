/*
 * Holds two fixed-size packets under code 0xF5. The first is a 72-byte redeem packet with a
 * 32-byte code field at offset 4 and a 36-byte device-id field at offset 36. The second is a
 * header-only request with subcode 26. Each public constructor writes the header into the supplied
 * buffer, and the implicit conversions wrap existing bytes without writing.
 */
using System.Runtime.CompilerServices;

namespace RENVOLOR.Network.Packets.ClientToServer;

// Client -> Server: subcode 35 = redeem RENVOLOR gift code WITH device id.
//   Layout: 4 bytes header, 32 bytes gift code, 36 bytes device id.
public readonly struct RenvolorGiftCodeRedeemExtended
{
    private readonly Memory<byte> _data;

    public RenvolorGiftCodeRedeemExtended(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorGiftCodeRedeemExtended(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Capped at 72, so an oversized buffer still reports the fixed layout.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 35;
    // 4 header + 32 code + 36 device id
    public static int Length => 4 + 32 + 36;

    public C1HeaderWithSubCode Header => new(_data);

    public string GiftCode
    {
        get => _data.Span.ExtractString(4, 32, System.Text.Encoding.UTF8);
        // The write goes through a 32-byte slice, so the text cannot spill into the device id
        // bytes that start at offset 36.
        set => _data.Slice(4, 32).Span.WriteString(value, System.Text.Encoding.UTF8);
    }

    public string DeviceId
    {
        get => _data.Span.ExtractString(36, 36, System.Text.Encoding.UTF8);
        // Memory.Slice(36, 36) throws ArgumentOutOfRangeException when the buffer is shorter than
        // 72 bytes.
        set => _data.Slice(36, 36).Span.WriteString(value, System.Text.Encoding.UTF8);
    }

    public static implicit operator RenvolorGiftCodeRedeemExtended(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorGiftCodeRedeemExtended packet) =>
        packet._data;
}

public readonly struct RenvolorGiftCodesRequest
{
    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 26;
    public static int Length => 4;
    private readonly Memory<byte> _data;

    public RenvolorGiftCodesRequest(Memory<byte> data) : this(data, true)
    {
    }

    private RenvolorGiftCodesRequest(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            C1HeaderWithSubCode header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Capped at 4, so the request describes only its header.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public C1HeaderWithSubCode Header => new(_data);

    public static implicit operator RenvolorGiftCodesRequest(Memory<byte> packet) =>
        new(packet, false);

    public static implicit operator Memory<byte>(RenvolorGiftCodesRequest packet) =>
        packet._data;
}
