namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Decides how the speed hack detection scores violations and which sanctions follow.
/// </summary>
internal static class ViolationPolicy
{
    /// <summary>
    /// The score at which the detection starts escalating, used when the configuration
    /// did not specify the threshold. A score below it is only a soft correction.
    /// </summary>
    internal const double DefaultRejectThreshold = 6.0;

    /// <summary>
    /// The minutes in which the score loses half of its value, used when the
    /// configuration did not specify them.
    /// </summary>
    internal const double DefaultHalfLifeMinutes = 5.0;

    /// <summary>
    /// Resolves the configured reject threshold; any value not above zero falls back
    /// to the default.
    /// </summary>
    internal static double ResolveRejectThreshold(double configuredThreshold) =>
        configuredThreshold > 0 ? configuredThreshold : DefaultRejectThreshold;

    /// <summary>
    /// Resolves the configured decay half life; any value not above zero falls back
    /// to the default.
    /// </summary>
    internal static double ResolveHalfLifeMinutes(double configuredHalfLifeMinutes) =>
        configuredHalfLifeMinutes > 0 ? configuredHalfLifeMinutes : DefaultHalfLifeMinutes;

    /// <summary>
    /// Decays the specified score over the elapsed time, halving it every half life.
    /// </summary>
    internal static double DecayScore(double score, TimeSpan elapsed, double halfLifeMinutes)
    {
        // Zero or negative elapsed time, e.g. on the first update, leaves the score as is.
        if (elapsed <= TimeSpan.Zero)
        {
            return score;
        }

        // With a 5-minute half life, a score of 8 drops to 2 after 10 minutes.
        return score * Math.Pow(0.5, elapsed.TotalMinutes / halfLifeMinutes);
    }

    /// <summary>
    /// Weighs a single violation by its overshoot over its budget, so wild bursts
    /// escalate much faster than the marginal warps alone.
    /// </summary>
    internal static double WeighViolation(double overshoot, double expected)
        => 1 + (overshoot / Math.Max(1, expected));

    /// <summary>
    /// Whether the score calls for the hard correction or the punishment.
    /// </summary>
    internal static bool ShouldEscalate(double score, double rejectThreshold)
        => score >= rejectThreshold;

    /// <summary>
    /// Decides the sanction of the specified offense count. Reaching more offenses than the
    /// configured ceiling escalates to the disconnection and, <paramref name="hasAccount"/>
    /// permitting, to banning the account.
    /// </summary>
    internal static Sanction DecideSanction(
        SpeedHackDetectConfiguration config,
        int warningsInWindow,
        bool canPunish,
        bool hasAccount)
    {
        if (!canPunish)
        {
            // The default sanction has every flag false, so nothing happens.
            return default;
        }

        // Offenses up to MaxWarnings, inclusive, only warn. With MaxWarnings 3, the fourth offense
        // escalates.
        if (warningsInWindow <= config.MaxWarnings)
        {
            return new Sanction(WarnPlayer: true, DisconnectPlayer: false, BanAccount: false);
        }

        // Only a player with an account can be banned.
        var banAccount = config.AutoBan && hasAccount;
        var disconnect = config.DisconnectOnViolation;

        // The warning stays as the fallback, so a player past the ceiling is still warned when
        // neither ban nor disconnect applies.
        return new Sanction(
            WarnPlayer: !banAccount && !disconnect,
            DisconnectPlayer: disconnect,
            BanAccount: banAccount);
    }

    internal readonly record struct Sanction(bool WarnPlayer, bool DisconnectPlayer, bool BanAccount);
}
