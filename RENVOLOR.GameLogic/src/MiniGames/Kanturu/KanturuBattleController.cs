/*
 * Runs one Nightmare phase from start to finish. It starts waiting for the spawn, shows the phase
 * notice, and then shows the battle state, start message and monster count. Two background loops
 * then run alongside the wait for the phase result. Those loops share the spawned monster, the
 * last triggered health-phase number and a pause flag. Once the result arrives, both loops are
 * cancelled and awaited. The phase completion callback runs only when the phase was won.
 */
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Views.World;
using RENVOLOR.Pathfinding;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.MiniGames.Kanturu;

/// <summary>
/// Runs the Nightmare phase of a Kanturu battle: waits for the Nightmare to spawn, shows the
/// battle state and the start message, watches the Nightmare's health to trigger its health
/// phases, repeats its special attack, and waits for the phase result.  The game state is
/// reached through the delegates passed in by the event.
/// </summary>
internal sealed class KanturuBattleController : IKanturuPhase
{
    private readonly Func<KanturuPhaseDefinition, CancellationToken, Task> showPhaseNoticeAsync;
    private readonly Func<KanturuState, byte, ValueTask> showBattleStateAsync;
    private readonly Func<string, ValueTask> showGoldenAsync;
    private readonly Func<ValueTask> showMonsterCountAsync;
    private readonly Func<KanturuPhaseDefinition, CancellationToken, Task<bool>> waitForResultAsync;
    private readonly Func<KanturuPhaseDefinition, CancellationToken, Task> completePhaseAsync;
    private readonly Func<KanturuNightmareDefinition, CancellationToken, Task<Monster?>> waitForSpawnAsync;
    private readonly Func<Func<Player, Task>, ValueTask> forAllPlayersAsync;
    private readonly Func<byte, CancellationToken, Task> summonNightmareWaveAsync;
    private readonly ILogger logger;
    /// <summary>
    /// Read by both background loops. It is set once per run, after the spawn wait ends, and stays
    /// null if nothing spawned.
    /// </summary>
    private Monster? nightmareMonster;
    /// <summary>
    /// Number of the last triggered health phase, counted from 1; 0 means none. It is used to index
    /// HpPhases as reachedPhase - 1.
    /// </summary>
    private int currentHpPhase;
    /// <summary>
    /// Set to 1 while a health phase is running. Special attacks are skipped while it is set. It is
    /// written with Interlocked and read with Volatile because the two loops run on pool threads.
    /// </summary>
    private int stopTriggered;

    public KanturuBattleController(
        Func<KanturuPhaseDefinition, CancellationToken, Task> showPhaseNoticeAsync,
        Func<KanturuState, byte, ValueTask> showBattleStateAsync,
        Func<string, ValueTask> showGoldenAsync,
        Func<ValueTask> showMonsterCountAsync,
        Func<KanturuPhaseDefinition, CancellationToken, Task<bool>> waitForResultAsync,
        Func<KanturuPhaseDefinition, CancellationToken, Task> completePhaseAsync,
        Func<KanturuNightmareDefinition, CancellationToken, Task<Monster?>> waitForSpawnAsync,
        Func<Func<Player, Task>, ValueTask> forAllPlayersAsync,
        Func<byte, CancellationToken, Task> summonNightmareWaveAsync,
        ILogger logger)
    {
        this.showPhaseNoticeAsync = showPhaseNoticeAsync;
        this.showBattleStateAsync = showBattleStateAsync;
        this.showGoldenAsync = showGoldenAsync;
        this.showMonsterCountAsync = showMonsterCountAsync;
        this.waitForResultAsync = waitForResultAsync;
        this.completePhaseAsync = completePhaseAsync;
        this.waitForSpawnAsync = waitForSpawnAsync;
        this.forAllPlayersAsync = forAllPlayersAsync;
        this.summonNightmareWaveAsync = summonNightmareWaveAsync;
        this.logger = logger;
    }

    public KanturuPhaseKind Phase
        => KanturuPhaseKind.Nightmare;

