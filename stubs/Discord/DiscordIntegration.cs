// STAND-IN, not a Discord integration: see DiscordChannelCategory.cs. The integration never starts a
// bot: it has none, so nothing is linked and every test post answers "not connected". The posts it was
// asked for are kept, so a caller can read back what would have been sent.
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Text;
using RENVOLOR.Discord.ChatBridge;
using RENVOLOR.Discord.Provisioning;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Discord;

/// <summary>The outcome of a test post.</summary>
public enum DiscordTestOutcome
{
    /// <summary>Posted.</summary>
    Sent,

    /// <summary>Not posted: nothing is connected.</summary>
    NotConnected,

    /// <summary>No channel or webhook is set for the category.</summary>
    NoChannel,

    /// <summary>Posting failed.</summary>
    Error,
}

/// <summary>What keeps the bot from running.</summary>
public enum DiscordBotProblem
{
    /// <summary>Nothing.</summary>
    None,

    /// <summary>Discord refused the token.</summary>
    TokenRejected,

    /// <summary>A privileged intent is not enabled for the bot.</summary>
    IntentNotEnabled,

    /// <summary>The bot did not start.</summary>
    StartFailed,
}

/// <summary>The result of a test post.</summary>
/// <param name="Outcome">The outcome.</param>
/// <param name="Detail">What went wrong, if anything.</param>
public sealed record DiscordTestResult(DiscordTestOutcome Outcome, string? Detail = null);

/// <summary>A text channel of the Discord server.</summary>
/// <param name="Id">The channel id.</param>
/// <param name="Name">The channel name.</param>
/// <param name="CategoryName">The channel category it stands in, if any.</param>
public sealed record DiscordChannelOption(ulong Id, string Name, string? CategoryName = null);

/// <summary>A Discord server the bot is on.</summary>
/// <param name="Id">The server id.</param>
/// <param name="Name">The server name.</param>
public sealed record DiscordServerOption(ulong Id, string Name);

/// <summary>The Discord integration of the host: its settings and its bot.</summary>
public sealed class DiscordIntegration : INotifyPropertyChanged
{
    private readonly ConcurrentQueue<(DiscordChannelCategory Category, string Text)> _posts = new();

    /// <summary>Initializes a new instance of the <see cref="DiscordIntegration"/> class.</summary>
    public DiscordIntegration(DiscordSettings settings) => this.Settings = settings;

    /// <inheritdoc />
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>Gets the settings in effect.</summary>
    public DiscordSettings Settings { get; private set; }

    /// <summary>Gets the error of the settings in effect, if any.</summary>
    public string? SettingsError { get; private set; }

    /// <summary>Gets the bot; the stand-in has none.</summary>
    public DiscordBot? Bot => null;

    /// <summary>Gets the test posts asked for so far, oldest first.</summary>
    public IReadOnlyCollection<(DiscordChannelCategory Category, string Text)> Posts => this._posts.ToArray();

    /// <summary>Takes over new settings.</summary>
    public Task ApplySettingsAsync() => this.ApplySettingsAsync(this.Settings);

    /// <summary>Takes over new settings.</summary>
    public Task ApplySettingsAsync(DiscordSettings settings)
    {
        this.Settings = settings;
        this.SettingsError = null;
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Settings)));
        return Task.CompletedTask;
    }

    /// <summary>Asks for a test post in the channel of <paramref name="category"/>; the stand-in records it and answers not connected.</summary>
    public Task<DiscordTestResult> SendTestMessageAsync(DiscordChannelCategory category, CancellationToken cancellationToken)
    {
        this._posts.Enqueue((category, "Test message of the " + category + " notifications."));
        return Task.FromResult(new DiscordTestResult(DiscordTestOutcome.NotConnected));
    }
}

/// <summary>The Discord bot of the integration. The stand-in never creates one.</summary>
public sealed class DiscordBot
{
    private DiscordBot()
    {
    }

