/*
 * Decides which configured stages are unlocked and keeps that in SeasonPlanStore, along with the
 * boss kill counts and per-character levels that drive it. ObserveBossKill and
 * ObserveCharacterLevel store their input and then call EvaluateConditions. That method unlocks
 * each still-locked stage whose date, boss or player condition holds, stamps the time and reason,
 * and queues its id under FileName. IsFeatureUnlocked and GetCurrentMaxBoxLevel run that
 * evaluation first, so a query can itself record unlocks. TakePendingAnnouncements later drains
 * the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.SeasonPlan
{
    public sealed class SeasonPlanEngine
    {
        /// <summary>
        /// The field is static, so its queues outlive any single engine. Every engine with a
        /// matching FileName shares them, including the short-lived engines that CapFor builds.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ConcurrentQueue<string>> Pending =
            new ConcurrentDictionary<string, ConcurrentQueue<string>>(StringComparer.OrdinalIgnoreCase);

        public SeasonPlanEngine(SeasonPlanConfiguration configuration, SeasonPlanStore store, bool enabled)
        {
            Configuration = configuration;
            Store = store;
            Enabled = enabled;
        }

        public SeasonPlanConfiguration Configuration { get; }

        public static int CapFor(SeasonPlanConfiguration configuration, System.DateTime utcNow)
        {
            // Builds a short-lived enabled engine over a freshly opened store, so the call can
            // record unlocks and queue announcements as a side effect. A null configuration gives
            // 0.
            return configuration is null
                ? 0
                : new SeasonPlanEngine(configuration, SeasonPlanStore.Open(configuration.FileName), true)
                    .GetCurrentMaxBoxLevel(utcNow);
        }

        public SeasonPlanStore Store { get; }
        public bool Enabled { get; }

        public IReadOnlyList<SeasonStageDefinition> EvaluateConditions(System.DateTime utcNow)
        {
            if (!Enabled) return System.Array.Empty<SeasonStageDefinition>();
            // SpecifyKind only relabels the value, so a local time passed in is compared as if its
            // clock reading were UTC. UnlockAtUtc is treated the same way.
            var now = System.DateTime.SpecifyKind(utcNow, System.DateTimeKind.Utc);

            var newlyUnlocked = new List<SeasonStageDefinition>();
            Store.Mutate(data =>
            {
                var dirty = false;
                foreach (var stage in Configuration.Stages)
                {
                    // Blank ids are never unlocked here, and stored stages are skipped, so the
                    // first recorded time and reason stay.
                    if (string.IsNullOrWhiteSpace(stage.Id) || data.UnlockedStages.ContainsKey(stage.Id)) continue;

                    string reason = null;
                    // Conditions are tried in the order date, boss, players, and the first one
                    // that holds names the reason. A stage that meets both its date and its player
                    // condition is therefore recorded as date.
                    if (stage.UnlockAtUtc.HasValue && now >= System.DateTime.SpecifyKind(stage.UnlockAtUtc.Value, System.DateTimeKind.Utc))
                    {
                        reason = "date";
                    }
                    else if (!string.IsNullOrWhiteSpace(stage.RequiredBossId) &&
                        data.BossKills.TryGetValue(stage.RequiredBossId.Trim(), out var kills) &&
                        kills >= System.Math.Max(1, stage.RequiredBossKills))
                    {
                        // A RequiredBossKills of 0 or less still needs one kill. The boss id is
                        // trimmed to match the key that ObserveBossKill stores.
                        reason = "boss";
                    }
                    else if (stage.RequiredPlayerLevel > 0 && stage.RequiredPlayersCount > 0 &&
                        data.CharacterLevels.Values.Count(lvl => lvl >= stage.RequiredPlayerLevel) >= stage.RequiredPlayersCount)
                    {
                        // Counts characters whose highest stored level reaches the requirement.
                        // The check applies only when both the level and the count are positive.
                        reason = "players";
                    }

                    if (reason is not null)
                    {
                        data.UnlockedStages[stage.Id] = now;
                        data.UnlockReasons[stage.Id] = reason;
                        newlyUnlocked.Add(stage);
                        var queueKey = Configuration.FileName ?? string.Empty;
                        Pending.GetOrAdd(queueKey, static _ => new ConcurrentQueue<string>()).Enqueue(stage.Id);
                        dirty = true;
                    }
                }
                return (dirty, dirty);
            });
            return newlyUnlocked;
        }

        /// <summary>
        /// Drains this file's queue fully, so a queued id is handed out once. Ids missing from
        /// Configuration.Stages are dropped, and matching ignores case.
        /// </summary>
        public IReadOnlyList<SeasonStageDefinition> TakePendingAnnouncements()
        {
            var result = new List<SeasonStageDefinition>();
            if (!Pending.TryGetValue(Configuration.FileName ?? string.Empty, out var queue))
                return result;

            while (queue.TryDequeue(out var id))
            {
                var matched = Configuration.Stages.FirstOrDefault(s => string.Equals(s.Id, id, StringComparison.OrdinalIgnoreCase));
                if (matched is not null)
                {
                    // Avoid duplicates
                    if (!result.Contains(matched))
                    {
                        result.Add(matched);
                    }
                }
            }
            return result;
        }

        public IReadOnlyList<SeasonStageDefinition> ObserveBossKill(string bossId, System.DateTime utcNow)
        {
            if (!Enabled || string.IsNullOrWhiteSpace(bossId)) return System.Array.Empty<SeasonStageDefinition>();
            var key = bossId.Trim();
            Store.Mutate(data =>
            {
                data.BossKills.TryGetValue(key, out var current);
                data.BossKills[key] = current + 1;
                return (true, current + 1);
            });
            return EvaluateConditions(utcNow);
        }

        /// <summary>
        /// Stores a level only when it rises. With 350 stored, reporting 340 returns an empty list
        /// without evaluating, while reporting 400 stores it and evaluates.
        /// </summary>
        public IReadOnlyList<SeasonStageDefinition> ObserveCharacterLevel(string characterId, int level, System.DateTime utcNow)
        {
            if (!Enabled || string.IsNullOrWhiteSpace(characterId) || level <= 0) return System.Array.Empty<SeasonStageDefinition>();
            var changed = Store.Mutate(data =>
            {
                data.CharacterLevels.TryGetValue(characterId, out var current);
                if (level <= current) return (false, false);
                data.CharacterLevels[characterId] = level;
                return (true, true);
            });
            return changed ? EvaluateConditions(utcNow) : System.Array.Empty<SeasonStageDefinition>();
        }

        /// <summary>
        /// Ignores Enabled, accepts ids outside Configuration.Stages and queues no announcement. A
        /// removal lasts only until the next evaluation, which unlocks the stage again if a
        /// condition still holds.
        /// </summary>
        public void SetStageUnlocked(string stageId, bool unlocked, System.DateTime utcNow)
        {
            if (string.IsNullOrWhiteSpace(stageId)) return;
            var now = System.DateTime.SpecifyKind(utcNow, System.DateTimeKind.Utc);
            Store.Mutate(data =>
            {
                if (unlocked)
                {
                    data.UnlockedStages[stageId] = now;
                    data.UnlockReasons[stageId] = "admin";
                }
                else
                {
                    data.UnlockedStages.Remove(stageId);
                    data.UnlockReasons.Remove(stageId);
                }
                return (true, true);
            });
        }

        /// <summary>
        /// A gate is open when the engine is disabled or when no stage lists the gate. Otherwise it
        /// opens once any stage that lists it is unlocked.
        /// </summary>
        public bool IsFeatureUnlocked(SeasonFeatureGate gate, System.DateTime utcNow)
        {
            if (!Enabled) return true;
            EvaluateConditions(utcNow);

            var declaringStages = Configuration.Stages.Where(s => s.Unlocks.Contains(gate)).ToList();
            if (declaringStages.Count == 0) return true;

            return Store.Read(data => declaringStages.Any(s => data.UnlockedStages.ContainsKey(s.Id)));
        }

        /// <summary>
        /// With the default stages 1, 2 and 4 unlocked the cap is 4. With none unlocked, or when
        /// the engine is disabled, it is 0.
        /// </summary>
        public int GetCurrentMaxBoxLevel(System.DateTime utcNow)
        {
            if (!Enabled) return 0;
            EvaluateConditions(utcNow);

            return Store.Read(data =>
            {
                var cap = 0;
                foreach (var stage in Configuration.Stages)
                {
                    if (data.UnlockedStages.ContainsKey(stage.Id))
                    {
                        if (stage.MaxBoxLevel > cap) cap = stage.MaxBoxLevel;
                    }
                }
                return cap;
            });
        }
    }
}