    /// <summary>
    /// Runs the Nightmare phase and returns whether it was won.
    /// </summary>
    public async Task<bool> RunAsync(KanturuPhaseDefinition phase, CancellationToken cancellationToken)
    {
        // A phase without a Nightmare definition falls back to a default one instead of failing.
        KanturuNightmareDefinition nightmareDefinition = phase.Nightmare ?? new KanturuNightmareDefinition();
        // Resetting the per-run state lets a controller instance run the phase again without
        // carrying over a previous monster or phase number.
        this.currentHpPhase = 0;
        this.nightmareMonster = null;
        // A separate linked source lets the spawn wait be cancelled on its own timeout without
        // cancelling the whole battle token.
        CancellationTokenSource nightmareToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // The spawn wait starts before the notice is awaited, so it runs while the notice is
        // shown.
        Task<Monster?> nightmareSpawnTask = this.waitForSpawnAsync(nightmareDefinition, nightmareToken.Token);

        await this.showPhaseNoticeAsync(phase, cancellationToken).ConfigureAwait(false);
        try
        {
            // WaitAsync throws TimeoutException after SpawnTimeout. Cancelling the outer token
            // instead throws out of RunAsync.
            this.nightmareMonster = await nightmareSpawnTask.WaitAsync(nightmareDefinition.SpawnTimeout, cancellationToken).ConfigureAwait(false);
        }
        catch (TimeoutException)
        {
            // Logged below; the nightmare simply fights without its HP phases.  Cancel the
            // spawn wait and let it finish.
            await nightmareToken.CancelAsync().ConfigureAwait(false);
            // Awaiting the cancelled wait makes sure it has ended before the battle continues; its
            // cancellation exception is expected and ignored.
            try { await nightmareSpawnTask.ConfigureAwait(false); } catch (OperationCanceledException) { }
            this.nightmareMonster = null;
        }

        // Reached with null either after a timeout or when the spawn wait itself returned null.
        if (this.nightmareMonster is null)
        {
            this.logger.LogWarning("Kanturu: the Nightmare monster didn't spawn within {Timeout} - its health phases are disabled.", nightmareDefinition.SpawnTimeout);
        }

        await this.showBattleStateAsync(phase.State, nightmareDefinition.BattleDetailState).ConfigureAwait(false);
        await this.showGoldenAsync(phase.StartMessageKey).ConfigureAwait(false);
        await this.showMonsterCountAsync().ConfigureAwait(false);

        // The monitors are scoped to this one battle - cancelled as soon as its result is known.
        using CancellationTokenSource monitors = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // Task.Run lets both loops run alongside the result wait. If the token is already
        // cancelled, the task never starts.
        Task healthMonitor = Task.Run(() => this.MonitorNightmareHealthAsync(nightmareDefinition, monitors.Token), monitors.Token);
        Task specialAttackMonitor = Task.Run(() => this.MonitorSpecialAttacksAsync(nightmareDefinition, monitors.Token), monitors.Token);

        bool succeeded = await this.waitForResultAsync(phase, cancellationToken).ConfigureAwait(false);
        // The loops are cancelled and then awaited, so neither touches shared state after RunAsync
        // returns. The health loop ends with OperationCanceledException from Task.Delay, which is
        // swallowed here.
        await monitors.CancelAsync().ConfigureAwait(false);
        try { await healthMonitor.ConfigureAwait(false); } catch (OperationCanceledException) { }
        try { await specialAttackMonitor.ConfigureAwait(false); } catch (OperationCanceledException) { }

        // A lost phase returns without calling the completion callback.
        if (!succeeded)
        {
            return false;
        }

        await this.completePhaseAsync(phase, cancellationToken).ConfigureAwait(false);
        return true;
    }