    /// <summary>Gets the state of the connection.</summary>
    public ServerState ServerState => ServerState.Stopped;

    /// <summary>Gets the number of Discord servers the bot is on.</summary>
    public int CurrentConnections => 0;

    /// <summary>Gets the name of the bot user.</summary>
    public string UserName => string.Empty;

    /// <summary>Gets what keeps the bot from running.</summary>
    public DiscordBotProblem Problem => DiscordBotProblem.None;

    /// <summary>Gets the server the bot posts to.</summary>
    public ulong? RoutingServerId => null;

    /// <summary>Gets the text channels of the server the bot posts to.</summary>
    public IReadOnlyList<DiscordChannelOption> GetTextChannels() => [];

    /// <summary>Gets the Discord servers the bot is on.</summary>
    public IReadOnlyList<DiscordServerOption> GetDiscordServers() => [];

    /// <summary>Gets the guild chats bound to a channel.</summary>
    public Task<IReadOnlyList<DiscordChatBindingInfo>> GetChatBindingsAsync() => Task.FromResult<IReadOnlyList<DiscordChatBindingInfo>>([]);

    /// <summary>Removes the binding of a channel.</summary>
    public Task<bool> RemoveChatBindingAsync(ulong channelId) => Task.FromResult(false);

    /// <summary>Checks the server the bot posts to.</summary>
    public Task<DiscordServerCheck?> CheckDiscordServerAsync() => Task.FromResult<DiscordServerCheck?>(null);

    /// <summary>Creates the roles and channels of the layout on a server.</summary>
    public Task<DiscordProvisioningResult?> SetUpDiscordServerAsync(ulong serverId) => Task.FromResult<DiscordProvisioningResult?>(null);
}

/// <summary>Reads a bot token.</summary>
public static class DiscordBotToken
{
    /// <summary>The permissions the bot asks for: manage channels, view channels, send messages, embed links, read history, manage roles and events.</summary>
    private const ulong Permissions = (1UL << 4) | (1UL << 10) | (1UL << 11) | (1UL << 14) | (1UL << 16) | (1UL << 28) | (1UL << 33);

    /// <summary>Gets the application id a token starts with (its first part is the id in base64); null when it has none.</summary>
    public static string? GetApplicationId(string? token)
    {
        var first = token?.Split('.')[0];
        if (string.IsNullOrWhiteSpace(first))
        {
            return null;
        }

        var base64 = first.Replace('-', '+').Replace('_', '/');
        base64 = base64.PadRight(base64.Length + ((4 - (base64.Length % 4)) % 4), '=');
        var bytes = new byte[base64.Length];
        if (!Convert.TryFromBase64String(base64, bytes, out var length))
        {
            return null;
        }

        var id = Encoding.ASCII.GetString(bytes, 0, length);
        return id.Length is > 0 and <= 20 && id.All(char.IsAsciiDigit) ? id : null;
    }

    /// <summary>Creates the link which invites the bot of an application to a server.</summary>
    public static string CreateInviteUrl(string applicationId)
        => $"https://discord.com/oauth2/authorize?client_id={Uri.EscapeDataString(applicationId)}&scope=bot%20applications.commands&permissions={Permissions}";
}

/// <summary>Where the posts of a category go.</summary>
public static class DiscordDeliveryRoute
{
    /// <summary>Gets the channel the bot posts to, or else the webhook; both null when the category has no way out.</summary>
    public static (ulong? ChannelId, string? Webhook) Resolve(DiscordSettings settings, DiscordBot? bot, DiscordChannelCategory category)
    {
        bool useBot = settings.UseBot ?? settings.Bot.IsEnabled;
        if (useBot && bot is not null && settings.Bot.Channels.TryGetValue(category, out var channelId))
        {
            return (channelId, null);
        }

        return (null, settings.Webhooks.TryGetValue(category, out var webhook) && !string.IsNullOrWhiteSpace(webhook) ? webhook : null);
    }
}
