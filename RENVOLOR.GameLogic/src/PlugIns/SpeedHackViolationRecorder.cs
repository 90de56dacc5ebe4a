/*
 * Records speed-hack alerts for a player and applies the sanction they call for. RecordAsync drops
 * alerts that arrive inside the debounce period and adds each accepted alert to the state's queue.
 * It then removes queued alerts older than the history window and asks ViolationPolicy for a
 * sanction based on how many remain. All state changes happen under the state's Lock, and saving,
 * disconnecting and messaging are awaited only after the lock is released.
 */
namespace RENVOLOR.GameLogic.PlugIns;

using RENVOLOR.DataModel.Entities;
using Microsoft.Extensions.Logging;

internal sealed class SpeedHackViolationRecorder(
    TimeProvider timeProvider)
{
    /// <summary>
    /// Returns the number of queued alerts as of the last trim, because entries are removed only
    /// inside RecordAsync.
    /// </summary>
    public int GetWarningCount(SpeedHackState state)
    {
        lock (state.Lock)
        {
            return state.AlertTimes.Count;
        }
    }

    /// <summary>
    /// Clearing the last alert time lets the next RecordAsync call pass the debounce check at once.
    /// </summary>
    public void ResetDebounce(SpeedHackState state)
    {
        lock (state.Lock)
        {
            state.LastAlertTimestamp = null;
        }
    }

    public async ValueTask RecordAsync(
        Player player,
        SpeedHackState state,
        SpeedHackDetectConfiguration config,
        SpeedHackViolationSeverity severity)
    {
        var now = timeProvider.GetTimestamp();
        ViolationPolicy.Sanction sanction;

        lock (state.Lock)
        {
            var lastAlert = state.LastAlertTimestamp;
            // If there is no earlier alert, MaxValue makes the debounce check pass.
            var sinceLastAlert = lastAlert.HasValue
                ? timeProvider.GetElapsedTime(lastAlert.Value, now)
                : TimeSpan.MaxValue;

            // With AlertDebounceSeconds 5, an alert 3 seconds after the last accepted one returns
            // here without being counted or sanctioned.
            if (sinceLastAlert < TimeSpan.FromSeconds(config.AlertDebounceSeconds))
            {
                return;
            }

            state.LastAlertTimestamp = now;
            state.AlertTimes.Enqueue(now);

            // The queue is in time order, so trimming stops at the first entry inside the window.
            // For example, with WarningHistoryHours 1, an alert 61 minutes old is dropped and one
            // 59 minutes old stays.
            while (state.AlertTimes.Count > 0 &&
                   timeProvider.GetElapsedTime(state.AlertTimes.Peek(), now) > TimeSpan.FromHours(config.WarningHistoryHours))
            {
                state.AlertTimes.Dequeue();
            }

            player.Logger.LogWarning(
                "Speedhack warning issued for player {0}. Total warnings in last hour: {1}",
                player.Name,
                state.AlertTimes.Count);

            sanction = ViolationPolicy.DecideSanction(
                config,
                state.AlertTimes.Count,
                CanPunish(player),
                player.Account is not null);
            if (sanction.BanAccount && player.Account is { } account)
            {
                player.Logger.LogError(
                    "Player {0} exceeded speedhack warning limit. Banning account {1} and disconnecting.",
                    player.Name,
                    account.LoginName);
                account.State = AccountState.Halted;
            }
        }

        // The halted account state is saved before the player is disconnected.
        if (sanction.BanAccount)
        {
            await player.SaveProgressAsync().ConfigureAwait(false);
        }

        if (sanction.BanAccount || sanction.DisconnectPlayer)
        {
            await player.DisconnectAsync().ConfigureAwait(false);
        }
        else if (sanction.WarnPlayer)
        {
            await player.ShowLocalizedBlueMessageAsync("SpeedHackWarning").ConfigureAwait(false);
        }
    }

    /// <summary>
    /// A player is exempt when the account is Online, Joining or Channeling, or when the character
    /// has PlayerKillWarning status. A null account or character does not make the player exempt.
    /// </summary>
    private static bool CanPunish(Player player)
    {
        var state = player.Account?.State;
        var exemptAccount = state is AccountState.Online or AccountState.Joining or AccountState.Channeling;
        var exemptCharacter = player.SelectedCharacter?.CharacterStatus == CharacterStatus.PlayerKillWarning;
        return !exemptAccount && !exemptCharacter;
    }
}