    /// <summary>
    /// Checks the nightmare's health in regular intervals and triggers each health phase once
    /// its threshold has been reached.
    /// </summary>
    private async Task MonitorNightmareHealthAsync(KanturuNightmareDefinition nightmare, CancellationToken cancellationToken)
    {
        // Health phases are disabled when none are defined or the interval is not positive; a zero
        // interval would otherwise spin the loop.
        if (nightmare.HpPhases.Count == 0 || nightmare.HealthCheckInterval <= TimeSpan.Zero)
        {
            return;
        }

        while (!cancellationToken.IsCancellationRequested)
        {
            await Task.Delay(nightmare.HealthCheckInterval, cancellationToken).ConfigureAwait(false);

            if (Volatile.Read(ref this.stopTriggered) is not 0)
            {
                continue;
            }

            Monster? current = this.nightmareMonster;
            if (current is null || !current.IsAlive)
            {
                continue;
            }

            float maximumHealth = current.Attributes[Stats.MaximumHealth];
            // For example, 250 health out of 1000 maximum gives 25. A maximum of 0 or less is
            // treated as full health, so no phase triggers.
            float healthPercent = maximumHealth > 0f ? current.Health * 100f / maximumHealth : 100f;
            int reachedPhase = KanturuHpPhaseHelper.GetReachedPhase(nightmare.HpPhases, healthPercent);
            if (!KanturuHpPhaseHelper.IsNewPhase(reachedPhase, this.currentHpPhase))
            {
                continue;
            }

            // The number is stored before the trigger runs, so the same phase is not triggered
            // again even if the trigger returns early because the monster died.
            this.currentHpPhase = reachedPhase;
            // The trigger is awaited inside this loop, so health is not checked again until the
            // teleport, wave and message are finished.
            await this.TriggerHpPhaseAsync(current, nightmare, nightmare.HpPhases[reachedPhase - 1], cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Shows the nightmare's special attack to all players in regular intervals while it is
    /// alive and no health phase is running.
    /// </summary>
    private async Task MonitorSpecialAttacksAsync(KanturuNightmareDefinition nightmare, CancellationToken cancellationToken)
    {
        // A non-positive interval disables special attacks for this run.
        if (nightmare.SpecialAttackInterval <= TimeSpan.Zero)
        {
            return;
        }

        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                await Task.Delay(nightmare.SpecialAttackInterval, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancellation ends this loop quietly, unlike the health loop, which lets the
                // exception reach RunAsync.
                break;
            }

            Monster? current = this.nightmareMonster;
            if (current is null || !current.IsAlive)
            {
                // Stopping here means attacks do not resume for the rest of the battle. If nothing
                // spawned, the loop ends after its first interval.
                break;
            }

            // While a health phase is running, the attack is skipped and the loop keeps waiting
            // for the next interval.
            if (Volatile.Read(ref this.stopTriggered) is not 0)
            {
                continue;
            }

            // Every player is shown the skill animation with the Nightmare as source and no
            // target.
            await this.forAllPlayersAsync(
                player => player.InvokeViewPlugInAsync<IShowSkillAnimationPlugIn>(plugIn => plugIn.ShowSkillAnimationAsync(current, null, nightmare.SpecialAttackSkillNumber, true)).AsTask()).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Sends the Nightmare to its <see cref="KanturuNightmareHpPhase.TeleportTargetX"/> /
    /// <see cref="KanturuNightmareHpPhase.TeleportTargetY"/> spot, summons the phase's wave, and
    /// then shows its message.
    /// </summary>
    private async Task TriggerHpPhaseAsync(Monster nightmare, KanturuNightmareDefinition nightmareDefinition, KanturuNightmareHpPhase hpPhase, CancellationToken cancellationToken)
    {
        // A monster that is already dead neither sets the pause flag nor triggers the phase.
        if (!nightmare.IsAlive)
        {
            return;
        }

        // Pauses special attacks for the teleport, the wave and the message.
        Interlocked.Exchange(ref this.stopTriggered, 1);
        try
        {
            await Task.Delay(nightmareDefinition.TeleportDelay, cancellationToken).ConfigureAwait(false);
            // Also catches cancellation that arrives when TeleportDelay is zero.
            cancellationToken.ThrowIfCancellationRequested();

            // The monster can die during the delay, so life is checked again before it is moved.
            if (!nightmare.IsAlive)
            {
                return;
            }

            await nightmare.MoveAsync(new Point(hpPhase.TeleportTargetX, hpPhase.TeleportTargetY)).ConfigureAwait(false);
            // The monster can also die during the move; no wave or message follows its death.
            if (!nightmare.IsAlive)
            {
                return;
            }

            // The wave is optional. The monster count is refreshed only when a wave was summoned.
            if (hpPhase.SummonWaveNumber is { } waveNumber)
            {
                await this.summonNightmareWaveAsync(waveNumber, cancellationToken).ConfigureAwait(false);
                await this.showMonsterCountAsync().ConfigureAwait(false);
            }

            await this.showGoldenAsync(hpPhase.MessageKey).ConfigureAwait(false);
        }
        finally
        {
            // Clears the flag on every exit path, including early returns and cancellation, so
            // special attacks resume.
            Interlocked.Exchange(ref this.stopTriggered, 0);
        }
    }
}
