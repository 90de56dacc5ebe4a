// STAND-IN, not a Discord integration: see ../DiscordChannelCategory.cs.
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.Discord.ChatBridge;

/// <summary>Which guild chats may be bound to a Discord channel.</summary>
public enum DiscordGuildChatBindingMode
{
    /// <summary>Channels of the host's server and of the guilds' own servers.</summary>
    Both,

    /// <summary>Only channels of the host's server.</summary>
    HostedOnly,

    /// <summary>Only channels of the guilds' own servers.</summary>
    GuildOwnedOnly,
}

/// <summary>A guild chat bound to a Discord channel.</summary>
/// <param name="ChannelId">The Discord channel.</param>
/// <param name="ChannelName">The channel name; null when the bot cannot see it.</param>
/// <param name="ServerName">The Discord server of the channel.</param>
/// <param name="GuildName">The guild, if known.</param>
/// <param name="Scope">The guild or alliance chat.</param>
/// <param name="BoundBy">Who bound it.</param>
/// <param name="BoundAt">When it was bound (UTC).</param>
public sealed record DiscordChatBindingInfo(ulong ChannelId, string? ChannelName, string ServerName, string? GuildName, GuildChatScope Scope, string BoundBy, DateTime BoundAt);
