/*
 * Builds a ranking-and-stats state payload for a player's client view and applies bulk stat point
 * allocations. SendStateAsync merges three sources: a shared cached snapshot of top characters,
 * guilds and event boards, the live player list for online status, and the requesting player's own
 * attributes. It then serializes the result through PlayerRankingEngine and hands it to the view
 * plug-in. HandleBulkAddStatsAsync validates the request with PlanBulkAddStats and applies each
 * stat through IncreaseStatsAction. It then calls SendStateAsync so the client sees the new
 * points. The snapshot is refreshed from persistence under a semaphore only once the cache window
 * expires.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using Guild = RENVOLOR.DataModel.Entities.Guild;

namespace RENVOLOR.GameLogic.PlugIns.PlayerRanking;

/// <summary>
/// Feature plug-in providing the in-game Player Ranking panel (top characters from
/// the Character Ranking panel plus the Online / Guilds / Events tabs) and the bulk Add Stats window.
/// </summary>
[PlugIn]
[Display(
    Name = "RENVOLOR Player Ranking & Add Stats",
    Description = "Provides the in-game Player Ranking panel (Top Characters, Online, Guilds, Events) " +
                  "and bulk Add Stats distribution window.")]
[Guid("8B5C1F42-9E04-4A7D-B621-3C8F9D0E2A45")]
public sealed class PlayerRankingPlugIn : IFeaturePlugIn, ISupportCustomConfiguration<PlayerRankingConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// One action instance is reused for every stat increase. Its effect is measured by reading the
    /// attribute before and after each call, not by trusting the requested amount.
    /// </summary>
    private readonly IncreaseStatsAction _increaseStatsAction = new();
    /// <summary>
    /// Single-slot lock so that when the cache is stale, concurrent requests run only one set of
    /// database queries. Waiting callers then reuse that result through the second check inside the
    /// lock.
    /// </summary>
    private readonly SemaphoreSlim _cacheLock = new(1, 1);
    /// <summary>
    /// Null until the first refresh. It is read without the lock on the fast path and replaced as a
    /// whole record, never mutated.
    /// </summary>
    private CachedSnapshot? _cached;

    /// <summary>
    /// Callers fall back to a fresh default configuration when this is null.
    /// </summary>
    public PlayerRankingConfiguration Configuration { get; set; } = default!;

    public static PlayerRankingPlugIn Get(IGameContext gameContext)
        => gameContext.FeaturePlugIns.GetPlugIn<PlayerRankingPlugIn>();

    public object CreateDefaultConfig() => new PlayerRankingConfiguration();

    public async ValueTask SendStateAsync(Player player, bool requested = true)
    {
        var cfg = Configuration ?? new PlayerRankingConfiguration();
        // Out-of-range values are pulled into 5..100, e.g. TopCount 3 becomes 5 and 250 becomes
        // 100.
        int topCount = Math.Clamp(cfg.TopCount, 5, 100);
        bool vi = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
        // With both features off, only a message is shown and no payload reaches the view.
        if (!cfg.EnableRankings && !cfg.EnableBulkAddStats)
        {
            await player.ShowBlueMessageAsync(vi ? "Bảng xếp hạng và Cộng điểm nhanh hiện đang tắt bởi quản trị viên." : "Rankings and bulk Add Stats are currently disabled by the administrator.").ConfigureAwait(false);
            return;
        }

        // When rankings are off but bulk stats are on, an empty snapshot stamped with the current
        // time still lets the window open with the player's own summary.
        CachedSnapshot snapshot = cfg.EnableRankings
            ? await GetOrRefreshSnapshotAsync(player.GameContext, cfg, topCount).ConfigureAwait(false)
            : new CachedSnapshot(DateTimeOffset.UtcNow,
                Array.Empty<CharacterEntry>(),
                Array.Empty<GuildEntry>(),
                Array.Empty<EventBoardEntry>());

        IReadOnlyList<Player> players = await player.GameContext.GetPlayersAsync().ConfigureAwait(false);
        // Players without a selected character are skipped. Names compare case-insensitively, so
        // "Hero" and "hero" count as the same online character.
        var onlineNames = new HashSet<string>(players.Where(p => p.SelectedCharacter is not null).Select(p => p.SelectedCharacter!.Name), StringComparer.OrdinalIgnoreCase);

        // Rank is the position in the snapshot plus one. The online flag stays false whenever
        // ShowOnlineStatus is off, even for characters who are online.
        var characters = snapshot.Characters.Select((c, index) => new
        {
            rank = index + 1,
            name = c.Name,
            className = c.ClassName,
            level = c.Level,
            masterLevel = c.MasterLevel,
            resets = c.Resets,
            online = cfg.ShowOnlineStatus && onlineNames.Contains(c.Name),
        }).ToList();

        // Built from the live player list on every call, so unlike the character, guild and event
        // lists it is never cached.
        IReadOnlyList<PlayerRankingEngine.OnlineRankingRow> onlineRows = cfg.ShowOnlineLeaderboard
            ? PlayerRankingEngine.BuildOnlineRanking(players, topCount)
            : Array.Empty<PlayerRankingEngine.OnlineRankingRow>();

        string myName = player.SelectedCharacter?.Name ?? string.Empty;
        // Rank stays 0 when the player is outside the cached top list.
        var me = characters.FirstOrDefault(c => c.name.Equals(myName, StringComparison.OrdinalIgnoreCase));
        // Level, master level and resets come from live attributes, so the summary is current even
        // when the snapshot is up to the cache window old. Level falls back to player.Level when
        // attributes are null.
        var summary = new
        {
            name = myName,
            rank = me?.rank ?? 0,
            level = (int)(player.Attributes?[Stats.Level] ?? player.Level),
            masterLevel = (int)(player.Attributes?[Stats.MasterLevel] ?? 0),
            resets = (int)(player.Attributes?[Stats.Resets] ?? 0),
            levelUpPoints = player.SelectedCharacter?.LevelUpPoints ?? 0,
        };

        // The lower-case property names of this anonymous object are the field names passed to
        // SerializeAscii.
        var payload = new
        {
            rankingsEnabled = cfg.EnableRankings,
            bulkStatsEnabled = cfg.EnableBulkAddStats,
            onlineEnabled = cfg.ShowOnlineLeaderboard,
            guildsEnabled = cfg.ShowGuildRankings,
            eventsEnabled = cfg.ShowEventRankings,
            topCount = topCount,
            updatedAtUtc = snapshot.UpdatedAtUtc.ToString("O"),
            summary = summary,
            characters = characters,
            online = onlineRows,
            guilds = snapshot.Guilds,
            events = snapshot.Events,
        };

        await player.InvokeViewPlugInAsync<IRenvolorRankingViewPlugIn>(p => p.ShowRankingStateAsync(PlayerRankingEngine.SerializeAscii(payload), requested)).ConfigureAwait(false);
    }

    public async ValueTask HandleBulkAddStatsAsync(Player player, string payload)
    {
        var character = player.SelectedCharacter;
        // Without a selected character the request is dropped silently.
        if (character is null) return;

        var cfg = Configuration ?? new PlayerRankingConfiguration();
        bool vi = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
        if (!cfg.EnableBulkAddStats)
        {
            await player.ShowBlueMessageAsync(vi ? "Cửa sổ cộng điểm nhanh hiện đang tắt." : "Bulk Add Stats is currently disabled.").ConfigureAwait(false);
            return;
        }

        if (player.CurrentMiniGame is not null)
        {
            await player.ShowLocalizedBlueMessageAsync(PlayerMessage.AddingMultiplePointsWhileMiniGameNotAllowed).ConfigureAwait(false);
            return;
        }

        // Command points are allowed only if the class's BaseLeadership stat is increasable by the
        // player. A missing class or attribute counts as unsupported.
        bool supportsLeadership = character.CharacterClass?.GetStatAttribute(Stats.BaseLeadership)?.IncreasableByPlayer ?? false;
        // The plan is checked against the current LevelUpPoints before anything is applied.
        var plan = PlayerRankingEngine.PlanBulkAddStats(payload, character.LevelUpPoints, supportsLeadership);

        if (!plan.Valid)
        {
            // Unknown or empty error codes fall through to the generic message.
            var errorMsg = plan.ErrorCode switch
            {
                "insufficient_points" => vi ? "Số điểm cộng vượt quá số điểm tiềm năng hiện có." : "Requested points exceed your available Level-Up Points.",
                "no_command" => vi ? "Nhân vật của bạn không có chỉ số Mệnh Lệnh (Command)." : "Your character class cannot add points to Command.",
                "negative" => vi ? "Số điểm cộng không được là số âm." : "Stat point amounts cannot be negative.",
                _ => vi ? "Vui lòng nhập số điểm hợp lệ để cộng." : "Please enter valid stat points to allocate.",
            };
            await player.ShowBlueMessageAsync(errorMsg).ConfigureAwait(false);
            return;
        }

        // Stats are applied in this order. If points run out midway, the later stats in the list
        // receive less or nothing.
        var attributeAssignments = new List<(AttributeDefinition attr, int amount, string labelEn, string labelVi)>
        {
            (Stats.BaseStrength, plan.Strength, "STR", "Sức Mạnh"),
            (Stats.BaseAgility, plan.Agility, "AGI", "Nhanh Nhẹn"),
            (Stats.BaseVitality, plan.Vitality, "VIT", "Thể Lực"),
            (Stats.BaseEnergy, plan.Energy, "ENE", "Năng Lượng"),
            (Stats.BaseLeadership, plan.Command, "CMD", "Mệnh Lệnh")
        };

        var appliedParts = new List<string>();
        foreach (var (attr, amount, labelEn, labelVi) in attributeAssignments)
        {
            if (amount <= 0) continue;

            int remaining = amount;
            // Example: a request of 70000 sends a first chunk of 65535, the ushort limit. If all
            // of it lands, 4465 remain for a second chunk. The loop also stops once LevelUpPoints
            // reaches zero.
            while (remaining > 0 && character.LevelUpPoints > 0)
            {
                // With null attributes both readings are 0, so delta is 0 and the loop breaks.
                int before = (int)(player.Attributes?[attr] ?? 0f);
                ushort chunk = (ushort)Math.Min(remaining, ushort.MaxValue);
                await _increaseStatsAction.IncreaseStatsAsync(player, attr, chunk).ConfigureAwait(false);
                int after = (int)(player.Attributes?[attr] ?? 0f);

                int delta = Math.Max(0, after - before);
                // A call that changes nothing ends this stat, which keeps a refused increase from
                // looping forever.
                if (delta == 0) break;
                remaining -= delta;
            }

            // The amount actually applied can be smaller than requested, and only that amount is
            // reported.
            int applied = amount - remaining;
            if (applied > 0)
            {
                appliedParts.Add($"+{applied:N0} {(vi ? labelVi : labelEn)}");
            }
        }

        // When nothing was applied no message is shown, but the state is still resent below.
        if (appliedParts.Count > 0)
        {
            string summary = string.Join(", ", appliedParts);
            await player.ShowBlueMessageAsync(vi 
                ? $"Đã cộng điểm thành công: {summary}. Còn lại: {character.LevelUpPoints:N0} điểm." 
                : $"Added stats: {summary}. Remaining points: {character.LevelUpPoints:N0}.").ConfigureAwait(false);
        }

        await SendStateAsync(player, true).ConfigureAwait(false);
    }

    /// <summary>
    /// Guilds are ranked by score descending, then member count descending, then name ascending
    /// ignoring case. Ranks are numbered after Take, so they run from 1 to topCount. Any exception
    /// yields an empty list, so the rest of the panel still loads.
    /// </summary>
    private static async ValueTask<IReadOnlyList<GuildEntry>> LoadGuildRankingsAsync(IGameContext gameContext, int topCount)
    {
        try
        {
            using var guildCtx = gameContext.PersistenceContextProvider.CreateNewGuildContext();
            var guilds = await guildCtx.GetAsync<Guild>().ConfigureAwait(false);
            return guilds
                .Where(g => !string.IsNullOrWhiteSpace(g.Name))
                .OrderByDescending(g => g.Score)
                .ThenByDescending(g => g.Members?.Count ?? 0)
                .ThenBy(g => g.Name, StringComparer.OrdinalIgnoreCase)
                .Take(topCount)
                .Select((g, idx) => new GuildEntry(idx + 1, g.Name, g.Score, g.Members?.Count ?? 0, g.Hostility?.Name ?? string.Empty))
                .ToList();
        }
        catch
        {
            return Array.Empty<GuildEntry>();
        }
    }

    /// <summary>
    /// Builds one board per mini-game type from definitions that save ranking statistics. Each
    /// type's definition ids are queried together, so that board merges all of its definitions.
    /// </summary>
    private static async ValueTask<IReadOnlyList<EventBoardEntry>> LoadEventRankingsAsync(IGameContext gameContext, IPlayerContext context, int perEventCount)
    {
        var boards = new List<EventBoardEntry>();
        try
        {
            // A duplicate class id would throw here and be caught below, leaving no boards.
            var classNames = gameContext.Configuration.CharacterClasses.ToDictionary(c => c.GetId(), c => c.Name.ToString() ?? string.Empty);
            var groups = gameContext.Configuration.MiniGameDefinitions
                .Where(d => d.SaveRankingStatistics)
                .GroupBy(d => d.Type)
                .OrderBy(g => g.Key);

            foreach (var group in groups)
            {
                var ids = group.Select(d => d.GetId()).ToList();
                if (ids.Count == 0) continue;

                var rows = await context.GetMiniGameLeaderboardAsync(ids, null, perEventCount).ConfigureAwait(false);
                // Rows whose class id is missing or unknown get an empty class name.
                var entries = rows.Select((r, idx) => new EventPlayerEntry(
                    idx + 1,
                    r.CharacterName,
                    r.CharacterClassId is { } cid && classNames.TryGetValue(cid, out var name) ? name : string.Empty,
                    r.TotalScore,
                    r.GameCount)).ToList();
                // The board label is the type value's ToString result.
                boards.Add(new EventBoardEntry(group.Key.ToString(), entries));
            }
        }
        catch
        {
        }
        return boards;
    }

    /// <summary>
    /// Double-checked cache. The window is CacheSeconds clamped to 0..300. With 60 seconds, a
    /// snapshot 45 seconds old is returned and one 61 seconds old is rebuilt. A window of 0
    /// rebuilds on every call.
    /// </summary>
    private async Task<CachedSnapshot> GetOrRefreshSnapshotAsync(IGameContext gameContext, PlayerRankingConfiguration cfg, int topCount)
    {
        var cacheSpan = TimeSpan.FromSeconds(Math.Clamp(cfg.CacheSeconds, 0, 300));
        var now = DateTimeOffset.UtcNow;
        var current = _cached;
        if (current is not null && cacheSpan > TimeSpan.Zero && now - current.UpdatedAtUtc < cacheSpan)
        {
            return current;
        }

        await _cacheLock.WaitAsync().ConfigureAwait(false);
        try
        {
            // Re-checked after acquiring the lock because another caller may have refreshed while
            // this one waited.
            current = _cached;
            if (current is not null && cacheSpan > TimeSpan.Zero && DateTimeOffset.UtcNow - current.UpdatedAtUtc < cacheSpan)
            {
                return current;
            }

            // One player context serves both the character ranking and the event leaderboards, and
            // it is disposed when the try block exits.
            using var context = gameContext.PersistenceContextProvider.CreateNewPlayerContext(gameContext.Configuration);
            var rankingRows = await context.GetCharacterRankingAsync(
                Stats.Level.Id,
                Stats.MasterLevel.Id,
                Stats.Resets.Id,
                topCount).ConfigureAwait(false);
            var characters = rankingRows.Select(c => new CharacterEntry(c.Name, c.CharacterClassName, c.Level, c.MasterLevel, c.Resets)).ToList();

            // Toggles and topCount are captured at refresh time, so configuration changes show up
            // only after the cached snapshot expires.
            IReadOnlyList<GuildEntry> guilds = cfg.ShowGuildRankings
                ? await LoadGuildRankingsAsync(gameContext, topCount).ConfigureAwait(false)
                : Array.Empty<GuildEntry>();

            IReadOnlyList<EventBoardEntry> events = cfg.ShowEventRankings
                ? await LoadEventRankingsAsync(gameContext, context, Math.Min(10, topCount)).ConfigureAwait(false)
                : Array.Empty<EventBoardEntry>();

            var refreshed = new CachedSnapshot(DateTimeOffset.UtcNow, characters, guilds, events);
            _cached = refreshed;
            return refreshed;
        }
        finally
        {
            // Released even when a query throws. Errors from the character ranking query are not
            // caught and reach the caller of SendStateAsync.
            _cacheLock.Release();
        }
    }

    /// <summary>
    /// Immutable record, so swapping the shared reference publishes a complete snapshot at once.
    /// </summary>
    private sealed record CachedSnapshot(
        DateTimeOffset UpdatedAtUtc,
        IReadOnlyList<CharacterEntry> Characters,
        IReadOnlyList<GuildEntry> Guilds,
        IReadOnlyList<EventBoardEntry> Events);

    private sealed record CharacterEntry(string Name, string ClassName, int Level, int MasterLevel, int Resets);
    /// <summary>
    /// Alliance holds the name of the guild's Hostility entry, or an empty string when there is
    /// none.
    /// </summary>
    private sealed record GuildEntry(int Rank, string Name, int Score, int MemberCount, string Alliance);
    private sealed record EventBoardEntry(string EventType, IReadOnlyList<EventPlayerEntry> Entries);
    private sealed record EventPlayerEntry(int Rank, string Name, string ClassName, long TotalScore, int GameCount);
}
