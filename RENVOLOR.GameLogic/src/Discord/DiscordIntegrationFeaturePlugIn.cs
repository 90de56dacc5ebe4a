using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.Discord;

/// <summary>
/// The game's side of the Discord integration: while it is active and configured, the server offers its players a
/// Discord link. Discord itself is an outside service (see the stand-in RENVOLOR.Discord).
/// </summary>
[PlugIn]
[Guid("4B0D7E52-93A1-4C6F-8E2B-D51A3C7F9E08")]
public class DiscordIntegrationFeaturePlugIn : IFeaturePlugIn, ISupportCustomConfiguration<DiscordIntegrationConfiguration>
{
    public DiscordIntegrationConfiguration? Configuration { get; set; }

    /// <summary>The configuration of the integration; <c>null</c> when the plug-in is not active or not configured.</summary>
    public static DiscordIntegrationConfiguration? GetConfiguration(IGameContext gameContext)
        => gameContext.FeaturePlugIns.GetPlugIn<DiscordIntegrationFeaturePlugIn>()?.Configuration;
}

/// <summary>The settings of the Discord integration on a game server.</summary>
public class DiscordIntegrationConfiguration
{
    /// <summary>The invitation to the Discord server that players are offered.</summary>
    public string? InviteUrl { get; set; }
}
