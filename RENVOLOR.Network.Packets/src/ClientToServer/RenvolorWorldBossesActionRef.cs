/*
 * Variable-length world boss action packet with subcode 0x0D, holding an action byte at offset 4
 * and a UTF-8 argument after it to the end of the span. Construction stamps the header with the
 * span length, so the span is first cut to GetRequiredSize, while the implicit span conversion
 * reads a received packet as it stands.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ClientToServer;

public readonly ref struct RenvolorWorldBossesActionRef
{
    private readonly Span<byte> _data;
    public RenvolorWorldBossesActionRef(Span<byte> data)
        : this(data, initialize: true)
    {
    }
    private RenvolorWorldBossesActionRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            Header.Type = HeaderType;
            Header.Code = Code;
            // Whatever length the span has, up to 255, goes into the length byte unchanged.
            Header.Length = (byte)data.Length;
            Header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x0D;

    public C1HeaderWithSubCodeRef Header => new(_data);
    public RenvolorWorldBossesAction.RenvolorWorldBossesActionType Action { get => (RenvolorWorldBossesAction.RenvolorWorldBossesActionType)_data[0x04]; set => _data[0x04] = (byte)value; }
    /// <summary>
    /// The argument length is the span length minus 5, so a 12-byte packet gives 7 bytes of
    /// argument.
    /// </summary>
    public string Argument { get => _data.ExtractString(0x05, _data.Length - 0x05, Encoding.UTF8); set => _data[0x05..].WriteString(value, Encoding.UTF8); }

    public static implicit operator RenvolorWorldBossesActionRef(Span<byte> packet)
        => new(packet, initialize: false);
    public static implicit operator Span<byte>(RenvolorWorldBossesActionRef packet)
        => packet._data;

    /* Helper functions */
    public static int GetRequiredSize(string content)
        => Encoding.UTF8.GetByteCount(content) + sizeof(byte) + 0x05;
    public static int GetRequiredSize(int contentLength)
        => contentLength + sizeof(byte) + 0x05;
}
