using System.Buffers.Binary;
using System.Text;

namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Information for the Discord integration.
/// </summary>
public readonly struct DiscordIntegrationInfo
{
    private readonly Memory<byte> _data;

    public DiscordIntegrationInfo(Memory<byte> data) : this(data, true) {}
    private DiscordIntegrationInfo(Memory<byte> data, bool initialize)
    {
        _data = data;
        if (initialize)
        {
            var header = Header;
            header.Type = HeaderType;
            header.Code = Code;
            // Capped at 224 so the byte cast holds; a shorter buffer records its own size, and
            // fields past its end throw on access.
            header.Length = (byte)Math.Min(data.Length, Length);
            header.SubCode = SubCode;
        }
    }

    public static byte HeaderType => 0xC1;
    public static byte Code => 0xF5;
    public static byte SubCode => 0x03;
    /// <summary>
    /// 224 bytes still fits the one-byte length; the last field, the user name, ends exactly at
    /// 223.
    /// </summary>
    public static int Length => 224;

    public C1HeaderWithSubCode Header => new (_data);

    /// <summary>
    /// True if the client has a Discord account linked.
    /// </summary>
    public bool IsAccountLinked
    {
        // The four flags take one byte each at offsets 4 to 7, before the first string.
        get => _data.Span[4..].GetBoolean();
        set => _data.Span[4..].SetBoolean(value);
    }

    /// <summary>
    /// True if the client has guild chat bridged to Discord.
    /// </summary>
    public bool IsGuildChatBridged
    {
        get => _data.Span[5..].GetBoolean();
        set => _data.Span[5..].SetBoolean(value);
    }

    /// <summary>
    /// True if the client has alliance chat bridged to Discord.
    /// </summary>
    public bool IsAllianceChatBridged
    {
        get => _data.Span[6..].GetBoolean();
        set => _data.Span[6..].SetBoolean(value);
    }

    /// <summary>
    /// True if the client has world chat bridged to Discord.
    /// </summary>
    public bool IsWorldChatBridged
    {
        get => _data.Span[7..].GetBoolean();
        set => _data.Span[7..].SetBoolean(value);
    }

    /// <summary>
    /// Discord Application ID for Rich Presence.
    /// </summary>
    public string RichPresenceApplicationId
    {
        // 20-byte field at 8; the strings follow back to back at 28, 60, 92 and 192.
        get => _data.Span.ExtractString(8, 20, Encoding.UTF8);
        set => _data.Slice(8, 20).Span.WriteString(value, Encoding.UTF8);
    }

    /// <summary>
    /// Large image asset key for Discord Rich Presence.
    /// </summary>
    public string RichPresenceLargeImageKey
    {
        get => _data.Span.ExtractString(28, 32, Encoding.UTF8);
        set => _data.Slice(28, 32).Span.WriteString(value, Encoding.UTF8);
    }

    /// <summary>
    /// Small image asset key for Discord Rich Presence.
    /// </summary>
    public string RichPresenceSmallImageKey
    {
        get => _data.Span.ExtractString(60, 32, Encoding.UTF8);
        set => _data.Slice(60, 32).Span.WriteString(value, Encoding.UTF8);
    }

    /// <summary>
    /// Discord server invite URL.
    /// </summary>
    public string InviteUrl
    {
        // 100-byte field from 92 to 191; the write is bounded by the slice, so a longer URL cannot
        // overwrite the user name at 192.
        get => _data.Span.ExtractString(92, 100, Encoding.UTF8);
        set => _data.Slice(92, 100).Span.WriteString(value, Encoding.UTF8);
    }

    /// <summary>
    /// Linked Discord username.
    /// </summary>
    public string LinkedUserName
    {
        get => _data.Span.ExtractString(192, 32, Encoding.UTF8);
        set => _data.Slice(192, 32).Span.WriteString(value, Encoding.UTF8);
    }

    public static implicit operator DiscordIntegrationInfo(Memory<byte> packet) => new (packet, initialize: false);
    public static implicit operator Memory<byte>(DiscordIntegrationInfo packet) => packet._data;
}
