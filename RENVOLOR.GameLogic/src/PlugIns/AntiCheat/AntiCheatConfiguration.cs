using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.AntiCheat
{
    /// <summary>
    /// Authoritative anti-cheat configuration (server-level only; never clientside).
    /// </summary>
    public sealed class AntiCheatConfiguration
    {
        /// <summary>Enables the entire anti-cheat plugin.</summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Max simultaneous sessions per normalized remote IP (0 = unlimited).
        /// <para>Loopback (127.0.0.1/::1) is exempt when <see cref="ExemptLoopbackFromIpLimit"/> is set.
        /// To only audit violations, turn on <see cref="IpLimitLogOnly"/>.</para>
        /// </summary>
        [Range(0, 100)]
        public int MaxConnectionsPerIp { get; set; } = 3;

        /// <summary>When true, loopback addresses are never subject to the per-IP cap.</summary>
        public bool ExemptLoopbackFromIpLimit { get; set; } = true;

        /// <summary>When true, IP-cap violations are audit-logged but the new session stays open (no disconnect).</summary>
        public bool IpLimitLogOnly { get; set; } = true;

        /// <summary>Validates attack frequency using elapsed server time between successive attacks.</summary>
        public bool EnableAttackFrequencyCheck { get; set; } = true;

        /// <summary>Base minimum interval (ms) before Attack Speed reduction.</summary>
        [Range(50, 2000)]
        public int BaseMinAttackIntervalMs { get; set; } = 420;

        /// <summary>Absolute floor for the minimum interval so Attack Speed cannot drive it to ~0.</summary>
        [Range(30, 1000)]
        public int MinimumAttackIntervalFloorMs { get; set; } = 70;

        /// <summary>
        /// Multiplies the computed minimum interval to tolerate network jitter.
        /// Lower = stricter (less slack for burst attacks); higher = more forgiving.
        /// </summary>
        [Range(0.3, 1.5)]
        public double LatencyToleranceFactor { get; set; } = 0.7;

        /// <summary>Server-side agility ceiling. Agility above this is treated as tampering.</summary>
        [Range(1000, 65535)]
        public int HitHackMaxAgility { get; set; } = 32767;

        /// <summary>
        /// Off by default; when on, it is checked before the attack-rate check and takes precedence
        /// over it.
        /// </summary>
        public bool EnableHitHackAgilityCheck { get; set; }

        /// <summary>
        /// Strikes within the rolling window before a speed-hack violation is reported as over-threshold.
        /// <para>Strikes are only logged; the client is not disconnected.</para>
        /// </summary>
        [Range(0, 1000)]
        public int StrikesBeforeDisconnect { get; set; } = 10;

        /// <summary>
        /// Rolling window for counting strikes; EvaluateAttack also raises values below 1 to 1.
        /// </summary>
        [Range(1, 1440)]
        public int StrikeWindowMinutes { get; set; } = 10;

        /// <summary>Logs safe-zone attack attempts to the audit log.</summary>
        public bool LogSafeZoneAttempts { get; set; } = true;

        /// <summary>Persistence path; empty uses a temporary file.</summary>
        [System.ComponentModel.DataAnnotations.StringLength(200)]
        public string FileName { get; set; } = "../save/renvolor-state.json";

        /// <summary>
        /// Passed to the audit store, which clamps to 10..5000; with this 50..5000 range the
        /// store's lower bound is never reached when validated.
        /// </summary>
        [Range(50, 5000)]
        public int MaxAuditEntries { get; set; } = 500;
    }
}
