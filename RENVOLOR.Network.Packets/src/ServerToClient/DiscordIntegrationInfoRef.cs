/*
 * Lays a fixed 224-byte C1 packet with code 0xF5 and sub-code 0x03 over a span: four one-byte
 * flags followed by five fixed-width UTF-8 string slots. The public constructor stamps the header
 * and caps its length at 224. The implicit conversion wraps received bytes without changing them.
 * Every accessor reads or writes directly in the span, so any change shows up in the buffer that
 * is sent.
 */
using System;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

public readonly ref struct DiscordIntegrationInfoRef
{
    private readonly Span<byte> _data;

    public DiscordIntegrationInfoRef(Span<byte> data) : this(data, true) { }

    private DiscordIntegrationInfoRef(Span<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;

    public static byte Code => 0xF5;

    public static byte SubCode => 0x03;

    public static int Length => 224;

    public C1HeaderWithSubCodeRef Header => new C1HeaderWithSubCodeRef(_data);

    /// <summary>
    /// The four flags take offsets 4 to 7, immediately after the header with sub-code.
    /// </summary>
    public bool IsAccountLinked
    {
        get => _data[4..].GetBoolean();
        set => _data[4..].SetBoolean(value);
    }

    public bool IsGuildChatBridged
    {
        get => _data[5..].GetBoolean();
        set => _data[5..].SetBoolean(value);
    }

    public bool IsAllianceChatBridged
    {
        get => _data[6..].GetBoolean();
        set => _data[6..].SetBoolean(value);
    }

    public bool IsWorldChatBridged
    {
        get => _data[7..].GetBoolean();
        set => _data[7..].SetBoolean(value);
    }

    /// <summary>
    /// The slots are 8–27, 28–59, 60–91, 92–191 and 192–223. Their widths, 20 + 32 + 32 + 100 + 32,
    /// plus the 8 leading bytes add up to Length.
    /// </summary>
    public string RichPresenceApplicationId { get => _data.ExtractString(8, 20, Encoding.UTF8); set => _data.Slice(8, 20).WriteString(value, Encoding.UTF8); }
    public string RichPresenceLargeImageKey { get => _data.ExtractString(28, 32, Encoding.UTF8); set => _data.Slice(28, 32).WriteString(value, Encoding.UTF8); }
    public string RichPresenceSmallImageKey { get => _data.ExtractString(60, 32, Encoding.UTF8); set => _data.Slice(60, 32).WriteString(value, Encoding.UTF8); }
    public string InviteUrl { get => _data.ExtractString(92, 100, Encoding.UTF8); set => _data.Slice(92, 100).WriteString(value, Encoding.UTF8); }
    public string LinkedUserName { get => _data.ExtractString(192, 32, Encoding.UTF8); set => _data.Slice(192, 32).WriteString(value, Encoding.UTF8); }

    public static implicit operator DiscordIntegrationInfoRef(Span<byte> packet) => new DiscordIntegrationInfoRef(packet, false);
    public static implicit operator Span<byte>(DiscordIntegrationInfoRef packet) => packet._data;
}
