using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.CastleSiege.Actions;

/// <summary>
/// Resolves the guilds of the players who take part in the siege.
/// </summary>
internal static class CastleSiegeGuildResolver
{
    /// <summary>
    /// Resolves the master guild of the player's alliance, when the player is the master of that guild
    /// and the alliance fights on a side of the running siege.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="context">The siege context.</param>
    /// <returns>The alliance master guild; <c>null</c> if the player is no participating alliance master.</returns>
    internal static CastleSiegeGuildReference? ResolveParticipatingAllianceMaster(Player player, CastleSiegeContext context)
    {
        if (player.GuildStatus is not { Position: RENVOLOR.Interfaces.GuildPosition.GuildMaster } status
            || context.GetParticipant(status.GuildId) is not { IsAllianceMaster: true } entry
            || entry.Side is CastleSiegeJoinSide.None or CastleSiegeJoinSide.Unset)
        {
            return null;
        }

        return new CastleSiegeGuildReference(entry.GuildId, entry.PersistentGuildId, entry.GuildName);
    }
}
