/*
 * Computes catch-up level and daily-reset caps from persisted trigger days, and feeds them into
 * the game through a plug-in. World entry and level-ups pass the character's level and reset total
 * to ObserveLevel and ObserveResets, which record the first crossing of each threshold in the
 * store once. GetSnapshot reads that state and derives today's caps from the days elapsed on the
 * missions clock. The static helpers expose the effective maximum level and reset cap to other
 * game code. The periodic task pushes fresh state to every player when the day key changes. The
 * plug-in caches one engine per configuration instance.
 */
using System.Globalization;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.CatchupCap
{
    /// <summary>
    /// Pure catch-up cap math: turns trigger timestamps into the current level
    /// and reset caps. Side effects (announcements, client push, cap
    /// application) live in the plug-in.
    /// </summary>
    public sealed class CatchupCapEngine
    {
        /// <summary>
        /// The missions clock is built once from the time zone and day start hour, so the engine
        /// must be rebuilt for a new boundary to take effect; GetEngine does this when the
        /// configuration object is replaced.
        /// </summary>
        public CatchupCapEngine(CatchupCapConfiguration configuration, CatchupCapStore store, bool enabled)
        {
            Configuration = configuration;
            Store = store;
            Enabled = enabled;
            Clock = new MissionClock(configuration.TimeZone, configuration.DayStartHour);
        }

        public CatchupCapConfiguration Configuration { get; }

        public CatchupCapStore Store { get; }

        public bool Enabled { get; }

        /// <summary>Missions day-key clock, so cap days match the server's elsewhere.</summary>
        public MissionClock Clock { get; }

        /// <summary>Observe a level-up; true when this call raised the level trigger.</summary>
        public bool ObserveLevel(string characterName, int level, DateTime utcNow)
        {
            // A level below InitialLevelCap never touches the store; with the default of 300,
            // level 299 returns false at once.
            if (!Enabled || !Configuration.LevelCapEnabled || level < Configuration.InitialLevelCap)
            {
                return false;
            }

            // SpecifyKind relabels the value without converting it, so callers must already pass
            // UTC; a local time would be recorded as if it were UTC.
            var now = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);
            // The day key is taken from the same instant that gets stored, so the recorded time
            // and trigger day always agree.
            var dayKey = this.Clock.DayKey(now);
            return Store.Mutate(data =>
            {
                // The trigger is write-once: after the first crossing, later characters and repeat
                // calls leave the time, name and day key unchanged.
                if (data.LevelTriggeredAtUtc is not null)
                {
                    return (false, false);
                }

                data.LevelTriggeredAtUtc = now;
                data.LevelFirstPlayer = characterName;
                data.LevelTriggerDayKey = dayKey;
                // This recording path is the only one that returns true values; the gate above and
                // the already-triggered branch both yield false.
                return (true, true);
            });
        }

        /// <summary>
        /// Observe the character's total reset count; true when
        /// this call raised the reset trigger.
        /// </summary>
        public bool ObserveResets(string characterName, int resets, DateTime utcNow)
        {
            // This uses the same gate as levels but compares total resets against TriggerResets;
            // with the default of 5, four resets return false. The reset cap is off by default, so
            // nothing is recorded until it is enabled.
            if (!Enabled || !Configuration.ResetCapEnabled || resets < Configuration.TriggerResets)
            {
                return false;
            }

            var now = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);
            var dayKey = this.Clock.DayKey(now);
            return Store.Mutate(data =>
            {
                if (data.ResetTriggeredAtUtc is not null)
                {
                    return (false, false);
                }

                // This is the same write-once pattern as the level trigger, with its own fields,
                // so the two triggers fire independently.
                data.ResetTriggeredAtUtc = now;
                data.ResetFirstPlayer = characterName;
                data.ResetTriggerDayKey = dayKey;
                return (true, true);
            });
        }

        /// <summary>
        /// The caps at a UTC instant. Until a trigger fires, its cap stays at the initial value;
        /// after it, the cap grows by the daily step for each day since the trigger day, up to the
        /// hard maximum.
        /// </summary>
        public CatchupCapSnapshot GetSnapshot(DateTime utcNow)
        {
            var now = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);
            var today = this.Clock.DayKey(now);
            // All six values are taken in a single Read call rather than in separate reads that
            // could straddle a write.
            var (levelTriggered, levelFirst, levelDay, resetTriggered, resetFirst, resetDay) = Store.Read(data =>
                (data.LevelTriggeredAtUtc is not null, data.LevelFirstPlayer, data.LevelTriggerDayKey,
                 data.ResetTriggeredAtUtc is not null, data.ResetFirstPlayer, data.ResetTriggerDayKey));
            // With initial 300, 10 per day and a maximum of 400, a trigger four days ago gives 300
            // + 40 = 340, and twelve days gives 420, clamped to 400. On the trigger day itself the
            // cap is still 300.
            var levelCap = levelTriggered
                ? Math.Min(Configuration.HardMaxLevelCap, Configuration.InitialLevelCap + (DaysBetween(levelDay, today) * Configuration.LevelsPerDay))
                : Configuration.InitialLevelCap;
            // With initial 3, 1 per day and a maximum of 20, five days after the trigger the cap
            // is 8, and thirty days gives 33, clamped to 20.
            var resetCap = resetTriggered
                ? Math.Min(Configuration.HardMaxDailyResets, Configuration.InitialDailyResets + (DaysBetween(resetDay, today) * Configuration.DailyResetsPerDay))
                : Configuration.InitialDailyResets;
            // The next boundary is the local calendar day of now plus one, at the clock's reset
            // hour; with DayStartHour 0 that is the next local midnight in the configured zone.
            var nextDayLocal = this.Clock.Day(now).AddDays(1).ToDateTime(new TimeOnly(this.Clock.ResetHour, 0));
            // The kind is forced to Unspecified because ConvertTimeToUtc rejects a Local or Utc
            // value whose kind does not match the source zone.
            var nextDayUtc = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(nextDayLocal, DateTimeKind.Unspecified), this.Clock.TimeZone);
            // The enabled flags reflect only the switches, not whether a trigger has fired, so an
            // enabled but untriggered cap reports its initial value.
            return new CatchupCapSnapshot(
                Enabled && Configuration.LevelCapEnabled,
                levelCap,
                Configuration.InitialLevelCap,
                Configuration.HardMaxLevelCap,
                levelTriggered,
                levelFirst,
                Enabled && Configuration.ResetCapEnabled,
                resetCap,
                resetTriggered,
                resetFirst,
                nextDayUtc);
        }

        /// <summary>
        /// Whole days between two day keys (yyyy-MM-dd); 0 when either key
        /// cannot be read or the end lies before the start.
        /// </summary>
        private static int DaysBetween(string startDayKey, string endDayKey)
        {
            // Keys are parsed with the invariant culture. An unreadable key yields 0 days, which
            // keeps the cap at its initial value.
            if (!DateTime.TryParseExact(startDayKey, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var start) ||
                !DateTime.TryParseExact(endDayKey, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var end))
            {
                return 0;
            }

            // Both keys parse to midnight, so the difference is whole days. A negative span, as
            // when the end key precedes the trigger day, is clamped to 0.
            return Math.Max(0, (int)(end - start).TotalDays);
        }
    }

    /// <summary>
    /// Catch-up level cap: when the first character reaches the initial cap in a
    /// world, the game-wide level cap rises by N per day until it hits the hard
    /// ceiling. Disabled by default (the configured MaximumLevel is the cap),
    /// so installing the plug-in changes nothing until someone opts in.
    /// </summary>
    [RENVOLOR.PlugIns.PlugInAttribute]
    [System.ComponentModel.DataAnnotations.DisplayAttribute(Name = "RENVOLOR Catch-up Level Cap", Description =
        "Rises daily level cap or daily reset cap by N/day after the first player reaches the cap (OFF by default).")]
    [System.Runtime.InteropServices.GuidAttribute("6C9D8B41-3E7F-4D2A-B8A0-7E4C9A1B5D20")]
    public sealed class CatchupCapPlugIn :
        IPeriodicTaskPlugIn, IPlayerStateChangedPlugIn, ICharacterLevelUpPlugIn,
        RENVOLOR.PlugIns.ISupportCustomConfiguration<CatchupCapConfiguration>, RENVOLOR.PlugIns.ISupportDefaultCustomConfiguration,
        IDisabledByDefault
    {
        /// <summary>
        /// This holds the engine together with the configuration instance it was built from, which
        /// GetEngine compares by reference.
        /// </summary>
        private (CatchupCapConfiguration Configuration, CatchupCapEngine Engine)? _engine;
        /// <summary>
        /// The value stays empty until the first periodic run and is used only to spot a change of
        /// day key between runs.
        /// </summary>
        private string _lastBroadcastDayKey = string.Empty;

        /// <summary>
        /// A null value is replaced with defaults by GetEngine.
        /// </summary>
        public CatchupCapConfiguration Configuration { get; set; } = null!;

        public static CatchupCapPlugIn? Get(IGameContext gameContext)
        {
            // The plug-in is looked up among active state-change plug-ins; the result is null when
            // it is not active.
            return gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<CatchupCapPlugIn>().FirstOrDefault();
        }

        // Effective game-wide maximum level; the configured maximum when the
        // plug-in is absent or its level cap is off.
        public static int GetEffectiveMaximumLevel(IGameContext gameContext, DateTime? utcNow = null)
        {
            var configured = gameContext.Configuration.MaximumLevel;
            // A non-positive configured maximum is returned as is, without consulting the plug-in.
            if (configured <= 0)
            {
                return configured;
            }

            var plugin = CatchupCapPlugIn.Get(gameContext);
            if (plugin is null)
            {
                return configured;
            }

            var snapshot = plugin.GetEngine().GetSnapshot(utcNow ?? DateTime.UtcNow);
            // Configured 400 with a snapshot cap of 340 gives 340. Configured 350 with a snapshot
            // cap of 400 gives 350, so the plug-in can lower the maximum but never raise it.
            return snapshot.LevelCapEnabled
                ? Math.Clamp(snapshot.TodayLevelCap, 1, configured)
                : configured;
        }

        /// <summary>
        /// Effective daily reset cap, or null when the cap plug-in is absent or
        /// its reset cap is off.
        /// </summary>
        public static int? GetEffectiveDailyResetCap(IGameContext gameContext, DateTime? utcNow = null)
        {
            var plugin = CatchupCapPlugIn.Get(gameContext);
            if (plugin is null)
            {
                return null;
            }

            var snapshot = plugin.GetEngine().GetSnapshot(utcNow ?? DateTime.UtcNow);
            // The result is null, rather than a value, when the reset switch is off, keeping it
            // distinct from a real cap of 0.
            return snapshot.ResetCapEnabled ? snapshot.TodayDailyResetCap : null;
        }

        public object CreateDefaultConfig()
        {
            return new CatchupCapConfiguration();
        }

        public CatchupCapEngine GetEngine()
        {
            var configuration = this.Configuration ??= new CatchupCapConfiguration();
            // Edits made in place on the same configuration instance are read live for caps.
            // However, the clock's time zone and hour change only when a new configuration object
            // replaces the old one.
            if (!this._engine.HasValue || !ReferenceEquals(this._engine.Value.Configuration, configuration))
            {
                // The engine is always built as enabled; the feature switches come from the
                // configuration alone.
                var engine = new CatchupCapEngine(configuration, CatchupCapStore.Open(configuration.FileName), true);
                this._engine = (configuration, engine);
            }

            return this._engine.Value.Engine;
        }

        public void ForceStart()
        {
            // Nothing to force; the periodic task loop drives day detection.
        }

        public async ValueTask ExecuteTaskAsync(GameContext gameContext)
        {
            var engine = GetEngine();
            var now = DateTime.UtcNow;
            var dayKey = engine.Clock.DayKey(now);
            // The first run only records the day key. Later runs broadcast once when the key
            // differs from the previous run's, such as a run just before and just after the day
            // boundary.
            if (!string.IsNullOrEmpty(_lastBroadcastDayKey) && _lastBroadcastDayKey != dayKey)
            {
                _lastBroadcastDayKey = dayKey;
                // The JSON is built once and shared by all players in this broadcast.
                var json = CatchupCapStateWriter.WritePublic(engine, now);
                await gameContext.ForEachPlayerAsync(async p =>
                {
                    await p.InvokeViewPlugInAsync<RENVOLOR.GameLogic.Views.IRenvolorCatchupCapViewPlugIn>(
                        v => v.ShowCatchupCapAsync(json, requested: false)).ConfigureAwait(false);
                }).ConfigureAwait(false);
            }

            _lastBroadcastDayKey = dayKey;
        }

        public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
        {
            if (currentState == PlayerState.EnteredWorld && player.SelectedCharacter is { } character)
            {
                var engine = GetEngine();
                // Missing attributes give level 1 and 0 resets, which stay below the default
                // triggers.
                var level = (int)(player.Attributes?[RENVOLOR.GameLogic.Attributes.Stats.Level] ?? 1);
                var resets = (int)(player.Attributes?[RENVOLOR.GameLogic.Attributes.Stats.Resets] ?? 0);
                // The results are ignored here, so a trigger raised on world entry is recorded
                // without an announcement; only CharacterLeveledUp announces.
                engine.ObserveLevel(character.Name, level, DateTime.UtcNow);
                engine.ObserveResets(character.Name, resets, DateTime.UtcNow);
                // Each world entry pushes the current cap state to that player.
                return SendStateAsync(player, requested: false);
            }

            return ValueTask.CompletedTask;
        }

        public void CharacterLeveledUp(Player player)
        {
            if (player.SelectedCharacter is not { } character || player.Attributes is null)
            {
                return;
            }

            var engine = GetEngine();
            var utcNow = DateTime.UtcNow;
            var level = (int)player.Attributes[RENVOLOR.GameLogic.Attributes.Stats.Level];
            // Only the call that records the level trigger goes on; every later level-up stops
            // here.
            if (!engine.ObserveLevel(character.Name, level, utcNow))
            {
                return;
            }

            if (!engine.Configuration.AnnounceInGame)
            {
                return;
            }

            var snapshot = engine.GetSnapshot(utcNow);
            var english = $"Catch-up cap unlocked by {character.Name} (Lv.{snapshot.InitialLevelCap})! Cap rises +{engine.Configuration.LevelsPerDay} levels/day.";
            var vietnamese = $"{character.Name} đã chạm mốc cấp {snapshot.InitialLevelCap}! Giới hạn cấp server sẽ tăng +{engine.Configuration.LevelsPerDay} mỗi ngày.";
            // The broadcast is not awaited, so the level-up handler returns before every player
            // has been reached.
            _ = BroadcastAnnouncementAsync(player.GameContext, english, vietnamese);
        }

        public async ValueTask SendStateAsync(Player player, bool requested)
        {
            var json = CatchupCapStateWriter.WritePublic(GetEngine(), DateTime.UtcNow);
            await player.InvokeViewPlugInAsync<RENVOLOR.GameLogic.Views.IRenvolorCatchupCapViewPlugIn>(
                v => v.ShowCatchupCapAsync(json, requested)).ConfigureAwait(false);
        }

        private async Task BroadcastAnnouncementAsync(IGameContext gameContext, string en, string vi)
        {
            var json = CatchupCapStateWriter.WritePublic(GetEngine(), DateTime.UtcNow);
            await gameContext.ForEachPlayerAsync(async p =>
            {
                // Players whose culture language is "vi" get the Vietnamese text; all others get
                // English.
                var isVi = string.Equals(p.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
                await p.InvokeViewPlugInAsync<RENVOLOR.GameLogic.Views.IShowMessagePlugIn>(
                    v => v.ShowMessageAsync(isVi ? vi : en, RENVOLOR.Interfaces.MessageType.BlueCenter)).ConfigureAwait(false);
                // After the message, each player also receives the cap state JSON, which was built
                // once before the loop.
                await p.InvokeViewPlugInAsync<RENVOLOR.GameLogic.Views.IRenvolorCatchupCapViewPlugIn>(
                    v => v.ShowCatchupCapAsync(json, requested: false)).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }
    }
}
