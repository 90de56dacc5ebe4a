/*
 * Builds or reads the gift-codes packet over a caller-owned buffer. A C2 header with subcode is
 * followed from offset 5 by UTF-8 JSON filling the rest. GetRequiredSize gives the buffer size;
 * constructing stamps the header, and Json writes the text.
 */
using System.Buffers;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Gift-codes feed, sent as a JSON string.
/// </summary>
public readonly struct RenvolorGiftCodesState
{
    private readonly Memory<byte> _data;

    public RenvolorGiftCodesState(Memory<byte> data) : this(data, true) {}
    private RenvolorGiftCodesState(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // The 16-bit length is taken from the buffer size, not from the text, so the buffer
            // should match GetRequiredSize.
            header.Length = (ushort)data.Length;
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC2;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x1B;

    public C2HeaderWithSubCode Header => new (_data);

    /// <summary>
    /// JSON body. Stored as a NUL-terminated string in the packet body.
    /// </summary>
    public string Json
    {
        get => _data.Span.ExtractString(5, _data.Length - 5, Encoding.UTF8);
        set => _data.Slice(5).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator RenvolorGiftCodesState(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(RenvolorGiftCodesState packet) => packet._data;

    /// <summary>
    /// For [] this gives 2 bytes of text + 1 + 5 = 8.
    /// </summary>
    public static int GetRequiredSize(string content) => Encoding.UTF8.GetByteCount(content) + 1 + 5;

    /// <summary>
    /// contentLength must already be a byte count; a character count undersizes text that has
    /// multi-byte characters.
    /// </summary>
    public static int GetRequiredSize(int contentLength) => contentLength + 1 + 5;
}
