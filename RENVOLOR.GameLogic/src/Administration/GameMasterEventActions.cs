/*
 * Starts or restarts a scheduled mini game for a game context under a per-context AsyncLock, which
 * is held for the whole check-and-start sequence. Gates is a ConditionalWeakTable, so each lock is
 * created on first use and lives only as long as its context. StartAsync rejects undefined types,
 * missing or disabled starters, stale previews and running events without restart. It then
 * disposes the running games and forces the start.
 */
using System.Runtime.CompilerServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.Interfaces;
using Nito.AsyncEx;

namespace RENVOLOR.GameLogic.Administration;

/// <summary>Synchronizes GM event controls with the periodic schedule plugin.</summary>
public static class GameMasterEventActions
{
    private static readonly ConditionalWeakTable<IGameContext, AsyncLock> Gates = new();

    public static async ValueTask<GameServerAdminResult> StartAsync(
        IGameContext context,
        MiniGameType type,
        bool restart,
        CancellationToken cancellationToken,
        LiveEventInfo? expectedEvent = null)
    {
        using IDisposable gate = await Gates.GetValue(
            context,
            _ => new AsyncLock()).LockAsync(cancellationToken).ConfigureAwait(false);
        var starter = context.PlugInManager
            .GetStrategy<MiniGameType, IPeriodicMiniGameStartPlugIn>(type);
        if (!Enum.IsDefined(type) || starter is null || !starter.IsEnabledOn(context))
        {
            return new(
                false,
                "This event is not active or is disabled on this game server. Check events_schedule.");
        }
        // Any difference from the preview rejects the start. For example, a preview of 12
        // participants against 13 now fails, as do a changed type name, a disabled event or a
        // changed active state.
        if (expectedEvent is not null &&
            (expectedEvent.Type != type.ToString() ||
             !expectedEvent.Enabled ||
             expectedEvent.Active != starter.IsEventActive(context) ||
             expectedEvent.Participants != GetParticipantCount(context, type)))
        {
            return new(
                false,
                "The event changed after the preview. Request and approve a new preview.");
        }
        if (starter.IsEventActive(context) && !restart)
        {
            return new(
                false,
                "An event is already running. Use restart=true explicitly to remove its players and restart it.");
        }
        // Running games are disposed before ForceStart, so a restart first removes their players.
        await starter.DisposeRunningGamesAsync(context).ConfigureAwait(false);
        starter.ForceStart();
        return GameServerAdminResult.Success;
    }

    /// <summary>
    /// Sums the player counts over all running games of the type; having no running games gives 0.
    /// </summary>
    internal static int GetParticipantCount(IGameContext context, MiniGameType type) =>
        context.MiniGames.GetRunningMiniGames(type).Sum(game => game.PlayerCount);
}
