using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Keeps track of a single player's walking steps that the server itself executes, and
/// decides whether that pace obeys the configured walk speed.
/// </summary>
/// <remarks>
/// The check measures the walk speed from the server-executed steps: each step's time
/// budget is derived from its distance and the step delay the server used, and the
/// player's pace over the configured window is the sum of those budgets.
/// The window runs on monotonic timestamps, independent of the system clock.
/// </remarks>
internal sealed class WalkSpeedCheck
{
    private readonly TimeProvider _timeProvider;

    public WalkSpeedCheck(TimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
    }

    /// <summary>
    /// Records a walking step that the server has itself executed.
    /// </summary>
    /// <param name="player">The player that took the step.</param>
    /// <param name="state">The player's speed hack state.</param>
    /// <param name="config">The configuration.</param>
    /// <param name="step">The walking step that the server executed.</param>
    /// <param name="stepDelay">The step delay the server used to walk the player.</param>
    public void RecordStep(Player player, SpeedHackState state, SpeedHackDetectConfiguration config,
        WalkingStep step, TimeSpan stepDelay)
    {
        // Leaving the window empty here means steps taken inside a safezone never count once the
        // player walks out.
        if (player.IsAtSafezone())
        {
            // No walk speed penalties nor suspicion in safezone.

            Reset(state);

            return;
        }

        var distance = step.From.EuclideanDistanceTo(step.To);
        // A zero-length step adds neither cost nor a sample.
        if (distance <= 0)
        {
            return;
        }

        // The step delay is taken as the pace of the whole step and split per tile inside.
        var expectedMs = WalkSpeedValidator.GetExpectedTimeMs(distance, stepDelay);

        var windowSeconds = WalkSpeedValidator.ResolveWindowSeconds(config.WalkSpeedWindowSeconds);
        var windowMs = windowSeconds * 1000.0;

        // Both ends of the window run on a monotonic timer, immune from the system
        // clock.
        var now = _timeProvider.GetTimestamp();
        // Timestamps become milliseconds since the timer's origin. Evaluate converts the same way,
        // so both sides of the window share one scale.
        var nowMs = _timeProvider.GetElapsedTime(0, now).TotalMilliseconds;

        // Adding and resetting the window go through the state's lock.
        lock (state.Lock)
        {
            state.WalkWindow.Add(nowMs, expectedMs, windowMs);
        }
    }

    /// <summary>
    /// Forgets the window of walking steps, e.g. when the player is in a safezone.
    /// </summary>
    /// <param name="state">The player's speed hack state.</param>
    public void Reset(SpeedHackState state)
    {
        lock (state.Lock)
        {
            state.ResetWalk();
        }
    }

    /// <summary>
    /// Decides whether the player's pace over the window obeys the configured walk speed.
    /// The step budgets accrued within the window are judged against the window length plus
    /// the configured tolerance, scaled by the player's step delay. When the walk speed is
    /// not enforced, a violation is only logged.
    /// </summary>
    /// <remarks>
    /// Once all steps age out of the window, their accrued cost no longer counts, so a
    /// player idling for a moment starts over on the next request.
    /// </remarks>
    /// <param name="player">The player being checked.</param>
    /// <param name="config">The configuration.</param>
    /// <param name="state">The player's speed hack state.</param>
    /// <param name="now">The monotonic timestamp of the walking request.</param>
    /// <returns>The severity of the violation, <see cref="SpeedHackViolationSeverity.None"/>
    /// when the player's pace conforms; and whether walking is to be allowed.</returns>
    public (SpeedHackViolationSeverity Severity, bool WalkIsAllowed) Evaluate(Player player,
        SpeedHackDetectConfiguration config, SpeedHackState state, long now)
    {
        // Decay the score accrued by the previous violations.
        var halfLifeMinutes = ViolationPolicy.ResolveHalfLifeMinutes(config.ViolationScoreHalfLifeMinutes);
        // Without a previous stamp, nothing decays.
        var elapsedSinceLastViolation = state.LastScoreUpdateTimestamp is { } last
            ? _timeProvider.GetElapsedTime(last, now)
            : TimeSpan.Zero;

        state.ViolationScore = ViolationPolicy.DecayScore(
            state.ViolationScore, elapsedSinceLastViolation, halfLifeMinutes);
        // The stamp is set on every evaluation, not only on violations, so each call decays just
        // the gap since the previous one. Chained decays multiply to the same total.
        state.LastScoreUpdateTimestamp = now;

        var stepDelayMs = player.StepDelay.TotalMilliseconds;
        var windowMs = WalkSpeedValidator.ResolveWindowSeconds(config.WalkSpeedWindowSeconds) * 1000.0;
        // With a tolerance of 1000 ms and a step delay of 600 ms, the tolerance becomes 2000 ms.
        var toleranceMs = GetToleranceMs(config, stepDelayMs);
        var nowMs = _timeProvider.GetElapsedTime(0, now).TotalMilliseconds;

        // With a 15 s window and a 2000 ms tolerance, the cost may reach 17000 ms before a
        // violation.
        var verdict = WalkSpeedValidator.Evaluate(state.WalkWindow.GetCost(nowMs, windowMs), windowMs, toleranceMs);
        if (!verdict.IsViolation)
        {
            return (SpeedHackViolationSeverity.None, WalkIsAllowed: true);
        }

        // Start a fresh window once violated, so repeated walking requests do not keep
        // penalizing the player for the same burst of speed.
        state.WalkWindow.Clear();

        // The window was cleared above even when only observing, so one burst is logged once.
        if (!config.EnforceWalkSpeed)
        {
            // When speedhack detection is enabled but the walk speed is not enforced, the
            // server just observes the player's pace without penalizing the player.
            player.Logger.LogInformation(
                "Walk pace observation for player {0}: server-executed walk steps take " +
                "at least {1:F0}ms within the last {2:F0}ms, exceeding the budget of " +
                "{3:F0}ms (including a tolerance of {4:F0}ms), overshoot {5:F0}ms. Walk " +
                "speed enforcement is disabled; movement is accepted.",
                player.Name, verdict.ExpectedTimeMs, windowMs, verdict.BudgetMs, toleranceMs,
                verdict.OvershootMs);

            return (SpeedHackViolationSeverity.None, WalkIsAllowed: true);
        }

        // Walking is allowed on every path here; only the severity carries the verdict.
        return (PenalizeViolation(player, config, state, windowMs, toleranceMs, verdict), WalkIsAllowed: true);
    }

