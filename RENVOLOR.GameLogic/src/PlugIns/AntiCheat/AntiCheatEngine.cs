using System;
using System.Net;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.AntiCheat
{
    /// <summary>
    /// Pure authoritative decisions shared by the server-level anti-cheat plugin and its unit tests.
    /// </summary>
    public static class AntiCheatEngine
    {
        /// <summary>
        /// These exact strings are stored in ActionTaken; changing them changes the text in
        /// persisted logs.
        /// </summary>
        public const string LoggedOnlyAction = "Logged";
        public const string OverThresholdAction = "Logged (over strike limit)";

        /// <summary>
        /// Normalizes a remote IP to a comparable string (MapToIPv4 collapses ::ffff: v4-mapped peers,
        /// trims a trailing ":port" on IPv4) for per-address bookkeeping.
        /// </summary>
        public static string NormalizeIp(string? rawAddress)
        {
            if (string.IsNullOrWhiteSpace(rawAddress))
            {
                return string.Empty;
            }

            var trimmed = rawAddress.Trim();

            // IPv4 may arrive as "a.b.c.d:port" (RemoteEndPoint style); drop only a single trailing :port.
            var idx = trimmed.LastIndexOf(':');
            if (idx > 0 && trimmed.Count(c => c == ':') == 1)
            {
                trimmed = trimmed[..idx];
            }

            if (IPAddress.TryParse(trimmed, out var ip))
            {
                return ip.IsIPv4MappedToIPv6 ? ip.MapToIPv4().ToString() : ip.ToString();
            }

            // Unparsable input is returned trimmed, still usable as a comparison key.
            return trimmed;
        }

        public static bool IsLoopback(string normalizedIp)
        {
            if (string.IsNullOrWhiteSpace(normalizedIp))
            {
                return false;
            }

            return IPAddress.TryParse(normalizedIp, out var ip) && IPAddress.IsLoopback(ip);
        }

        public static bool ExceedsIpLimit(AntiCheatConfiguration config, string candidateIp, int currentlyConnectedCount)
        {
            ArgumentNullException.ThrowIfNull(config);
            // Disabled checking, a cap of 0 or less, or an unknown address never exceed the limit.
            if (!config.Enabled || config.MaxConnectionsPerIp <= 0 || string.IsNullOrWhiteSpace(candidateIp))
            {
                return false;
            }

            if (config.ExemptLoopbackFromIpLimit && IsLoopback(candidateIp))
            {
                return false;
            }

            // The count excludes the new session: with a cap of 3, the fourth session (3 others)
            // exceeds.
            return currentlyConnectedCount >= config.MaxConnectionsPerIp;
        }

        /// <summary>
        /// Higher Attack Speed permits shorter server intervals between attacks; floored by
        /// <see cref="AntiCheatConfiguration.MinimumAttackIntervalFloorMs"/> so ASpeed cannot exploit the limit.
        /// </summary>
        public static double ComputeMinAttackIntervalMs(AntiCheatConfiguration config, double attackSpeedStat)
        {
            ArgumentNullException.ThrowIfNull(config);
            // Negative speed is treated as 0, so it cannot lengthen the interval past the base.
            var speed = Math.Max(0, attackSpeedStat);
            var curve = Math.Max(config.MinimumAttackIntervalFloorMs,
                config.BaseMinAttackIntervalMs - (speed * 0.45));
            // With defaults 420/70/0.7: speed 200 gives 420-90=330, times 0.7 = 231 ms; speed 1000
            // gives -30, raised to 70, times 0.7 = 49 ms.
            return Math.Max(config.MinimumAttackIntervalFloorMs * 0.7, curve * config.LatencyToleranceFactor);
        }

        /// <summary>
        /// Evaluates one authoritative attack. Returns whether a soft violation should be recorded and
        /// whether the strike threshold was reached (audit only; nothing disconnects).
        /// </summary>
        public static (bool ShouldReport, string ViolationType, string Details, bool Disconnect) EvaluateAttack(
            AntiCheatConfiguration config,
            double? elapsedMs,
            double attackSpeedStat,
            double agilityStat,
            List<DateTime> strikeTimestampsUtc,
            DateTime nowUtc)
        {
            ArgumentNullException.ThrowIfNull(config);
            ArgumentNullException.ThrowIfNull(strikeTimestampsUtc);

            if (!config.Enabled)
            {
                return (false, string.Empty, string.Empty, false);
            }

            // Prunes strikes older than the window before counting; this mutates the caller's
            // list.
            var cutoff = nowUtc.AddMinutes(-Math.Max(1, config.StrikeWindowMinutes));
            strikeTimestampsUtc.RemoveAll(t => t < cutoff);

            var violation = string.Empty;
            var details = string.Empty;

            // At most one violation per attack, agility first. A null elapsed time (first attack)
            // is never rate-checked.
            if (config.EnableHitHackAgilityCheck && agilityStat > config.HitHackMaxAgility)
            {
                violation = "AgilityCap";
                details = $"Agility {agilityStat:0} exceeded HitHackMaxAgility ({config.HitHackMaxAgility}).";
            }
            else if (config.EnableAttackFrequencyCheck && elapsedMs.HasValue)
            {
                var minInterval = ComputeMinAttackIntervalMs(config, attackSpeedStat);
                if (elapsedMs.Value < minInterval)
                {
                    violation = "AttackRate";
                    details = $"Attack interval {elapsedMs.Value:0.0}ms below minimum {minInterval:0.0}ms (Speed={attackSpeedStat:0}).";
                }
            }

            if (string.IsNullOrEmpty(violation))
            {
                return (false, string.Empty, string.Empty, false);
            }

            // Only violations add strikes, and this one counts toward the threshold. With
            // StrikesBeforeDisconnect at 0 the flag is never set; the flag only marks the
            // threshold.
            strikeTimestampsUtc.Add(nowUtc);
            var disconnect = config.StrikesBeforeDisconnect > 0 &&
                             strikeTimestampsUtc.Count >= config.StrikesBeforeDisconnect;
            return (true, violation, details, disconnect);
        }
    }
}
