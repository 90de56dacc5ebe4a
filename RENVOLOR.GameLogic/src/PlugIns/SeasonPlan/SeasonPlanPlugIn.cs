/*
 * Connects the season plan engine to the game server. A periodic task re-evaluates the conditions,
 * entering the world and levelling up report character levels, and static helpers let other game
 * code query feature gates and the box cap or report boss kills. Each unlock path ends in
 * BroadcastNewStagesAsync, which merges queued and fresh unlocks and pushes messages and the plan
 * state to all players.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.SeasonPlan
{
    [PlugIn]
    [Display(Name = "RENVOLOR Season Plan", Description = "Locks and unlocks progression stages (+9, Master, Harmony, Wing 2, Fenrir, 380, Wing 3) on dates, boss kills, or player counts (OFF by default).")]
    [Guid("F08D3B19-7C42-4850-A6B2-2E1C8D503792")]
    public sealed class SeasonPlanPlugIn :
        IPeriodicTaskPlugIn,
        IPlayerStateChangedPlugIn,
        ICharacterLevelUpPlugIn,
        ISupportCustomConfiguration<SeasonPlanConfiguration>,
        ISupportDefaultCustomConfiguration,
        IDisabledByDefault
    {
        private System.DateTime _lastTickUtc = System.DateTime.MinValue;
        /// <summary>
        /// Pairs the cached engine with the configuration it was built from. GetEngine compares by
        /// reference, so assigning a new Configuration object produces a new engine and store.
        /// </summary>
        private (SeasonPlanConfiguration, SeasonPlanEngine)? _engine;

        public SeasonPlanConfiguration Configuration { get; set; }

        /// <summary>
        /// Searches active IPlayerStateChangedPlugIn instances and prefers one that has a
        /// configuration. It falls back to any match, or to null when there is none.
        /// </summary>
        public static SeasonPlanPlugIn Get(IGameContext gameContext)
        {
            var all = gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<SeasonPlanPlugIn>();
            return all.FirstOrDefault(p => p.Configuration is not null) ?? all.FirstOrDefault();
        }

        public static bool IsFeatureUnlocked(IGameContext gameContext, SeasonFeatureGate gate)
        {
            var plugIn = Get(gameContext);
            // Without the plug-in or its configuration every gate counts as open, while
            // GetCurrentMaxBoxLevel returns 0 in that case.
            return plugIn is null || plugIn.Configuration is null || plugIn.GetEngine().IsFeatureUnlocked(gate, System.DateTime.UtcNow);
        }

        public static int GetCurrentMaxBoxLevel(IGameContext gameContext)
        {
            var plugIn = Get(gameContext);
            return plugIn is null || plugIn.Configuration is null ? 0 : plugIn.GetEngine().GetCurrentMaxBoxLevel(System.DateTime.UtcNow);
        }

        public static async ValueTask NotifyBossKilledAsync(IGameContext gameContext, string bossId)
        {
            if (gameContext is null || string.IsNullOrWhiteSpace(bossId)) return;
            var plugIn = Get(gameContext);
            if (plugIn is null) return;

            // Without a Configuration the engine is disabled and counts nothing, but queued stages
            // are still drained and announced.
            var newly = plugIn.GetEngine().ObserveBossKill(bossId, System.DateTime.UtcNow);
            await plugIn.BroadcastNewStagesAsync(gameContext, newly).ConfigureAwait(false);
        }

        public object CreateDefaultConfig() => new SeasonPlanConfiguration();

        public SeasonPlanEngine GetEngine()
        {
            // When Configuration is null, a fresh default is created on each call. The cache never
            // matches, so a disabled engine with its own opened store is built every time.
            var configuration = Configuration ?? new SeasonPlanConfiguration();
            if (_engine is var cached && cached.HasValue && cached.Value.Item1 == configuration)
                return cached.Value.Item2;

            var engine = new SeasonPlanEngine(configuration, SeasonPlanStore.Open(configuration.FileName), Configuration is not null);
            _engine = (configuration, engine);
            return engine;
        }

        /// <summary>
        /// Clearing the timestamp lets the next ExecuteTaskAsync evaluate at once instead of
        /// waiting out the 15-second gap.
        /// </summary>
        public void ForceStart()
        {
            _lastTickUtc = System.DateTime.MinValue;
        }

        public async ValueTask ExecuteTaskAsync(GameContext gameContext)
        {
            if (Configuration is null) return;
            var utcNow = System.DateTime.UtcNow;
            // Allows at most one evaluation per 15 seconds. For example, with calls every 10
            // seconds starting at 0, evaluations run at 0, 20 and 40.
            if (utcNow - _lastTickUtc < System.TimeSpan.FromSeconds(15)) return;
            _lastTickUtc = utcNow;

            var newlyUnlocked = GetEngine().EvaluateConditions(utcNow);
            await BroadcastNewStagesAsync(gameContext, newlyUnlocked).ConfigureAwait(false);
        }

        public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
        {
            if (Configuration is null || currentState != PlayerState.EnteredWorld || player.SelectedCharacter is not Character character) return;
            var utcNow = System.DateTime.UtcNow;
            // Missing attributes count as level 1. The state is then sent to this player even when
            // nothing was unlocked.
            var level = (int)(player.Attributes?[Stats.Level] ?? 1f);
            var newlyUnlocked = GetEngine().ObserveCharacterLevel(character.Id.ToString(), level, utcNow);
            await BroadcastNewStagesAsync(player.GameContext, newlyUnlocked).ConfigureAwait(false);
            await SendStateAsync(player, false).ConfigureAwait(false);
        }

        public void CharacterLeveledUp(Player player)
        {
            if (Configuration is null || player.SelectedCharacter is not Character character || player.Attributes is null) return;
            var utcNow = System.DateTime.UtcNow;
            var level = (int)player.Attributes[Stats.Level];
            var newlyUnlocked = GetEngine().ObserveCharacterLevel(character.Id.ToString(), level, utcNow);
            // The broadcast runs unawaited. Queued announcements are drained here only when this
            // level unlocked something.
            if (newlyUnlocked.Count > 0) _ = BroadcastNewStagesAsync(player.GameContext, newlyUnlocked);
        }

        public ValueTask SendStateAsync(Player player, bool requested)
        {
            var json = SeasonPlanStateWriter.WritePublic(GetEngine(), System.DateTime.UtcNow);
            return player.InvokeViewPlugInAsync<IRenvolorSeasonPlanViewPlugIn>(p => p.ShowSeasonPlanAsync(json, requested));
        }

        private async ValueTask BroadcastNewStagesAsync(IGameContext gameContext, IReadOnlyList<SeasonStageDefinition> newlyUnlocked)
        {
            // Queued stages come first, then fresh ones whose id is not already present, compared
            // without regard to case. EvaluateConditions both returns and queues a stage, so this
            // merge keeps one announcement per stage. It also picks up unlocks that other engines
            // recorded for the same file.
            var pending = GetEngine().TakePendingAnnouncements().ToList();
            foreach (var stage in newlyUnlocked)
            {
                if (!pending.Any(s => string.Equals(s.Id, stage.Id, StringComparison.OrdinalIgnoreCase)))
                {
                    pending.Add(stage);
                }
            }
            newlyUnlocked = pending;
            if (newlyUnlocked.Count == 0) return;

            // The state JSON is built once and sent to every player, even when AnnounceInGame is
            // off.
            var json = SeasonPlanStateWriter.WritePublic(GetEngine(), System.DateTime.UtcNow);
            var announce = GetEngine().Configuration.AnnounceInGame;
            await gameContext.ForEachPlayerAsync(async p =>
            {
                if (announce)
                {
                    // Players whose culture language is vi get NameVi, falling back to NameEn when
                    // NameVi is blank. All other players get the English text.
                    var isVi = string.Equals(p.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
                    foreach (var stage in newlyUnlocked)
                    {
                        var msg = isVi ? $"Lộ trình mùa giải: Đã mở khóa {(string.IsNullOrWhiteSpace(stage.NameVi) ? stage.NameEn : stage.NameVi)}!" : $"Season Plan unlocked: {stage.NameEn}!";
                        await p.InvokeViewPlugInAsync<IShowMessagePlugIn>(v => v.ShowMessageAsync(msg, MessageType.GoldenCenter)).ConfigureAwait(false);
                    }
                }
                await p.InvokeViewPlugInAsync<IRenvolorSeasonPlanViewPlugIn>(v => v.ShowSeasonPlanAsync(json, false)).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }
    }
}