    /// <summary>
    /// Penalizes the player for a mismatch between the position it claims and the position
    /// the server has tracked.
    /// </summary>
    /// <param name="player">The player being checked.</param>
    /// <param name="config">The configuration.</param>
    /// <param name="state">The player's speed hack state.</param>
    /// <param name="offset">How far, in tiles, the claimed position is from the tracked
    /// position.</param>
    /// <returns>The severity of the penalization.</returns>
    public SpeedHackViolationSeverity PenalizePositionMismatch(Player player,
        SpeedHackDetectConfiguration config, SpeedHackState state, double offset)
    {
        // A negative configured offset counts as zero. An offset equal to the threshold still
        // passes.
        var threshold = Math.Max(0, config.MaxAllowedWalkStartOffset);
        if (offset <= threshold)
        {
            return SpeedHackViolationSeverity.None;
        }

        // The offset beyond the allowed one is the overshoot.
        state.ViolationScore += ViolationPolicy.WeighViolation(offset - threshold, threshold);
        // The score already includes this violation. With a threshold of 2 and an offset of 5, it
        // adds 1 + 3/2 = 2.5.
        player.Logger.LogWarning(
            "Speedhack detected on walk for player {0}: client position is {1:F1} tiles " +
            "away from the server position, exceeding the allowed offset of {2}. Score: {3:F2}.",
            player.Name, offset, threshold, state.ViolationScore);

        // When speedhack detection is enabled but the penalization is not enabled, the
        // server just observes the player without punishing.
        if (config.ObserveOnly)
        {
            // The score was raised before this return, so it keeps accruing and decaying while
            // only observing.
            return SpeedHackViolationSeverity.None;
        }

        return GetSeverity(config, state);
    }

    /// <summary>
    /// The configured tolerance applies at the normal 300 ms step delay and scales linearly with
    /// the player's delay.
    /// </summary>
    private static double GetToleranceMs(SpeedHackDetectConfiguration config, double stepDelayMs)
        => config.WalkSpeedToleranceMs * (stepDelayMs / WalkSpeedValidator.NormalStepDelayMs);

    private static SpeedHackViolationSeverity GetSeverity(
        SpeedHackDetectConfiguration config, SpeedHackState state)
    {
        // The score grows with every violation and decays over time; once it reaches the
        // threshold, the server rejects the movement.
        var rejectThreshold = ViolationPolicy.ResolveRejectThreshold(config.ViolationScoreRejectThreshold);

        // A score exactly at the threshold already rejects.
        return ViolationPolicy.ShouldEscalate(state.ViolationScore, rejectThreshold)
            ? SpeedHackViolationSeverity.Reject
            : SpeedHackViolationSeverity.Soft;
    }

    private SpeedHackViolationSeverity PenalizeViolation(
        Player player, SpeedHackDetectConfiguration config, SpeedHackState state,
        double windowMs, double toleranceMs, WalkSpeedValidator.Verdict verdict)
    {
        // Weigh the violations by their overshoot over their budget, so wild bursts escalate
        // much faster than the marginal discrepancies alone.
        state.ViolationScore += ViolationPolicy.WeighViolation(verdict.OvershootMs, verdict.BudgetMs);

        // The logged score includes this violation. An overshoot of 4000 ms over a 16000 ms budget
        // adds 1.25.
        player.Logger.LogWarning(
            "Speedhack detected on walk for player {0}: server-executed walk steps take at " +
            "least {1:F0}ms within the last {2:F0}ms, exceeding the budget of {3:F0}ms " +
            "(including a tolerance of {4:F0}ms). Score: {5:F2}, overshoot: {6:F0}ms.",
            player.Name, verdict.ExpectedTimeMs, windowMs, verdict.BudgetMs, toleranceMs,
            state.ViolationScore, verdict.OvershootMs);

        // When speedhack detection is enabled but the penalization is not enabled, the
        // server just observes the player without punishing.
        if (config.ObserveOnly)
        {
            return SpeedHackViolationSeverity.None;
        }

        return GetSeverity(config, state);
    }
}
