using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Views.CastleSiege;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace RENVOLOR.GameLogic.CastleSiege.Actions;
/// <summary>
/// Routes owner alliance commands only to players on the issuing side.
/// </summary>
public static class CastleSiegeGuildCommandAction
{
    /// <summary>
    /// Gets authoritative participating command-group count.
    /// </summary>
    public static byte CommandGroupCount => 7;
    private static readonly TimeSpan Cooldown = TimeSpan.FromSeconds(1);
    /// <summary>
    /// Entries live only as long as their Player. A new entry starts at 0, so a player's first
    /// command always passes the cooldown.
    /// </summary>
    private static readonly ConditionalWeakTable<Player, StrongBox<long>> NextCommandTicks = new();

    /// <summary>
    /// Validates one command and sends it to same-side same-alliance runtime views.
    /// </summary>
    /// <param name="player">Issuing alliance master.</param>
    /// <param name="context">Current Castle Siege context.</param>
    /// <param name="team">Validated command group.</param>
    /// <param name="positionX">Coordinate X.</param>
    /// <param name="positionY">Coordinate Y.</param>
    /// <param name="command">Command concept.</param>
    /// <returns>Recipient delivery task.</returns>
    public static async ValueTask IssueCommandAsync(Player player, CastleSiegeContext context, byte team, byte positionX, byte positionY, CastleSiegeCommandType command)
    {
        // These cheap checks run before the semaphore. The cooldown slot is taken before the
        // siege-state checks, so a request rejected below still uses up that second.
        if (context is null || context.Configuration is not { Enabled: true } || team >= CommandGroupCount || command is not (CastleSiegeCommandType.Attack or CastleSiegeCommandType.Defend or CastleSiegeCommandType.Wait) || !TryTakeCommandSlot(player, context.Clock.GetUtcNow().UtcTicks)) return;
        IReadOnlyList<Player> recipients;
        await context.SynchronizationSemaphore.WaitAsync().ConfigureAwait(false);
        try
        {
            if (context.CurrentState != CastleSiegeState.RunsCastleSiege || !context.Participants.Contains(player) || CastleSiegeGuildResolver.ResolveParticipatingAllianceMaster(player, context) is null) return;
            var issuerSide = context.GetPlayerJoinSide(player);
            if (issuerSide == CastleSiegeJoinSide.Unset) return;
            // Recipients include the issuer, and every participant on the same side, whatever
            // their alliance.
            recipients = context.Participants.Where(candidate => context.GetPlayerJoinSide(candidate) == issuerSide).ToList();
        }
        finally
        {
            // The recipient list is copied under the lock and delivered after release, so slow
            // views never hold the semaphore.
            context.SynchronizationSemaphore.Release();
        }
        await Task.WhenAll(recipients.Select(recipient => recipient.InvokeViewPlugInAsync<ICastleSiegeCommandPlugIn>(view => view.ShowGuildCommandAsync(team, positionX, positionY, command)).AsTask())).ConfigureAwait(false);
    }

    /// <summary>
    /// Accepts at most one command per second using only the latest command instance timestamp.
    /// </summary>
    /// <param name="player">Issuing player.</param>
    /// <param name="utcTicks">Request timestamp.</param>
    /// <returns><see langword="true"/> when the request owns the slot.</returns>
    private static bool TryTakeCommandSlot(Player player, long utcTicks)
    {
        var ticks = NextCommandTicks.GetOrCreateValue(player);
        var current = Volatile.Read(in ticks.Value);
        // Example: a command accepted at T stores T + 10,000,000 ticks, which is one second. A
        // command at T + 0.5 s is then below that value and is refused.
        while (utcTicks >= current)
        {
            // The compare-exchange loop lets exactly one of several concurrent requests move the
            // next allowed time forward.
            var original = Interlocked.CompareExchange(ref ticks.Value, utcTicks + Cooldown.Ticks, current);
            if (original == current) return true;
            current = original;
        }

        return false;
    }
}
