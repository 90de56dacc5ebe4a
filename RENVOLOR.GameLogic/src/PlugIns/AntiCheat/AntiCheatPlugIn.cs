/*
 * Runs server-side anti-cheat checks from three entry points: a login hook that counts other
 * active sessions on the same IP, a per-attack hook that times successive attacks and checks
 * agility, and a static hook for safe-zone attempts. The decisions come from AntiCheatEngine, and
 * each reported violation is appended to an AntiCheatAuditStore opened on first use from the
 * configured file. Per-player attack timing and strike history live in a ConditionalWeakTable
 * keyed by Player. Only the IP check can disconnect, and only with IpLimitLogOnly off; reaching
 * the strike limit alerts game masters and the activity log.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.AntiCheat
{
    /// <summary>
    /// Server-authoritative anti-cheat: per-IP connection authority, agility/attack-rate authority,
    /// safe-zone attempt audit, and a persisted violation log. Never trusts clientside results.
    /// </summary>
    [PlugIn]
    [System.ComponentModel.DataAnnotations.Display(
        Name = "Anti-Cheat Authority & Audit",
        Description = "Per-IP connection cap, agility-aware attack rate authority, safe-zone audit, and violation log.")]
    [Guid("7A18C4E9-5D3B-4B8F-9C21-38D6B9E10F44")]
    public sealed class AntiCheatPlugIn : IFeaturePlugIn,
        ISupportCustomConfiguration<AntiCheatConfiguration>,
        ISupportDefaultCustomConfiguration,
        IPlayerStateChangedPlugIn,
        IAttackSpeedCheckPlugIn
    {
        /// <summary>
        /// Supplies both the monotonic timestamps used for attack intervals and the UTC times
        /// written to audit entries; the internal constructor accepts a different provider.
        /// </summary>
        private readonly TimeProvider _timeProvider;

        public AntiCheatPlugIn() : this(TimeProvider.System)
        {
        }

        /// <summary>
        /// Set by GetStore on first use and then kept, so a later change to FileName does not
        /// switch files.
        /// </summary>
        private AntiCheatAuditStore? _auditStore;
        /// <summary>
        /// One tracker per Player, created at that player's first checked attack; the weak table
        /// does not keep a Player alive.
        /// </summary>
        private readonly ConditionalWeakTable<Player, PlayerAttackTracker> _trackers = new();

        internal AntiCheatPlugIn(TimeProvider timeProvider)
        {
            _timeProvider = timeProvider;
        }

        public AntiCheatConfiguration? Configuration { get; set; }

        public object? CreateDefaultConfig() => new AntiCheatConfiguration();

        /// <summary>Records an audit line when anti-cheat is enabled with safe-zone auditing on.</summary>
        public static void RecordSafeZoneAttempt(Player player, Skill? skill)
        {
            // Static entry point, so it has to find the plugin instance through the player's game
            // context.
            var context = player?.GameContext;
            if (context is null)
            {
                return;
            }

            // Looks up the active instance through the IAttackSpeedCheckPlugIn list; if it is
            // inactive or has no configuration, nothing is logged.
            var plugIn = context.PlugInManager.GetActivePlugInsOf<IAttackSpeedCheckPlugIn>()
                .OfType<AntiCheatPlugIn>()
                .FirstOrDefault();
            var cfg = plugIn?.Configuration;
            if (cfg is null || !cfg.Enabled || !cfg.LogSafeZoneAttempts)
            {
                return;
            }

            // ActionTaken is written as "Blocked"; the blocking itself happens outside this
            // method.
            plugIn!.GetStore(cfg).Append(
                new AntiCheatViolationEntry
                {
                    OccurredAtUtc = plugIn._timeProvider.GetUtcNow().UtcDateTime,
                    Account = player!.Account?.LoginName ?? string.Empty,
                    Character = player.SelectedCharacter?.Name ?? string.Empty,
                    IpAddress = AntiCheatEngine.NormalizeIp(player is IHasIpAddress hip ? hip.IpAddress : null),
                    ViolationType = "SafeZoneAttack",
                    Details = skill is null ? "Melee attack attempted inside safezone." : $"Skill #{skill.Number} ({skill.Name}) attempted inside safezone.",
                    ActionTaken = "Blocked"
                },
                cfg.MaxAuditEntries);
        }

        public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
        {
            var cfg = Configuration;
            if (cfg is null || !cfg.Enabled)
            {
                return;
            }

            // Only the LoginScreen to Authenticated transition is checked, so each login is
            // counted once and other state changes are ignored.
            if (currentState != PlayerState.Authenticated || previousState != PlayerState.LoginScreen)
            {
                return;
            }

            var ip = AntiCheatEngine.NormalizeIp(player is IHasIpAddress hip ? hip.IpAddress : null);
            // No resolvable address or a cap of 0 means no limit applies to this session.
            if (string.IsNullOrWhiteSpace(ip) || cfg.MaxConnectionsPerIp <= 0)
            {
                return;
            }

            var concurrentOthers = 0;
            await player.GameContext.ForEachPlayerAsync(other =>
            {
                // Counts other players on the same normalized IP that have an account and are in
                // none of Initial, LoginScreen, Disconnected or Finished; the joining player is
                // excluded by reference.
                if (!ReferenceEquals(other, player)
                    && other.Account is not null
                    && other.PlayerState.CurrentState != PlayerState.Initial
                    && other.PlayerState.CurrentState != PlayerState.LoginScreen
                    && other.PlayerState.CurrentState != PlayerState.Disconnected
                    && other.PlayerState.CurrentState != PlayerState.Finished
                    && string.Equals(AntiCheatEngine.NormalizeIp(other is IHasIpAddress otherIp ? otherIp.IpAddress : null), ip, StringComparison.Ordinal))
                {
                    concurrentOthers++;
                }

                return Task.CompletedTask;
            }).ConfigureAwait(false);

            // The new session is not part of concurrentOthers, so with MaxConnectionsPerIp 3 and 3
            // others already on the IP, 3 >= 3 flags the fourth session; loopback can be exempt
            // through ExemptLoopbackFromIpLimit.
            if (!AntiCheatEngine.ExceedsIpLimit(cfg, ip, concurrentOthers))
            {
                return;
            }

            // The details add one for the new session, e.g. "Concurrent sessions (4) exceeded
            // MaxConnectionsPerIp (3)."
            GetStore(cfg).Append(
                new AntiCheatViolationEntry
                {
                    OccurredAtUtc = _timeProvider.GetUtcNow().UtcDateTime,
                    Account = player.Account?.LoginName ?? string.Empty,
                    Character = string.Empty,
                    IpAddress = ip,
                    ViolationType = "IpLimit",
                    Details = $"Concurrent sessions ({concurrentOthers + 1}) exceeded MaxConnectionsPerIp ({cfg.MaxConnectionsPerIp}).",
                    ActionTaken = cfg.IpLimitLogOnly ? AntiCheatEngine.LoggedOnlyAction : "Disconnected"
                },
                cfg.MaxAuditEntries);

            // In log-only mode the session stays open once the entry is written.
            if (cfg.IpLimitLogOnly)
            {
                return;
            }

            // The notice goes out in Vietnamese or English by the player's culture and is sent
            // before the disconnect.
            var vi = player.Culture.TwoLetterISOLanguageName == "vi";
            await player.ShowBlueMessageAsync(vi
                ? $"Giới hạn tối đa {cfg.MaxConnectionsPerIp} tài khoản trên cùng một địa chỉ IP."
                : $"Connection limit reached: maximum {cfg.MaxConnectionsPerIp} accounts per IP address.").ConfigureAwait(false);
            await player.DisconnectAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Overload without a skill; forwarding null leaves the audit details without a skill
        /// number.
        /// </summary>
        public ValueTask AttackCheatCheckAsync(Player player, SpeedHackCheckEventArgs eventArgs)
        {
            return AttackCheatCheckAsync(player, null, eventArgs);
        }

        public async ValueTask AttackCheatCheckAsync(Player player, Skill? skill, SpeedHackCheckEventArgs eventArgs)
        {
            var cfg = Configuration;
            // Speed and agility come from the attribute system, so a player without attributes is
            // skipped.
            if (cfg is null || !cfg.Enabled || player.Attributes is null)
            {
                return;
            }

            // The timestamp is monotonic and used only for the interval; utcNow is wall-clock time
            // for the strike window and the audit entry.
            var now = _timeProvider.GetTimestamp();
            var utcNow = _timeProvider.GetUtcNow().UtcDateTime;
            var tracker = _trackers.GetOrCreateValue(player);

            // The faster of attack and magic speed is used: AttackSpeed 100 and MagicSpeed 150
            // give 150, which yields the shorter allowed interval.
            var speed = (double)Math.Max(
                player.Attributes[RENVOLOR.GameLogic.Attributes.Stats.AttackSpeed],
                player.Attributes[RENVOLOR.GameLogic.Attributes.Stats.MagicSpeed]);
            var agility = (double)player.Attributes[RENVOLOR.GameLogic.Attributes.Stats.TotalAgility];

            double? elapsed = null;
            (bool ShouldReport, string ViolationType, string Details, bool Disconnect) verdict;
            var strikeCount = 0;

            // Authoritatively track and evaluate under a per-session lock so concurrent attack
            // dispatches cannot race lastAttackTimestamp/strike collections.
            lock (tracker.Lock)
            {
                // A timestamp of 0 marks a new tracker, so the first attack has no interval and
                // only the agility check can report.
                if (tracker.LastAttackTimestamp != 0)
                {
                    elapsed = _timeProvider.GetElapsedTime(tracker.LastAttackTimestamp, now).TotalMilliseconds;
                }

                // Updated on every attack, reported or not, so each interval is measured from the
                // attack just before it.
                tracker.LastAttackTimestamp = now;
                // EvaluateAttack removes strikes older than the window and adds one on a
                // violation, changing tracker.StrikesUtc, which is why it runs inside the lock.
                verdict = AntiCheatEngine.EvaluateAttack(cfg, elapsed, speed, agility, tracker.StrikesUtc, utcNow);
                // Read inside the lock so the count belongs to this verdict even if another attack
                // changes the list right after.
                strikeCount = tracker.StrikesUtc.Count;
            }

            if (!verdict.ShouldReport)
            {
                return;
            }

            // Flags the event as a soft violation for the caller; this method itself never
            // disconnects.
            eventArgs.Severity = SpeedHackViolationSeverity.Soft;

            // ActionTaken switches to the over-threshold label once the strike count in the window
            // reaches StrikesBeforeDisconnect.
            GetStore(cfg).Append(
                new AntiCheatViolationEntry
                {
                    OccurredAtUtc = utcNow,
                    Account = player.Account?.LoginName ?? string.Empty,
                    Character = player.SelectedCharacter?.Name ?? string.Empty,
                    IpAddress = AntiCheatEngine.NormalizeIp(player is IHasIpAddress hip2 ? hip2.IpAddress : null),
                    ViolationType = verdict.ViolationType,
                    Details = skill is null ? verdict.Details : $"Skill #{skill.Number}: {verdict.Details}",
                    ActionTaken = verdict.Disconnect ? AntiCheatEngine.OverThresholdAction : AntiCheatEngine.LoggedOnlyAction
                },
                cfg.MaxAuditEntries);

            // Notify GMs when a character first crosses the strike threshold (no dupes, no per-strike spam).
            if (verdict.Disconnect && strikeCount == cfg.StrikesBeforeDisconnect)
            {
                var cheater = player.SelectedCharacter?.Name ?? string.Empty;
                var acct = player.Account?.LoginName ?? string.Empty;
                var windowMins = Math.Max(1, cfg.StrikeWindowMinutes);

                // Detector stays log-only toward the game: persistent activity log entry for operators.
                ActivityLog.ActivityLogPlugIn.Get(player.GameContext)?.RecordAntiCheat(
                    player, verdict.ViolationType,
                    $"{strikeCount} violations in {windowMins} min (limit {cfg.StrikesBeforeDisconnect}); logged only, not disconnected. {verdict.Details}");
                // With a limit of 10 only the tenth strike alerts; the eleventh and later do not,
                // because the count no longer equals 10 until old strikes age out and it climbs
                // back to 10.
                await NotifyGameMastersAsync(player.GameContext,
                    $"[Anti-cheat] {cheater} ({acct}): {strikeCount} {verdict.ViolationType} violations in {windowMins} min. Logged only, not disconnected.",
                    $"[Chống gian lận] {cheater} ({acct}): {strikeCount} lần vi phạm {verdict.ViolationType} trong {windowMins} phút. Chỉ ghi lại, không ngắt kết nối.")
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sends the message to each player whose selected character has GameMasterLevel3 status,
        /// choosing Vietnamese or English per recipient's culture.
        /// </summary>
        internal static async ValueTask NotifyGameMastersAsync(IGameContext gameContext, string english, string vietnamese)
        {
            var players = await gameContext.GetPlayersAsync().ConfigureAwait(false);
            var gms = players.Where(p =>
            {
                var character = p.SelectedCharacter;
                // Players without a selected character are left out.
                return character is not null && character.CharacterStatus == CharacterStatus.GameMasterLevel3;
            });

            foreach (var gm in gms)
            {
                var gmVi = gm.Culture.TwoLetterISOLanguageName == "vi";
                await gm.ShowBlueMessageAsync(gmVi ? vietnamese : english).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Mutable per-player state; AttackCheatCheckAsync reads and writes it only while holding
        /// Lock.
        /// </summary>
        private sealed class PlayerAttackTracker
        {
            /// <summary>
            /// Value from TimeProvider.GetTimestamp at the last checked attack; 0 until the first
            /// one.
            /// </summary>
            public long LastAttackTimestamp { get; set; }

            /// <summary>
            /// UTC times of strikes still inside the rolling window, as kept by EvaluateAttack.
            /// </summary>
            public List<DateTime> StrikesUtc { get; } = new();

            public object Lock { get; } = new();
        }

        private AntiCheatAuditStore GetStore(AntiCheatConfiguration cfg)
        {
            // The store opens with the FileName of the first configuration passed in; later calls
            // reuse it.
            return _auditStore ??= AntiCheatAuditStore.Open(cfg.FileName);
        }
    }
}
