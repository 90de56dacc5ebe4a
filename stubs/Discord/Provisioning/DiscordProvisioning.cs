// STAND-IN, not a Discord integration: see ../DiscordChannelCategory.cs.
namespace RENVOLOR.Discord.Provisioning;

/// <summary>The state of the role linked players get.</summary>
public enum DiscordRoleState
{
    /// <summary>The role exists and the bot can give it.</summary>
    Ok,

    /// <summary>The role does not exist.</summary>
    Missing,

    /// <summary>The role stands above the bot's own, so the bot cannot give it.</summary>
    AboveBot,
}

/// <summary>What setting up a server did.</summary>
/// <param name="Created">The roles and channels created.</param>
/// <param name="Adopted">The ones which existed and were taken over.</param>
/// <param name="Failed">The ones which failed, with the reason.</param>
/// <param name="PublicCategories">The categories everyone sees.</param>
public sealed record DiscordProvisioningResult(
    IReadOnlyList<string> Created, IReadOnlyList<string> Adopted, IReadOnlyList<(string, string)> Failed, IReadOnlyList<string> PublicCategories);

/// <summary>What a check of a server found.</summary>
/// <param name="ServerName">The server name.</param>
/// <param name="MissingPermissions">The permissions the bot lacks.</param>
/// <param name="LinkedRole">The state of the linked players' role.</param>
/// <param name="CategoriesWithoutChannel">The categories without a channel.</param>
/// <param name="HasStatusChannel">Whether the status channel exists.</param>
public sealed record DiscordServerCheck(
    string ServerName, IReadOnlyList<string> MissingPermissions, DiscordRoleState LinkedRole, IReadOnlyList<DiscordChannelCategory> CategoriesWithoutChannel, bool HasStatusChannel);
