/*
 * Shows the castle owner's officers the defense structures of one monster type. It sends the list
 * to the player's view and also returns it.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Views.CastleSiege;

namespace RENVOLOR.GameLogic.CastleSiege.Actions;

/// <summary>
/// Отображает защитные сооружения выбранного типа владельцу.
/// </summary>
public static class CastleSiegeNpcListAction
{
    /// <summary>
    /// Отправляет игроку и возвращает защитные сооружения выбранного типа.
    /// </summary>
    public static async ValueTask<IReadOnlyList<CastleSiegeNpcInfo>> ShowDefenseStructuresAsync(
        Player player,
        CastleSiegeContext context,
        short monsterNumber)
    {
        // The officer check runs only when the configuration is enabled, because &&
        // short-circuits, so a null context never reaches it.
        var canShow = context?.Configuration is { Enabled: true }
            && await CastleSiegeNpcAuthorization.IsOwnerOfficerAsync(player, context).ConfigureAwait(false);
        // Callers who fail the check get an empty array instead of an error, and their view still
        // receives that empty list.
        var npcs = canShow
            ? await context.NpcController.GetDefenseStructureSnapshotAsync(monsterNumber).ConfigureAwait(false)
            : Array.Empty<CastleSiegeNpcInfo>();
        await player.InvokeViewPlugInAsync<ICastleSiegeNpcListPlugIn>(
            view => view.ShowNpcListAsync(npcs)).ConfigureAwait(false);
        return npcs;
    }
}
