// STAND-IN, not a Discord integration: see DiscordChannelCategory.cs. These are the settings the panel
// edits and saves (section "Discord" of the settings file); nothing reads them to talk to Discord.
using RENVOLOR.Discord.ChatBridge;

namespace RENVOLOR.Discord;

/// <summary>The Discord settings: the bot, the webhooks and which notifications go out.</summary>
public class DiscordSettings
{
    /// <summary>Gets or sets whether the bot delivers; null lets the bot's settings decide.</summary>
    public bool? UseBot { get; set; }

    /// <summary>Gets or sets the bot settings.</summary>
    public DiscordBotSettings Bot { get; set; } = new();

    /// <summary>Gets or sets the webhook URL per category, used without a bot.</summary>
    public Dictionary<DiscordChannelCategory, string> Webhooks { get; set; } = new();

    /// <summary>Gets or sets the categories which are not posted.</summary>
    public List<DiscordChannelCategory> DisabledNotifications { get; set; } = new();

    /// <summary>Gets or sets the game servers whose events are announced; empty for all.</summary>
    public List<byte> EventAnnouncingServerIds { get; set; } = new();

    /// <summary>Gets or sets the language of the posts.</summary>
    public string Language { get; set; } = "en";

    /// <summary>Gets or sets how many posts wait at most.</summary>
    public int MaximumQueuedMessages { get; set; } = 100;

    /// <summary>Gets a value indicating whether any notification has a way out: the bot or a webhook.</summary>
    public bool IsNotificationEnabled => (this.UseBot ?? this.Bot.IsEnabled) ? this.Bot.IsEnabled : this.Webhooks.Count > 0;
}

/// <summary>The settings of the bot.</summary>
public class DiscordBotSettings
{
    /// <summary>Gets or sets the bot token.</summary>
    public string? Token { get; set; }

    /// <summary>Gets or sets the file of the server layout; null for the default layout.</summary>
    public string? LayoutFile { get; set; }

    /// <summary>Gets or sets the Discord server the bot posts to.</summary>
    public ulong? GuildId { get; set; }

    /// <summary>Gets or sets the channel per category; a missing one falls back to the layout.</summary>
    public Dictionary<DiscordChannelCategory, ulong> Channels { get; set; } = new();

    /// <summary>Gets or sets the channel whose topic shows the server status.</summary>
    public ulong? StatusChannelId { get; set; }

    /// <summary>Gets or sets how often the status is updated.</summary>
    public TimeSpan StatusUpdateInterval { get; set; } = TimeSpan.FromMinutes(5);

    /// <summary>Gets or sets whether the bot creates scheduled events for the game events.</summary>
    public bool CreateScheduledEvents { get; set; }

    /// <summary>Gets or sets the chat bridge settings.</summary>
    public DiscordChatBridgeSettings ChatBridge { get; set; } = new();

    /// <summary>Gets a value indicating whether a token is set.</summary>
    public bool IsEnabled => !string.IsNullOrWhiteSpace(this.Token);
}

/// <summary>The settings of the bridge between guild chats and Discord channels.</summary>
public class DiscordChatBridgeSettings
{
    /// <summary>Gets or sets which bindings are allowed.</summary>
    public DiscordGuildChatBindingMode BindingMode { get; set; } = DiscordGuildChatBindingMode.Both;

    /// <summary>Gets or sets the Discord servers guilds may bind to; empty for all.</summary>
    public List<ulong> AllowedDiscordServerIds { get; set; } = new();

    /// <summary>Gets or sets whether the bot creates the channels of hosted bindings.</summary>
    public bool AutoCreateHostedChannels { get; set; }

    /// <summary>Gets or sets whether Discord messages are forwarded into the game.</summary>
    public bool ReadMessages { get; set; }

    /// <summary>Gets or sets the longest forwarded message.</summary>
    public int MaximumMessageLength { get; set; } = 200;

    /// <summary>Gets or sets how many messages a channel forwards per minute.</summary>
    public int MaximumMessagesPerMinute { get; set; } = 20;
}
