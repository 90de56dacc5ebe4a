/*
 * Variable-length community action packet, with one action byte at offset 4 followed by a UTF-8
 * argument filling the rest of the span. GetRequiredSize gives the size to allocate, and the
 * constructor then records the span's full length in the header before Action and Argument are
 * set.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct RenvolorCommunityActionRef
{
    private readonly Span<byte> _data;
    public RenvolorCommunityActionRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private RenvolorCommunityActionRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // No clamp here because the whole span is the packet; the byte cast keeps only the low
            // 8 bits, so 300 would be written as 44.
            Header.Length = (byte)data.Length;
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x16;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public RenvolorCommunityAction.RenvolorCommunityActionType Action { get => (RenvolorCommunityAction.RenvolorCommunityActionType)_data[0x04]; set => _data[0x04] = (byte)value; }
    /// <summary>
    /// The argument length is the span length minus 5, so a 9-byte packet has 4 argument bytes.
    /// </summary>
    public string Argument { get => _data.ExtractString(0x05, _data.Length - 0x05, Encoding.UTF8); set => _data[0x05..].WriteString(value, Encoding.UTF8); }

    public static implicit operator RenvolorCommunityActionRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorCommunityActionRef packet)
        => packet._data;

    /* Helper functions */
    public static int GetRequiredSize(string content)
        => Encoding.UTF8.GetByteCount(content) + sizeof(byte) + 0x05;
    /// <summary>
    /// Same sum as the string overload but from a byte count: 10 content bytes give 16, leaving one
    /// spare byte after the text at offsets 5 to 15.
    /// </summary>
    public static int GetRequiredSize(int contentLength)
        => contentLength + sizeof(byte) + 0x05;
}
