using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// Follows the players who enter and leave the siege map while the siege runs: their participation time
/// starts and stops, and who enters gets the current state of the switches and the crown.
/// </summary>
[PlugIn]
[Display(Name = "Castle Siege map presence", Description = "Tracks the participation of the players who enter and leave the castle siege map.")]
[Guid("F16E10C5-4101-41A4-B2EF-ED4136709B50")]
public sealed class CastleSiegeMapPresencePlugIn : IObjectAddedToMapPlugIn, IObjectRemovedFromMapPlugIn
{
    /// <inheritdoc />
    public async ValueTask ObjectAddedToMapAsync(GameMap map, ILocateable addedObject)
    {
        if (addedObject is not Player player || GetRunningSiegeOf(player, map) is not { } context)
        {
            return;
        }

        CastleSiegeParticipantTracker.EnterMapSide(context, player, context.Clock.GetUtcNow().UtcDateTime);
        await CastleSiegeSwitchMechanics.SynchronizePlayerAsync(context, player).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public ValueTask ObjectRemovedFromMapAsync(GameMap map, ILocateable removedObject)
    {
        if (removedObject is Player player && GetRunningSiegeOf(player, map) is { } context)
        {
            CastleSiegeParticipantTracker.ExitMapSide(context, player, context.Clock.GetUtcNow().UtcDateTime);
        }

        return ValueTask.CompletedTask;
    }

    private static CastleSiegeContext? GetRunningSiegeOf(Player player, GameMap map) =>
        player.GetCastleSiegeContext() is { IsEventRunning: true } context
        && context.Configuration.CastleSiegeMapDefinition?.Number == map.Definition.Number
            ? context
            : null;
}
