/*
 * Builds or reads the onboarding packet directly in a caller-owned buffer. The C2 header with
 * subcode is followed from offset 5 by a UTF-8 JSON text filling the rest. Callers get the size
 * from GetRequiredSize, construct the packet to stamp the header, then assign Json.
 */
using System.Buffers;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// First-run onboarding data, sent as a raw JSON string.
/// </summary>
public readonly struct RenvolorOnboardingState
{
    private readonly Memory<byte> _data;

    public RenvolorOnboardingState(Memory<byte> data) : this(data, true) {}
    private RenvolorOnboardingState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Only the public constructor writes this; a packet wrapped by the implicit conversion
            // keeps the length it arrived with.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x0F;

    public C2HeaderWithSubCode Header => new (_data);

    /// <summary>
    /// JSON body. Stored as a NUL-terminated string in the packet body.
    /// </summary>
    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorOnboardingState(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(RenvolorOnboardingState packet) => packet._data;

    /// <summary>
    /// A text of 100 ASCII bytes needs 100 + 1 + 5 = 106 bytes.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;

    /// <summary>
    /// contentLength is treated as a UTF-8 byte count; the 1 covers the terminator and the 5 the
    /// body offset.
    /// </summary>
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
