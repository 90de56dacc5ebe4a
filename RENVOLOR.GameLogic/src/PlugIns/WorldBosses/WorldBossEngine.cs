using System.Globalization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// The boss domain logic and the weekly rankings kept in its store. Everything time
/// related happens against an instant given by the caller, so the whole thing replays
/// from a test without a single timer.
///
/// Owns no threads of its own. The ticks drive <see cref="Plan"/>,
/// <see cref="RegisterSpawn"/> and the kill, and every member takes
/// <see cref="WorldBossStore.Lock"/> before it touches the store.
/// </summary>
public sealed class WorldBossEngine
{
    /// <summary> Kills kept for the leaderboard. </summary>
    public const int KeptKills = 30;
    /// <summary> Announcements kept. </summary>
    public const int KeptAnnouncements = 20;
    /// <summary> Hunters listed under one kill. </summary>
    public const int KeptLines = 50;
    /// <summary> Ranks a kill and a weekly category pay. </summary>
    public const int PaidRanks = 10;

    public WorldBossEngine(WorldBossesConfiguration configuration, WorldBossStore store)
    {
        Configuration = configuration;
        Store = store;
        Clock = new MissionClock(configuration.TimeZone, 0);
    }

    public WorldBossesConfiguration Configuration { get; }
    public WorldBossStore Store { get; }
    public MissionClock Clock { get; }

    public TimeZoneInfo TimeZone => Clock.TimeZone;

    /// <summary> The reward a tier pays out. </summary>
    public static MissionReward RewardOf(WorldBossDefinition boss, string tier) => tier switch
    {
        "top1" => boss.Top1,
        "top2" => boss.Top2,
        "top3" => boss.Top3,
        "top10" => boss.Top10,
        "participation" => boss.Participation,
        _ => boss.LastHit
    };

    /// <summary> The paid tier a rank falls into, <c>null</c> outside the paid ten. </summary>
    public static string? RankTier(int rank) => rank switch
    {
        1 => "top1",
        2 => "top2",
        3 => "top3",
        _ when rank is >= 1 and <= PaidRanks => "top10",
        _ => null
    };

    /// <summary>
    /// Fills a broadcast template.
    /// </summary>
    public static string Fill(string template, string boss, string map,
        IReadOnlyDictionary<string, string>? values = null)
    {
        // A null template gives an empty string. Boss and map are replaced first, then the values
        // in order, so text inserted by an earlier replacement is seen by later ones.
        string text = (template ?? string.Empty)
            .Replace("{boss}", boss, StringComparison.Ordinal)
            .Replace("{map}", map, StringComparison.Ordinal);
        foreach ((string key, string value) in values ?? new Dictionary<string, string>())
        {
            text = text.Replace("{" + key + "}", value, StringComparison.Ordinal);
        }
        return text;
    }

    /// <summary>
    /// The ranked hunters of a boss, group by group. When ranked by party, the members
    /// of a party share one rank and their summed damage.
    /// </summary>
    public static List<(WorldBossDamageEntry Entry, int Rank, long GroupDamage)> Rank(
        WorldBossAliveState alive, WorldBossRankBy rankBy)
    {
        // Hunters without damage are never ranked, rewarded or listed.
        List<WorldBossDamageEntry> entries = alive.Damage.Values.Where(e => e.Damage > 0).ToList();

        // Party keys and player keys carry different prefixes, so a party name never merges with a
        // character id. Entries without a party, and every entry when ranking by player, stand
        // alone.
        List<(List<WorldBossDamageEntry> Members, long Damage)> groups = entries
            .GroupBy(e => rankBy == WorldBossRankBy.Party && !string.IsNullOrEmpty(e.Party)
                ? "party:" + e.Party
                : "player:" + e.CharacterId)
            .Select(g =>
            {
                List<WorldBossDamageEntry> members = g.OrderByDescending(e => e.Damage)
                    .ThenBy(e => e.Name, StringComparer.Ordinal).ToList();
                return (members, Damage: g.Sum(e => e.Damage));
            })
            .OrderByDescending(g => g.Damage).ThenBy(g => g.members[0].Name, StringComparer.Ordinal)
            .ToList();

        var ranked = new List<(WorldBossDamageEntry, int, long)>();
        for (int index = 0; index < groups.Count; index++)
        {
            // AddRange enumerates the Select at once, so the captured index is read before the
            // loop moves on.
            ranked.AddRange(groups[index].Members.Select(m => (m, index + 1, groups[index].Damage)));
        }
        return ranked;
    }

