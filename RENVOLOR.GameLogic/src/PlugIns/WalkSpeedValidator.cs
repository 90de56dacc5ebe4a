namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Evaluates a player's walking pace against the time budget of the steps the server
/// executed.
/// </summary>
internal static class WalkSpeedValidator
{
    /// <summary>
    /// The walk speed window, in seconds, as far back as the steps count against the player
    /// when none has been configured.
    /// </summary>
    internal const int DefaultWindowSeconds = 15;

    /// <summary>
    /// The step delay, in milliseconds, of one step when everything is normal.
    /// </summary>
    internal const double NormalStepDelayMs = 300;

    /// <summary>
    /// The base margin (in milliseconds) subtracted from a perfect server execution time,
    /// to give a generous allowance for jitter and minor timer execution delays.
    /// </summary>
    internal const double BaseStepDelayMarginMs = 50.0;

    /// <summary>
    /// The absolute floor (in milliseconds) for any step server execution time, no matter how
    /// rapidly the tiles are traversed, to avoid almost zero values for ultra-fast step delays.
    /// </summary>
    internal const double MinStepDelayMs = 50.0;

    /// <summary>
    /// Resolves the configured walk speed window, falling back to the default when the value is
    /// unusable.
    /// </summary>
    internal static int ResolveWindowSeconds(int configuredSeconds) =>
        configuredSeconds <= 0 ? DefaultWindowSeconds : configuredSeconds;

    /// <summary>
    /// The time, in milliseconds, a single step budget credits for a step that travelled
    /// across the specified number of tiles at the specified step delay in milliseconds.
    /// </summary>
    internal static double GetExpectedTimeMs(double distanceInTiles, double stepDelayMs)
    {
        var marginScale = stepDelayMs / NormalStepDelayMs;
        // The margin scales with the delay: 50 ms at 300 ms, and 10 ms at 60 ms.
        var marginMs = BaseStepDelayMarginMs * marginScale;

        // Scale the allowed timing margin by the current execution speed, then clamp it.
        var executionTimeMs = Math.Max(
            Math.Min(MinStepDelayMs, stepDelayMs),
            stepDelayMs - marginMs);

        // At a 300 ms delay a tile costs 250 ms. At 60 ms it costs 50 ms, held by the floor. At 30
        // ms it costs 30 ms, since the floor never exceeds the delay itself.
        return distanceInTiles * executionTimeMs;
    }

    /// <summary>
    /// The time, in milliseconds, a single step budget credits for a step that travelled
    /// across the specified number of tiles within the specified pace.
    /// </summary>
    internal static double GetExpectedTimeMs(double distanceInTiles, TimeSpan pace)
    {
        // Distances under one tile take the whole pace as the per-tile delay. Two tiles in 600 ms
        // cost 2 × 250 = 500 ms.
        var stepDelayMs = pace.TotalMilliseconds / Math.Max(1, distanceInTiles);
        return GetExpectedTimeMs(distanceInTiles, stepDelayMs);
    }

    /// <summary>
    /// Judges the cost accrued within the window against the window length plus the
    /// tolerance.
    /// </summary>
    internal static Verdict Evaluate(double windowCostMs, double windowMs, double toleranceMs)
    {
        // A negative tolerance is ignored rather than shrinking the budget.
        var budgetMs = windowMs + Math.Max(0, toleranceMs);
        // A cost exactly at the budget is no violation, and the overshoot is then 0.
        return windowCostMs > budgetMs
            ? new Verdict(true, windowCostMs, budgetMs, windowCostMs - budgetMs)
            : new Verdict(false, windowCostMs, budgetMs, 0);
    }

    internal readonly record struct Verdict(bool IsViolation, double ExpectedTimeMs, double BudgetMs, double OvershootMs);
}
