using System;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Stateless attack-speed validation for <see cref="SpeedhackDetectPlugIn"/>. The final decision is
/// written back to <see cref="SpeedHackState"/> under the state lock.
/// </summary>
/// <remarks>
/// The expected interval is taken from the player's relevant speed (AttackSpeed or MagicSpeed),
/// the skill's damage type, or an optional skill/speed-specific profile. Higher speed shortens the
/// minimum interval; the result is clamped to the profile's minimum floor.
/// </remarks>
internal sealed class AttackSpeedCheck(TimeProvider timeProvider)
{
    private readonly TimeProvider _timeProvider = timeProvider;

    /// <summary>
    /// Evaluates an attack against the resolved profile. Seeds <see cref="SpeedHackState.LastAttackTokenUpdateTimestamp"/>
    /// and the attack tokens on the first call. Returns <see cref="SpeedHackViolationSeverity.None"/> when
    /// the attack is allowed, or <see cref="SpeedHackViolationSeverity.Soft"/> when it is blocked.
    /// </summary>
    /// <remarks>
    /// The skill identifies which speed governs the interval. No skill defaults to AttackSpeed, so
    /// auto-attacks keep their existing behavior. Token arithmetic and state mutation happen under
    /// the state lock; logging runs after the lock is released.
    /// </remarks>
    public SpeedHackViolationSeverity Evaluate(Player player, SpeedHackDetectConfiguration config, SpeedHackState state, RENVOLOR.DataModel.Configuration.Skill skill)
    {
        var limit = AttackSpeedModel.Resolve(config, player, skill);
        var now = _timeProvider.GetTimestamp();
        var expectedIntervalMs = limit.IntervalMs;
        bool denied;
        double elapsedMs = 0d;
        double tokensAfterDecision;

        lock (state.Lock)
        {
            // The first attack is always allowed and already spends one token, so the bucket
            // starts one below MaxAttackTokens.
            if (!state.LastAttackTokenUpdateTimestamp.HasValue)
            {
                state.LastAttackTokenUpdateTimestamp = now;
                state.AttackTokens = config.MaxAttackTokens - 1;
                return SpeedHackViolationSeverity.None;
            }

            // GetElapsedTime goes negative if the stored timestamp is later than now; the clamp
            // keeps the refill from ever taking tokens away.
            elapsedMs = Math.Max(0, _timeProvider.GetElapsedTime(state.LastAttackTokenUpdateTimestamp.Value, now).TotalMilliseconds);
            // The timestamp moves forward on every evaluated attack, denied ones too, so each
            // refill counts only the time since the previous attack.
            state.LastAttackTokenUpdateTimestamp = now;
            // One token per expected interval: 300 ms elapsed at a 150 ms interval adds 2 tokens.
            // GetInterval keeps the divisor at least 1 ms.
            var tokenIncrement = elapsedMs / expectedIntervalMs;
            state.AttackTokens = Math.Min(config.MaxAttackTokens, state.AttackTokens + tokenIncrement);

            // A whole token is needed; fractions carry over to the next attack.
            if (state.AttackTokens >= 1)
            {
                state.AttackTokens -= 1;
                return SpeedHackViolationSeverity.None;
            }

            tokensAfterDecision = state.AttackTokens;
            // A denied attack spends no token. In observe-only mode the shortfall is still logged,
            // but None is returned.
            denied = !config.ObserveOnly;
        }

        // Logging runs only for attacks short of a token, and outside the lock so it does not hold
        // up other callers on the same state.
        player.Logger.LogDebug(
            "Speedhack detected on attack for player {0}: {1:F0}ms since the last attack, expected at least {2:F0}ms ({3} {4:F0}, skill {5}), {6:F2} attack tokens left.{7}",
            player.Name,
            elapsedMs,
            expectedIntervalMs,
            limit.SpeedSource,
            limit.Speed,
            skill?.Number.ToString() ?? "melee",
            tokensAfterDecision,
            config.ObserveOnly ? " Observe-only, the attack is not blocked." : string.Empty);

        return denied ? SpeedHackViolationSeverity.Soft : SpeedHackViolationSeverity.None;
    }
}
