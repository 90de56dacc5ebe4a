using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The guild membership of a player.
/// </summary>
public partial class Player
{
    /// <summary>
    /// Gets or sets the player who asked this guild master last to join its guild, until the master answers.
    /// </summary>
    public Player? LastGuildRequester { get; set; }

    /// <summary>
    /// Gets or sets the guild master who asked this guild master last for an alliance, until this one answers.
    /// </summary>
    public Player? LastAllianceRequester { get; set; }

    /// <summary>
    /// Loads the guild membership of the selected character and sets <see cref="GuildStatus"/>, with the guild
    /// server's id of the guild; <c>null</c> without guild, character or guild server.
    /// </summary>
    /// <returns>The task.</returns>
    public async ValueTask LoadGuildStatusAsync()
    {
        this.GuildStatus = null;
        if (this.SelectedCharacter is not { } character || this.GameContext is not IGameServerContext { GuildServer: { } guildServer })
        {
            return;
        }

        using var context = this.GameContext.PersistenceContextProvider.CreateNewGuildContext();
        if (await context.GetGuildMembershipAsync(character.Name).ConfigureAwait(false) is not { } membership)
        {
            return;
        }

        var member = await context.GetByIdAsync<GuildMember>(membership.CharacterId).ConfigureAwait(false);
        var guildId = await guildServer.GetGuildIdAsync(membership.GuildId).ConfigureAwait(false);
        this.GuildStatus = new GuildMemberStatus(guildId, member?.Status ?? GuildPosition.NormalMember);
    }
}