    /// <summary> One settlement, as the grants the weekly rewarding pass hands over. </summary>
    public static List<CoinGrant> RankingGrants(WeeklyResult result)
    {
        // Winners with no coins or no login are left out. Each grant's reference is unique per
        // week, category and character.
        return result.Winners
            .SelectMany(w => w.Value
                .Where(winner => winner.Coins > 0 && winner.Login.Length > 0)
                .Select(winner => new CoinGrant(winner.Login, winner.CoinType, winner.Coins,
                    string.Create(CultureInfo.InvariantCulture,
                        $"Weekly ranking {w.Key}, week of {result.Week}: rank {winner.Rank} ({winner.Name})"),
                    $"renvolor-week:{result.Week}:{w.Key}:{winner.CharacterId}")))
            .ToList();
    }

    public WorldBossDefinition? Boss(string bossId)
    {
        return Configuration.Bosses.FirstOrDefault(b => string.Equals(b.Id, bossId, StringComparison.Ordinal));
    }

    /// <summary> The next spawn of one boss, <c>null</c> while its schedule is empty. </summary>
    public DateTime? NextSpawn(WorldBossDefinition boss, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            return StateOf(boss, nowUtc).NextSpawnUtc;
        }
    }

    /// <summary>
    /// What the ticks must do now. Despawns first, then due spawns, then the
    /// announcements, and the next spawn of every hosted boss is moved off its stamp
    /// the moment it is handed over rather than when the spawn lands.
    /// </summary>
    public List<WorldBossAction> Plan(IEnumerable<WorldBossDefinition> hosted, byte serverId, DateTime nowUtc)
    {
        var actions = new List<WorldBossAction>();
        lock (Store.Lock)
        {
            WorldBossStoreData data = Store.Data;

            foreach (WorldBossAliveState alive in data.Alive.Where(a => a.ServerId == serverId).ToList())
            {
                WorldBossDefinition? boss = Boss(alive.BossId);
                // A boss missing from the configuration, or disabled, is despawned at once, with a
                // null definition when missing. Despawn is only planned here. The instance stays
                // live until Kill or Escape removes it, so it is planned again on each tick until
                // then.
                if (boss == null || !boss.Enabled || nowUtc >= alive.DespawnAtUtc)
                {
                    actions.Add(new WorldBossAction(WorldBossActionKind.Despawn, boss, alive.DespawnAtUtc,
                        alive.InstanceId));
                }
            }

            foreach (WorldBossDefinition boss in hosted.Where(b => b.Enabled && !string.IsNullOrWhiteSpace(b.Id)))
            {
                WorldBossState state = StateOf(boss, nowUtc);
                // A boss whose schedule yields no spawn is skipped, and StateOf asks the schedule
                // again on the next call.
                if (state.NextSpawnUtc is not { } instant)
                {
                    continue;
                }

                if (nowUtc >= instant)
                {
                    // This looks at the live bosses of every server, not only serverId, so one
                    // running instance of this boss anywhere holds back the spawn.
                    bool running = data.Alive.Any(a => a.BossId == boss.Id);
                    // A stamp older than the boss' lifetime is dropped. With DespawnMinutes 30, a
                    // tick 45 minutes late spawns nothing. Values below 1 count as one minute.
                    if (!running && nowUtc - instant < TimeSpan.FromMinutes(Math.Max(1, boss.DespawnMinutes)))
                    {
                        actions.Add(new WorldBossAction(WorldBossActionKind.Spawn, boss, instant, null));
                    }
                    // The next stamp moves on whenever a due stamp is handed over, even when no
                    // spawn was queued because the boss still runs or the tick came too late. A
                    // missed stamp is skipped and never retried.
                    state.NextSpawnUtc = WorldBossSchedule.Next(boss, TimeZone, nowUtc);
                    Store.Changed();
                    continue;
                }

                if (boss.AnnounceMinutesBefore > 0
                    && nowUtc >= instant.AddMinutes(-boss.AnnounceMinutesBefore)
                    && state.AnnouncedUtc != instant)
                {
                    // The stamp itself marks the warning, so each spawn stamp is announced once
                    // and the next stamp is warned anew.
                    state.AnnouncedUtc = instant;
                    Store.Changed();
                    actions.Add(new WorldBossAction(WorldBossActionKind.Soon, boss, instant, null));
                }
            }
        }
        return actions;
    }

    /// <summary> Books a spawn the world-object host has put on a map. </summary>
    public WorldBossAliveState RegisterSpawn(WorldBossDefinition boss, byte serverId, byte x, byte y,
        long maximumHealth, DateTime nowUtc)
    {
        // The instance id joins boss id, spawn time to the second and server. Lifetime and health
        // are floored at 1, so the despawn and the per-hit cap never work with zero.
        var alive = new WorldBossAliveState
        {
            BossId = boss.Id,
            ServerId = serverId,
            InstanceId = string.Create(CultureInfo.InvariantCulture, $"{boss.Id}-{nowUtc:yyyyMMddHHmmss}-{serverId}"),
            MapNumber = boss.MapNumber,
            X = x,
            Y = y,
            SpawnedAtUtc = nowUtc,
            DespawnAtUtc = nowUtc.AddMinutes(Math.Max(1, boss.DespawnMinutes)),
            MaximumHealth = Math.Max(1L, maximumHealth)
        };

        lock (Store.Lock)
        {
            Store.Data.Alive.Add(alive);
            Store.Changed();
        }
        return alive;
    }

    public WorldBossAliveState? Alive(string instanceId)
    {
        lock (Store.Lock)
        {
            WorldBossAliveState? alive = Store.Data.Alive.FirstOrDefault(a => a.InstanceId == instanceId);
            // Callers get a copy, damage entries included, so they can read it outside the lock
            // while hits keep landing.
            return alive == null ? null : Copy(alive);
        }
    }

    public List<WorldBossAliveState> AllAlive()
    {
        lock (Store.Lock)
        {
            return Store.Data.Alive.Select(Copy).ToList();
        }
    }

    /// <summary>
    /// Books a hunter's damage on one boss. The name, account and party are recorded
    /// as they are now, and a single hit counts for no more than the boss' health.
    /// </summary>
    public bool RecordDamage(string instanceId, string characterId, string name, string login, string party,
        long damage)
    {
        // Zero and negative hits are refused before the lock is taken.
        if (damage <= 0)
        {
            return false;
        }
        lock (Store.Lock)
        {
            WorldBossAliveState? alive = Store.Data.Alive.FirstOrDefault(a => a.InstanceId == instanceId);
            if (alive == null)
            {
                return false;
            }
            if (!alive.Damage.TryGetValue(characterId, out WorldBossDamageEntry? entry))
            {
                entry = new WorldBossDamageEntry { CharacterId = characterId };
                alive.Damage[characterId] = entry;
            }
            // Name, login and party are overwritten on every hit, so a hunter who changes party is
            // ranked with the party of the last hit.
            entry.Name = name;
            entry.Login = login;
            entry.Party = party;
            // Each hit is capped at the boss' health, not the running total, so damage summed over
            // many hits can exceed MaximumHealth.
            entry.Damage += Math.Min(damage, alive.MaximumHealth);
            Store.Changed();
            return true;
        }
    }

    /// <summary>
    /// The kill. Pays the ranked hunters, books the boss hunt points and leaves the
    /// receipt that every port broadcast is filled from.
    /// </summary>
    /// <param name="lastHitCharacterId">The character that swung the last blow.</param>
    /// <param name="nowUtc">When the boss fell.</param>
    /// <returns>The receipt and the grants the caller pays out, or <c>null</c> for an unknown instance.</returns>
    public WorldBossKillOutcome? Kill(string instanceId, string? lastHitCharacterId, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            WorldBossStoreData data = Store.Data;
            WorldBossAliveState? alive = data.Alive.FirstOrDefault(a => a.InstanceId == instanceId);
            if (alive == null)
            {
                return null;
            }
            // The instance leaves the live list before anything is paid, so a second Kill or an
            // Escape of the same instance returns null and cannot pay twice.
            data.Alive.Remove(alive);

            // A boss dropped from the configuration still settles, with its id standing in for
            // both names and every other setting as a new definition leaves it.
            WorldBossDefinition boss = Boss(alive.BossId) ?? new WorldBossDefinition
            {
                Id = alive.BossId, NameEn = alive.BossId, NameVi = alive.BossId
            };

            List<(WorldBossDamageEntry Entry, int Rank, long GroupDamage)> ranked = Rank(alive, boss.RankBy);
            // The sum of individual damage equals the summed group damage, since every entry sits
            // in exactly one group.
            long total = ranked.Sum(r => r.Entry.Damage);
            WorldBossKillRecord record = NewRecord(alive, boss, nowUtc, killed: true, total: total);

            var grants = new Dictionary<string, List<WorldBossOwedReward>>(StringComparer.Ordinal);
            // A last hitter with no recorded damage earns no last-hit tier and leaves no name on
            // the record.
            WorldBossDamageEntry? lastHit = lastHitCharacterId != null
                && alive.Damage.TryGetValue(lastHitCharacterId, out WorldBossDamageEntry? hit)
                && hit.Damage > 0
                    ? hit
                    : null;
            record.LastHit = lastHit?.Name;

            // Closes an ended week first, so the boss hunt points below land in the week the kill
            // happened.
            RollWeek(nowUtc);
            foreach ((WorldBossDamageEntry entry, int rank, _) in ranked)
            {
                // Share is a percentage of all ranked damage, so 2,500 of 10,000 is 25.
                double share = total > 0 ? entry.Damage * 100.0 / total : 0;
                var tiers = new List<string>();
                string? tier = RankTier(rank);
                if (tier != null)
                {
                    tiers.Add(tier);
                }
                if (share >= boss.ParticipationMinimumPercent
                    || (boss.ParticipationMinimumDamage > 0 && entry.Damage >= boss.ParticipationMinimumDamage))
                {
                    // Within the paid ranks, participation is added only when the boss allows
                    // both. Below them, meeting either threshold is enough.
                    if (rank > PaidRanks || boss.TopAlsoGetParticipation)
                    {
                        tiers.Add("participation");
                    }
                }
                // Rank hands back the same entry objects held in alive.Damage, so reference
                // equality finds the last hitter's line.
                if (ReferenceEquals(lastHit, entry))
                {
                    tiers.Add("lasthit");
                }

                // Math.Round rounds halves to even, so 10 hunt points at a 25% share gives 2.5,
                // booked as 2. Any ranked hunter of a boss worth points gets at least 1.
                int boost = boss.HuntPoints > 0 ? Math.Max(1, (int)Math.Round(boss.HuntPoints * share / 100)) : 0;
                if (boost > 0)
                {
                    AddPointsLocked(WeeklyCategory.BossHunt, entry.CharacterId, entry.Name, entry.Login, boost, nowUtc);
                }

                var owed = new List<WorldBossOwedReward>();
                foreach (string awarded in tiers)
                {
                    MissionReward reward = RewardOf(boss, awarded);
                    // A tier with an empty reward stays listed on the line but owes nothing.
                    if (reward.IsEmpty)
                    {
                        continue;
                    }
                    // The reference is unique per instance, character and tier. It keeps the
                    // pending list and ReturnOwed from holding the same reward twice.
                    owed.Add(new WorldBossOwedReward
                    {
                        Reference = $"renvolor-boss:{alive.InstanceId}:{entry.CharacterId}:{awarded}",
                        Reason = string.Create(CultureInfo.InvariantCulture,
                            $"World boss {boss.NameEn}: {TierCaption(awarded, rank)}"),
                        BossEn = boss.NameEn,
                        BossVi = boss.NameVi,
                        Tier = awarded,
                        Login = entry.Login,
                        Reward = CopyReward(reward),
                        EarnedAtUtc = nowUtc
                    });
                }
                if (owed.Count > 0)
                {
                    // The grants hold only what this kill earned, while pending also keeps rewards
                    // from earlier kills that are still waiting.
                    grants[entry.CharacterId] = owed;
                    if (!data.Owed.TryGetValue(entry.CharacterId, out List<WorldBossOwedReward>? pending))
                    {
                        pending = [];
                        data.Owed[entry.CharacterId] = pending;
                    }
                    // Rewards whose reference is already waiting are skipped.
                    pending.AddRange(owed.Where(e => pending.All(o => o.Reference != e.Reference)));
                }

                // Every ranked hunter is paid and scored, but only the first KeptLines lines are
                // stored on the record.
                if (record.Lines.Count < KeptLines)
                {
                    record.Lines.Add(new WorldBossKillLine
                    {
                        Rank = rank,
                        Name = entry.Name,
                        Party = entry.Party,
                        Damage = entry.Damage,
                        Share = Math.Round(share, 2),
                        Points = boost,
                        Tiers = tiers
                    });
                }
            }

            Keep(record);
            Store.Changed();
            return new WorldBossKillOutcome(record, grants);
        }
    }

    /// <summary> A boss that despawned without a kill. </summary>
    public WorldBossKillRecord? Escape(string instanceId, DateTime nowUtc, bool keep = true)
    {
        lock (Store.Lock)
        {
            WorldBossStoreData data = Store.Data;
            WorldBossAliveState? alive = data.Alive.FirstOrDefault(a => a.InstanceId == instanceId);
            if (alive == null)
            {
                return null;
            }
            data.Alive.Remove(alive);
            WorldBossDefinition boss = Boss(alive.BossId) ?? new WorldBossDefinition
            {
                Id = alive.BossId, NameEn = alive.BossId, NameVi = alive.BossId
            };
            List<(WorldBossDamageEntry Entry, int Rank, long GroupDamage)> ranked = Rank(alive, boss.RankBy);
            long total = ranked.Sum(r => r.Entry.Damage);
            WorldBossKillRecord record = NewRecord(alive, boss, nowUtc, killed: false, total: total);
            record.Lines.AddRange(ranked.Take(KeptLines).Select(r => new WorldBossKillLine
            {
                Rank = r.Rank,
                Name = r.Entry.Name,
                Party = r.Entry.Party,
                Damage = r.Entry.Damage,
                Share = total > 0 ? Math.Round(r.Entry.Damage * 100.0 / total, 2) : 0
            }));
            // With keep false, the instance is still removed but not listed among the kills. An
            // escape never pays rewards or points.
            if (keep)
            {
                Keep(record);
            }
            Store.Changed();
            return record;
        }
    }

    public void AddAnnouncement(WorldBossAnnouncement announcement)
    {
        lock (Store.Lock)
        {
            List<WorldBossAnnouncement> list = Store.Data.Announcements;
            // The newest goes first, and past KeptAnnouncements the oldest fall off the end.
            list.Insert(0, announcement);
            if (list.Count > KeptAnnouncements)
            {
                list.RemoveRange(KeptAnnouncements, list.Count - KeptAnnouncements);
            }
            Store.Changed();
        }
    }

    public List<WorldBossKillRecord> Kills()
    {
        lock (Store.Lock)
        {
            return Store.Data.Kills.ToList();
        }
    }

    public List<WorldBossOwedReward> Owed(string characterId)
    {
        lock (Store.Lock)
        {
            return Store.Data.Owed.TryGetValue(characterId, out List<WorldBossOwedReward>? owed)
                ? owed.ToList()
                : [];
        }
    }

    /// <summary> The rewards a character has waiting, taken out of the store so a payout is paid once. </summary>
    public List<WorldBossOwedReward> TakeOwed(string characterId)
    {
        lock (Store.Lock)
        {
            // Removing under the lock hands a character's rewards to one caller only, and
            // ReturnOwed puts them back if paying fails.
            if (!Store.Data.Owed.Remove(characterId, out List<WorldBossOwedReward>? owed))
            {
                return [];
            }
            Store.Changed();
            return owed;
        }
    }

    /// <summary> Puts a payout back when the host could not settle it. </summary>
    public void ReturnOwed(string characterId, IEnumerable<WorldBossOwedReward> rewards)
    {
        List<WorldBossOwedReward> list = rewards.ToList();
        if (list.Count == 0)
        {
            return;
        }
        lock (Store.Lock)
        {
            if (!Store.Data.Owed.TryGetValue(characterId, out List<WorldBossOwedReward>? owed))
            {
                owed = [];
                Store.Data.Owed[characterId] = owed;
            }
            // Returned rewards go back in front of any earned since the take, and references
            // already waiting are skipped.
            owed.InsertRange(0, list.Where(r => owed.All(o => o.Reference != r.Reference)));
            Store.Changed();
        }
    }

    /// <summary> Adds points to the open week of a weekly category. </summary>
    public void AddPoints(WeeklyCategory category, string characterId, string name, string login, long points,
        DateTime nowUtc)
    {
        // Zero and negative points are ignored, and the week is not rolled for them.
        if (points <= 0)
        {
            return;
        }
        lock (Store.Lock)
        {
            RollWeek(nowUtc);
            AddPointsLocked(category, characterId, name, login, points, nowUtc);
            Store.Changed();
        }
    }

    /// <summary> The week's Castle Siege winner, stamped by the host when the siege ends </summary>
    public void SetCastleSiegeWinner(Guid guildId, string guildName, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            RollWeek(nowUtc);
            Store.Data.CastleSiegeGuildId = guildId;
            Store.Data.CastleSiegeGuildName = guildName;
            Store.Changed();
        }
    }

    /// <summary>
    /// The open week's standings, best first. The week closes itself before anyone is
    /// ranked against it, so a week that has ended is never served as if it still ran.
    /// </summary>
    /// <param name="count">How many places to list.</param>
    public List<(int Rank, string CharacterId, WeeklyRankingEntry Entry)> Ranking(
        WeeklyCategory category, DateTime nowUtc, int count = PaidRanks)
    {
        lock (Store.Lock)
        {
            RollWeek(nowUtc);
            return RankingLocked(Store.Data, category, count);
        }
    }

    /// <summary> One hunter's points and place in the open week. </summary>
    public (long Points, int Rank) PointsOf(WeeklyCategory category, string characterId, DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            RollWeek(nowUtc);
            List<(int Rank, string CharacterId, WeeklyRankingEntry Entry)> all =
                RankingLocked(Store.Data, category, int.MaxValue);
            int index = all.FindIndex(r => r.CharacterId == characterId);
            // A hunter without points in the open week reads as 0 points at rank 0.
            return index < 0 ? (0, 0) : (all[index].Entry.Points, all[index].Rank);
        }
    }

    /// <summary>
    /// Closes the open week the moment its key is gone: the standings are settled
    /// into the results that still owe their prizes and a fresh week opens. Called
    /// by the ticks and by every read, so the answer is the same whoever asks first.
    /// </summary>
    public void RollWeek(DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            WorldBossStoreData data = Store.Data;
            string key = Clock.WeekKey(nowUtc);
            // An unchanged key means the week is still open, the usual path on every read.
            if (data.WeekKey == key)
            {
                return;
            }

            // Nothing is settled on the very first roll, when no week is open yet, or for a week
            // already paid.
            if (data.WeekKey.Length > 0 && !data.PaidWeeks.Contains(data.WeekKey))
            {
                var result = new WeeklyResult
                {
                    Week = data.WeekKey,
                    CastleSiegeGuild = data.CastleSiegeGuildName,
                    CastleSiegeGuildId = data.CastleSiegeGuildId
                };
                foreach (WeeklyCategory category in new[]
                         {
                             WeeklyCategory.BossHunt, WeeklyCategory.BloodCastle,
                             WeeklyCategory.DevilSquare, WeeklyCategory.ChaosCastle
                         })
                {
                    // Coins follow the category's configuration at settle time. A disabled
                    // category still lists its winners, with no coins.
                    WeeklyRankingConfiguration ranking = Configuration.Ranking(category);
                    result.Winners[category] = RankingLocked(data, category, PaidRanks)
                        .Select(r => new WeeklyWinner
                        {
                            Rank = r.Rank,
                            CharacterId = r.CharacterId,
                            Name = r.Entry.Name,
                            Login = r.Entry.Login,
                            Points = r.Entry.Points,
                            Coins = ranking.Enabled ? ranking.CoinsOf(r.Rank) : 0,
                            CoinType = ranking.CoinType
                        })
                        .ToList();
                }

                // A week settled again replaces its pending result rather than adding a second
                // one.
                data.PendingWeeks.RemoveAll(w => w.Week == result.Week);
                data.PendingWeeks.Add(result);
                data.LastWeek = result;
            }

            // The new week starts with empty standings and no siege winner, whether or not the old
            // one was settled.
            data.WeekKey = key;
            data.Week.Clear();
            data.CastleSiegeGuildId = null;
            data.CastleSiegeGuildName = null;
            Store.Changed();
        }
    }

    /// <summary> Settled weeks the rewarding pass has not finished paying. </summary>
    public List<WeeklyResult> TakeUnpaidWeeks(DateTime nowUtc)
    {
        lock (Store.Lock)
        {
            RollWeek(nowUtc);
            return Store.Data.PendingWeeks.Where(w => !Store.Data.PaidWeeks.Contains(w.Week)).ToList();
        }
    }

    /// <summary> The pass claims the week once every ranking has been ledgered, so a half-run pays the rest next tick. </summary>
    public void MarkPaid(WeeklyResult result)
    {
        string week = result.Week;
        lock (Store.Lock)
        {
            WorldBossStoreData data = Store.Data;
            // keep the newest settled board, weeks settle in order so the week
            // that compares greatest is the latest one produced
            if (data.LastWeek == null || string.CompareOrdinal(data.LastWeek.Week, week) <= 0)
            {
                data.LastWeek = result;
            }
            if (!data.PaidWeeks.Contains(week))
            {
                data.PaidWeeks.Add(week);
                // a handful of weeks is enough to stop re-pays;
                // keep it bounded so the store stays small
                if (data.PaidWeeks.Count > 60)
                {
                    data.PaidWeeks.RemoveAt(0);
                }
            }
            data.PendingWeeks.RemoveAll(w => w.Week == week);
            Store.Changed();
        }
    }

    private static string TierCaption(string tier, int rank) => tier switch
    {
        "participation" => "participation",
        "lasthit" => "last hit",
        _ => string.Create(CultureInfo.InvariantCulture, $"rank {rank}")
    };

    /// <summary> An independent copy, the carry crosses threads and outlives the lock. </summary>
    private static MissionReward CopyReward(MissionReward reward) => new()
    {
        Zen = reward.Zen,
        Coins = reward.Coins,
        CoinType = reward.CoinType,
        Items = reward.Items.Where(i => i.Count > 0)
            .Select(i => new MissionItemReward
            {
                Group = i.Group, Number = i.Number, Level = i.Level, Count = i.Count
            })
            .ToList()
    };

    private static WorldBossAliveState Copy(WorldBossAliveState alive) => new()
    {
        BossId = alive.BossId,
        ServerId = alive.ServerId,
        InstanceId = alive.InstanceId,
        MapNumber = alive.MapNumber,
        X = alive.X,
        Y = alive.Y,
        SpawnedAtUtc = alive.SpawnedAtUtc,
        DespawnAtUtc = alive.DespawnAtUtc,
        MaximumHealth = alive.MaximumHealth,
        Damage = alive.Damage.ToDictionary(d => d.Key, d => new WorldBossDamageEntry
        {
            CharacterId = d.Value.CharacterId,
            Name = d.Value.Name,
            Login = d.Value.Login,
            Party = d.Value.Party,
            Damage = d.Value.Damage
        }, StringComparer.Ordinal)
    };

    private static WorldBossKillRecord NewRecord(WorldBossAliveState alive, WorldBossDefinition boss,
        DateTime nowUtc, bool killed, long total) => new()
    {
        InstanceId = alive.InstanceId,
        BossId = alive.BossId,
        NameEn = boss.NameEn,
        NameVi = boss.NameVi,
        MapNumber = alive.MapNumber,
        ServerId = alive.ServerId,
        SpawnedAtUtc = alive.SpawnedAtUtc,
        EndedAtUtc = nowUtc,
        Killed = killed,
        TotalDamage = total
    };

    private static List<(int Rank, string CharacterId, WeeklyRankingEntry Entry)> RankingLocked(
        WorldBossStoreData data, WeeklyCategory category, int count)
    {
        if (!data.Week.TryGetValue(category, out Dictionary<string, WeeklyRankingEntry>? week))
        {
            return [];
        }
        // Zero points never rank. Ties go to whoever reached the score first, then to the ordinal
        // name, and ranks run 1, 2, 3 without sharing.
        return week.Where(e => e.Value.Points > 0)
            .OrderByDescending(e => e.Value.Points)
            .ThenBy(e => e.Value.UpdatedAtUtc)
            .ThenBy(e => e.Value.Name, StringComparer.Ordinal)
            .Take(count)
            .Select((e, index) => (index + 1, e.Key, e.Value))
            .ToList();
    }

    /// <summary> Everything that decides when a boss appears, so a changed schedule is noticed. </summary>
    private static string ScheduleKey(WorldBossDefinition boss) =>
        string.Join('|', boss.ScheduleKind, boss.EveryHours, boss.StartTime, boss.FixedTimes,
            string.Join(',', (boss.Days ?? []).OrderBy(d => d)));

    private void AddPointsLocked(WeeklyCategory category, string characterId, string name, string login,
        long points, DateTime nowUtc)
    {
        WorldBossStoreData data = Store.Data;
        if (!data.Week.TryGetValue(category, out Dictionary<string, WeeklyRankingEntry>? week))
        {
            week = new Dictionary<string, WeeklyRankingEntry>(StringComparer.Ordinal);
            data.Week[category] = week;
        }
        if (!week.TryGetValue(characterId, out WeeklyRankingEntry? entry))
        {
            entry = new WeeklyRankingEntry();
            week[characterId] = entry;
        }
        entry.Name = name;
        entry.Login = login;
        // UpdatedAtUtc moves with every addition, so a hunter who adds points later loses a tie on
        // equal points.
        entry.Points += points;
        entry.UpdatedAtUtc = nowUtc;
    }

    private void Keep(WorldBossKillRecord record)
    {
        List<WorldBossKillRecord> list = Store.Data.Kills;
        // The newest goes first, and past KeptKills the oldest fall off the end.
        list.Insert(0, record);
        if (list.Count > KeptKills)
        {
            list.RemoveRange(KeptKills, list.Count - KeptKills);
        }
    }

    /// <summary>
    /// A boss' state with its next spawn worked out from the schedule and the clock,
    /// recomputed whenever the schedule behind it changes.
    /// </summary>
    private WorldBossState StateOf(WorldBossDefinition boss, DateTime nowUtc)
    {
        WorldBossStoreData data = Store.Data;
        if (!data.Bosses.TryGetValue(boss.Id, out WorldBossState? state))
        {
            state = new WorldBossState();
            data.Bosses[boss.Id] = state;
        }
        string key = ScheduleKey(boss);
        // The spawn is worked out again only when the schedule changed or no stamp is stored.
        // Otherwise the stored stamp stands even after it has passed, so Plan sees it as due.
        if (state.ScheduleKey != key || !state.NextSpawnUtc.HasValue)
        {
            state.ScheduleKey = key;
            state.NextSpawnUtc = WorldBossSchedule.Next(boss, TimeZone, nowUtc);
            Store.Changed();
        }
        return state;
    }
}
