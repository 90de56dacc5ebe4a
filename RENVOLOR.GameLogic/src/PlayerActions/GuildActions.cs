using System.ComponentModel;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.BannedWords;
using RENVOLOR.GameLogic.Views.Guild;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// The guild actions of a player: the creation of a guild, kept by the guild server of the game server, and the request to
/// join a guild master's guild with the master's answer, and the request of a guild master to join the alliance of another
/// with that one's answer.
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

    /// <summary>
    /// Asks the guild master of the name, who is in the game, to let the player join the guild, unless the player is in a
    /// guild or an <see cref="IGuildJoinRequestingPlugIn"/> cancels it.
    /// </summary>
    /// <param name="player">The player who asks.</param>
    /// <param name="guildMasterName">The name of the guild master.</param>
    /// <returns>The task.</returns>
    public async ValueTask RequestJoinAsync(Player player, string guildMasterName)
    {
        if (player.SelectedCharacter is null)
        {
            return;
        }

        if (player.GuildStatus is not null)
        {
            await player.ShowBlueMessageAsync("You are in a guild already.").ConfigureAwait(false);
            return;
        }

        if (player.GameContext.GetPlayerByCharacterName(guildMasterName) is not { GuildStatus.Position: GuildPosition.GuildMaster } guildMaster)
        {
            await player.ShowBlueMessageAsync($"{guildMasterName} is no guild master in the game.").ConfigureAwait(false);
            return;
        }

        var eventArgs = new CancelEventArgs();
        if (player.GameContext.PlugInManager.GetPlugInPoint<IGuildJoinRequestingPlugIn>() is { } plugIn)
        {
            await plugIn.GuildJoinRequestingAsync(player, guildMaster, eventArgs).ConfigureAwait(false);
        }

        if (eventArgs.Cancel)
        {
            return;
        }

        guildMaster.LastGuildRequester = player;
        await guildMaster.ShowBlueMessageAsync($"{player.Name} asks to join your guild.").ConfigureAwait(false);
    }

    /// <summary>
    /// Answers the request of the player of the name to join the guild master's guild: accepted, the guild server adds
    /// the player as a member; the player gets the answer through its <see cref="IGuildJoinResponsePlugIn"/>.
    /// </summary>
    /// <param name="guildMaster">The guild master who answers.</param>
    /// <param name="requesterName">The name of the player who asked.</param>
    /// <param name="accepted">Whether the master accepts.</param>
    /// <returns>The task.</returns>
    public async ValueTask AnswerJoinAsync(Player guildMaster, string requesterName, bool accepted)
    {
        if (guildMaster.LastGuildRequester is not { } requester || requester.Name != requesterName
            || guildMaster.GuildStatus is not { Position: GuildPosition.GuildMaster } status
            || guildMaster.GameContext is not IGameServerContext { GuildServer: { } guildServer })
        {
            return;
        }

        guildMaster.LastGuildRequester = null;
        var result = GuildRequestAnswerResult.Refused;
        if (accepted && requester is { GuildStatus: null, SelectedCharacter: { } character }
            && await guildServer.AddMemberAsync(status.GuildId, character.Id).ConfigureAwait(false))
        {
            requester.GuildStatus = new GuildMemberStatus(status.GuildId, GuildPosition.NormalMember);
            result = GuildRequestAnswerResult.Accepted;
        }

        await requester.InvokeViewPlugInAsync<IGuildJoinResponsePlugIn>(p => p.ShowGuildJoinResponseAsync(result)).ConfigureAwait(false);
        await guildMaster.ShowBlueMessageAsync($"{requesterName}'s request to join: {result}.").ConfigureAwait(false);
    }

    /// <summary>
    /// Asks the guild master of the name, who is in the game, to let the guild of the player, a guild master, join its
    /// alliance, unless an <see cref="IGuildRelationshipChangingPlugIn"/> cancels it.
    /// </summary>
    /// <param name="player">The guild master who asks.</param>
    /// <param name="guildMasterName">The name of the other guild master.</param>
    /// <returns>The task.</returns>
    public async ValueTask RequestAllianceAsync(Player player, string guildMasterName)
    {
        if (player.GuildStatus is not { Position: GuildPosition.GuildMaster } status)
        {
            await player.ShowBlueMessageAsync("Only a guild master asks for an alliance.").ConfigureAwait(false);
            return;
        }

        if (player.GameContext.GetPlayerByCharacterName(guildMasterName) is not { GuildStatus.Position: GuildPosition.GuildMaster } guildMaster
            || guildMaster.GuildStatus.GuildId == status.GuildId)
        {
            await player.ShowBlueMessageAsync($"{guildMasterName} is no master of another guild in the game.").ConfigureAwait(false);
            return;
        }

        var eventArgs = new CancelEventArgs();
        if (player.GameContext.PlugInManager.GetPlugInPoint<IGuildRelationshipChangingPlugIn>() is { } plugIn)
        {
            await plugIn.GuildRelationshipChangingAsync(player, guildMaster, GuildRelationshipType.Alliance, GuildRelationshipRequestType.Join, eventArgs).ConfigureAwait(false);
        }

        if (eventArgs.Cancel)
        {
            return;
        }

        guildMaster.LastAllianceRequester = player;
        await guildMaster.ShowBlueMessageAsync($"{player.Name} asks for an alliance.").ConfigureAwait(false);
    }

    /// <summary>
    /// Answers the alliance request of the guild master of the name: accepted, that one's guild joins the alliance of the
    /// answering master's guild. Both masters get the answer.
    /// </summary>
    /// <param name="guildMaster">The guild master who answers.</param>
    /// <param name="requesterName">The name of the guild master who asked.</param>
    /// <param name="accepted">Whether the master accepts.</param>
    /// <returns>The task.</returns>
    public async ValueTask AnswerAllianceAsync(Player guildMaster, string requesterName, bool accepted)
    {
        if (guildMaster.LastAllianceRequester is not { GuildStatus: { } requesterStatus } requester || requester.Name != requesterName
            || guildMaster.GuildStatus is not { Position: GuildPosition.GuildMaster } status
            || guildMaster.GameContext is not IGameServerContext { GuildServer: { } guildServer })
        {
            return;
        }

        guildMaster.LastAllianceRequester = null;
        var allied = accepted && await guildServer.JoinAllianceAsync(requesterStatus.GuildId, status.GuildId).ConfigureAwait(false);
        var answer = allied ? $"The alliance of {requesterName} and {guildMaster.Name} is made." : $"The alliance of {requesterName} and {guildMaster.Name} is refused.";
        await requester.ShowBlueMessageAsync(answer).ConfigureAwait(false);
        await guildMaster.ShowBlueMessageAsync(answer).ConfigureAwait(false);
    }
}
