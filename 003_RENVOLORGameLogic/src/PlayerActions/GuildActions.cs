using System.ComponentModel;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.BannedWords;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// The guild actions of a player: the creation of a guild, kept by the guild server of the game server.
/// </summary>
public class GuildActions
{
    /// <summary>
    /// Creates a guild of the name with the player as its master, unless the player is in a guild, an
    /// <see cref="IGuildCreatingPlugIn"/> cancels it, the banned words refuse the name or a guild has the name.
    /// </summary>
    /// <param name="player">The player who creates the guild.</param>
    /// <param name="name">The name of the guild.</param>
    /// <returns>The task.</returns>
    public async ValueTask CreateGuildAsync(Player player, string name)
    {
        if (player.SelectedCharacter is not { } character || player.GameContext is not IGameServerContext { GuildServer: { } guildServer } || string.IsNullOrWhiteSpace(name))
        {
            return;
        }

        if (player.GuildStatus is not null)
        {
            await player.ShowBlueMessageAsync("You are in a guild already.").ConfigureAwait(false);
            return;
        }

        var eventArgs = new CancelEventArgs();
        if (player.GameContext.PlugInManager.GetPlugInPoint<IGuildCreatingPlugIn>() is { } plugIn)
        {
            await plugIn.GuildCreatingAsync(player, eventArgs).ConfigureAwait(false);
        }

        if (eventArgs.Cancel || !await BannedWordsPlugIn.IsGuildNameAllowedAsync(player, name).ConfigureAwait(false))
        {
            return;
        }

        using (var context = player.GameContext.PersistenceContextProvider.CreateNewGuildContext())
        {
            if (await context.GuildWithNameExistsAsync(name).ConfigureAwait(false))
            {
                await player.ShowBlueMessageAsync($"A guild named {name} exists already.").ConfigureAwait(false);
                return;
            }
        }

        var guildId = await guildServer.CreateGuildAsync(name, character.Id).ConfigureAwait(false);
        player.GuildStatus = new GuildMemberStatus(guildId, GuildPosition.GuildMaster);
        await player.ShowBlueMessageAsync($"Guild {name} created.").ConfigureAwait(false);
    }
}
