namespace RENVOLOR.GameLogic.CastleSiege.Actions;

/// <summary>
/// Decides who may administrate the defense structures of the castle.
/// </summary>
public static class CastleSiegeNpcAuthorization
{
    /// <summary>
    /// Determines whether the player is the master or the assistant master of the guild which owns the castle.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="context">The siege context.</param>
    /// <returns><c>true</c> if the player is an officer of the owner guild.</returns>
    public static async ValueTask<bool> IsOwnerOfficerAsync(Player player, CastleSiegeContext context)
    {
        if (!context.SiegeData.IsOccupied
            || context.SiegeData.OwnerGuildId is not { } ownerId
            || player.GuildStatus is not { Position: RENVOLOR.Interfaces.GuildPosition.GuildMaster or RENVOLOR.Interfaces.GuildPosition.AssistantMaster } status
            || context.Server is not IGameServerContext serverContext)
        {
            return false;
        }

        return await serverContext.GuildServer.GetPersistentGuildIdAsync(status.GuildId).ConfigureAwait(false) == ownerId;
    }
}
