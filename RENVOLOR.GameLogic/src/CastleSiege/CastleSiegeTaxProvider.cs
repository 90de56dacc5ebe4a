namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// Answers the questions of the castle's taxes: who belongs to the castle owner and what the hunt zone costs.
/// </summary>
public sealed class CastleSiegeTaxProvider
{
    /// <summary>
    /// The maximum hunt tax.
    /// </summary>
    public const int MaximumHuntTax = 300000;

    /// <summary>
    /// The base entrance fee of the hunt zone.
    /// </summary>
    private const int HuntZoneBaseFee = 300000;

    /// <summary>
    /// Gets the base entrance fee of the hunt zone.
    /// </summary>
    /// <returns>The fee.</returns>
    public static int GetHuntZoneBaseFee() => HuntZoneBaseFee;

    /// <summary>
    /// Determines whether the player is the master of the guild which owns the castle.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="context">The siege context.</param>
    /// <returns><c>true</c> if the player is the owner guild master.</returns>
    public async ValueTask<bool> IsOwnerGuildMasterAsync(Player player, CastleSiegeContext context) =>
        player.GuildStatus is { Position: RENVOLOR.Interfaces.GuildPosition.GuildMaster }
        && await this.IsOwnerGuildMemberAsync(player, context).ConfigureAwait(false);

    /// <summary>
    /// Determines whether the player is a member of the castle owner's guild or of a guild of its alliance.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="context">The siege context.</param>
    /// <returns><c>true</c> if the player belongs to the castle owner.</returns>
    public async ValueTask<bool> IsCastleOwnerMemberAsync(Player player, CastleSiegeContext context)
    {
        if (await this.IsOwnerGuildMemberAsync(player, context).ConfigureAwait(false))
        {
            return true;
        }

        var ownerSide = context.GetOwnerGuildEntry()?.Side;
        return ownerSide is not null && player.GuildStatus is { } status && context.GetParticipant(status.GuildId)?.Side == ownerSide;
    }

    private async ValueTask<bool> IsOwnerGuildMemberAsync(Player player, CastleSiegeContext context)
    {
        if (!context.SiegeData.IsOccupied
            || context.SiegeData.OwnerGuildId is not { } ownerId
            || player.GuildStatus is not { } status
            || context.Server is not IGameServerContext serverContext)
        {
            return false;
        }

        return await serverContext.GuildServer.GetPersistentGuildIdAsync(status.GuildId).ConfigureAwait(false) == ownerId;
    }
}
