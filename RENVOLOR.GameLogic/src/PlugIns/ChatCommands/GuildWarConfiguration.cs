namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// The configuration of the <see cref="GuildWarChatCommandPlugIn"/>.
/// </summary>
public sealed class GuildWarConfiguration
{
    /// <summary>
    /// Gets or sets how long a guild war lasts.
    /// </summary>
    public TimeSpan Duration { get; set; } = TimeSpan.FromMinutes(5);
}
