using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;
using System.Runtime.InteropServices;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.Text.Json;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.CustomRanks;

/// <summary>
/// Configurable custom-title plug-in.
///
/// It is OFF by default (<see cref="IDisabledByDefault"/>) and only awards titles when the
/// master switch in its configuration is on.
///
/// Tiers are unlocked by level, master level, resets, VIP level, mission achievements and
/// arena rating. The active tier of every online character is pushed to the clients, which
/// can show it on the nameplate and/or in chat.
/// </summary>
[PlugIn]
[Display(Name = "RENVOLOR Custom Ranks & Titles", Description = "Awards custom titles by level, resets, VIP level, or achievements and shows them next to character names (OFF by default).")]
[Guid("B74F2D19-6A8C-4E05-9F31-1E8B4A7C2D53")] // Have to be unique within all PlugIns
public sealed class CustomRanksPlugIn : IPlayerStateChangedPlugIn, IPeriodicTaskPlugIn,
    ISupportCustomConfiguration<CustomRankConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
    /// <summary>
    /// Last active tier id per character name, compared case-insensitively; an empty string means
    /// the character had no tier.
    /// </summary>
    private readonly Dictionary<string, string> _lastResolved = new(StringComparer.OrdinalIgnoreCase);
    private DateTime _lastTickUtc = DateTime.MinValue;
    private (CustomRankConfiguration Config, CustomRankEngine Engine)? _engine;

    public CustomRankConfiguration Configuration { get; set; } = default!;

    /// <summary>Gets the running instance from any plug-in context.</summary>
    public static CustomRanksPlugIn? Get(IGameContext gameContext)
    {
        // Found through the active IPlayerStateChangedPlugIn list, so this returns null while the
        // plug-in is not active.
        return gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>()
            .OfType<CustomRanksPlugIn>().FirstOrDefault();
    }

    /// <summary>
    /// Builds the engine-profile subject for a player, including live achievement count from the
    /// built-in Missions PlugIn.
    /// </summary>
    public static CustomRankSubject BuildSubject(Player player)
    {
        var character = player.SelectedCharacter;
        var name = character?.Name ?? string.Empty;
        var level = player.Level;

        // The higher of the character's and the account's VIP level counts.
        var characterVip = (int)(player.Attributes?[Stats.IsVip] ?? 0);
        int accountVip = 0;
        if (player.Account is { } playerAccount)
            accountVip = (int)playerAccount.GetAccountAttributeValue(Stats.IsVip, DateTime.UtcNow);
        var vip = Math.Max(characterVip, accountVip);

        var achievements = 0;
        if (character != null)
        {
            var missions = MissionsPlugIn.Get(player.GameContext);
            if (missions != null)
                achievements = missions.GetEngine().GetAchievementCount(character.Id.ToString("N"));
        }

        // Arena rating of the account; absent → 0.
        var arena = 0;
        var loginName = player.Account?.LoginName;
        if (!string.IsNullOrEmpty(loginName) && ArenaShared.Current is { } arenaStore)
        {
            // A missing rating becomes 0; a read failure is logged at debug level and also leaves
            // 0, so title resolution never fails because of the arena store.
            try { arena = arenaStore.GetRating(loginName).GetValueOrDefault(); }
            catch (Exception ex) { player.Logger.LogDebug(ex, "Custom ranks: the arena rating couldn't be read."); }
        }

        return new CustomRankSubject(name, level,
            (int)(player.Attributes?[Stats.MasterLevel] ?? 0),
            (int)(player.Attributes?[Stats.Resets] ?? 0),
            vip,
            achievements,
            arena);
    }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new CustomRankConfiguration();

    /// <inheritdoc />
    public void ForceStart() => _lastTickUtc = DateTime.MinValue;

    /// <summary>Lazily constructs the engine, reopening the store when the configuration changes.</summary>
    public CustomRankEngine GetEngine()
    {
        // Storing the fallback back into Configuration keeps the reference stable, so the next
        // call hits the cache instead of building another engine.
        var config = Configuration ?? (Configuration = new CustomRankConfiguration());
        // The cache is keyed on the configuration object's identity: assigning a new Configuration
        // builds a new engine, while editing the current object in place keeps the old one.
        if (_engine is { Config: var cached } && ReferenceEquals(cached, config))
            return _engine.Value.Engine;

        // Open returns the process-wide store for that file, so a rebuilt engine still shares
        // state with other users of the same file.
        var store = CustomRankStore.Open(config.FileName);
        var engine = new CustomRankEngine(config, store);
        _engine = (config, engine);
        return engine;
    }

    /// <summary>Syncs the title to the client when a player enters the world.</summary>
    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Everyone online is refreshed, not just the arriving player, so others see the newcomer's
        // title. This also runs when the feature is disabled; the payload then reports enabled as
        // false with an empty map.
        if (currentState == PlayerState.EnteredWorld && player.SelectedCharacter != null)
            await BroadcastSnapshotAsync(player.GameContext).ConfigureAwait(false);
        else if (previousState == PlayerState.EnteredWorld && currentState != PlayerState.EnteredWorld)
        {
            // Left the world: drop this character from the change-detection cache so the
            // dictionary never grows unbounded across login / logout cycles.
            var left = player.SelectedCharacter;
            if (left != null)
                lock (_lastResolved)
                    _lastResolved.Remove(left.Name);
        }
    }

    /// <summary>Periodic sweep that pushes an update when any online character's active tier changes.</summary>
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        // Runs at most every 15 seconds.
        var nowUtc = DateTime.UtcNow;
        // ForceStart sets the last tick to MinValue, so the next call runs at once.
        if (nowUtc - _lastTickUtc < TimeSpan.FromSeconds(15))
            return;

        // Stamped before the Enabled check, so after the feature is switched on the first sweep
        // may still wait up to 15 seconds.
        _lastTickUtc = nowUtc;

        var config = Configuration ?? new CustomRankConfiguration();
        if (!config.Enabled)
            return;

        var engine = GetEngine();
        var changed = false;
        var players = await gameContext.GetPlayersAsync().ConfigureAwait(false);
        // The cache is also written by PlayerStateChangedAsync and SelectRankAsync, so the whole
        // compare-and-update pass holds its lock.
        lock (_lastResolved)
        {
            foreach (var player in players)
            {
                if (player.SelectedCharacter == null) continue;
                var subject = BuildSubject(player);
                var tier = engine.ResolveActiveTier(subject);
                // An empty id stands for no tier; a character seen for the first time always
                // counts as a change, even with no tier.
                var id = tier?.Id ?? string.Empty;
                if (!_lastResolved.TryGetValue(subject.CharacterName, out var previous) ||
                    !string.Equals(previous, id, StringComparison.OrdinalIgnoreCase))
                {
                    _lastResolved[subject.CharacterName] = id;
                    changed = true;
                }
            }
        }

        // Broadcasting happens after the lock is released because it awaits, which a lock block
        // cannot contain.
        if (changed) await BroadcastSnapshotAsync(gameContext).ConfigureAwait(false);
    }

    /// <summary>Switches the character's chosen tier. Returns a human-readable status message.</summary>
    public async ValueTask<(bool Success, string MessageEn, string MessageVi)> SelectRankAsync(Player player, string? rankId)
    {
        var config = Configuration ?? new CustomRankConfiguration();
        var engine = GetEngine();
        if (!config.Enabled)
            return (false, "Custom ranks are currently disabled.", "Danh hiệu tùy chỉnh hiện đang tắt.");

        var subject = BuildSubject(player);
        if (!engine.TrySelectRank(subject, rankId, out var message, out var messageVi))
            return (false, message, messageVi);

        var active = engine.ResolveActiveTier(subject);
        lock (_lastResolved)
            _lastResolved[subject.CharacterName] = active?.Id ?? string.Empty;
        await BroadcastSnapshotAsync(player.GameContext).ConfigureAwait(false);
        return active == null
            ? (true, "Active title cleared (no rank unlocked yet).", "Đã đặt lại danh hiệu tự động (chưa mở khóa cấp nào).")
            : (true, "Active title set to " + active.TitleEn + ".", "Đã chọn danh hiệu: " + active.TitleVi + ".");
    }

    /// <summary>Sends the player name -> tier map, unlocked tiers, and mission progress to a single viewer.</summary>
    public async ValueTask SendStateAsync(Player player, bool requested = true)
    {
        var online = await player.GameContext.GetPlayersAsync().ConfigureAwait(false);
        // Unlike the broadcast, this also sends when the viewer has no selected character; the
        // viewer block is then null.
        var json = BuildPayloadJson(player, online);
        await player.InvokeViewPlugInAsync<IRenvolorCustomRanksViewPlugIn>(v => v.ShowCustomRanksStateAsync(json, requested)).ConfigureAwait(false);
    }

    /// <summary>Computes the unlocked-title map for every online character and pushes it to all clients.</summary>
    public async ValueTask BroadcastSnapshotAsync(IGameContext gameContext)
    {
        var online = await gameContext.GetPlayersAsync().ConfigureAwait(false);
        foreach (var player in online)
        {
            // Players still choosing a character get nothing.
            if (player.SelectedCharacter != null)
            {
                var json = BuildPayloadJson(player, online);
                await player.InvokeViewPlugInAsync<IRenvolorCustomRanksViewPlugIn>(v => v.ShowCustomRanksStateAsync(json, false)).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Escapes every non-ASCII character in an already-serialised JSON string to its
    /// <c>\uXXXX</c> representation, so the payload is pure ASCII.
    /// </summary>
    private static string EscapeNonAscii(string json)
    {
        var sb = new StringBuilder(json.Length);
        foreach (var ch in json)
        {
            if (ch < 128) { sb.Append(ch); continue; }
            // A character outside the BMP is two UTF-16 surrogates here, and each half gets its
            // own escape, which JSON decoders recombine.
            sb.Append("\\u").Append(((int)ch).ToString("x4"));
        }
        return sb.ToString();
    }

    private string BuildPayloadJson(Player viewer, IReadOnlyList<Player> online)
    {
        var config = Configuration ?? new CustomRankConfiguration();
        var engine = GetEngine();
        var tiers = new List<object>();

        if (config.Enabled)
        {
            foreach (var player in online)
            {
                if (player.SelectedCharacter == null) continue;
                var subject = BuildSubject(player);
                var tier = engine.ResolveActiveTier(subject);
                // Characters without an unlocked tier are left out of the map rather than sent
                // with empty values.
                if (tier == null) continue;
                tiers.Add(new
                {
                    name = subject.CharacterName,
                    id = tier.Id,
                    titleEn = tier.TitleEn,
                    titleVi = tier.TitleVi,
                    colorHex = tier.ColorHex
                });
            }
        }

        object? viewerExtra = null;
        if (viewer.SelectedCharacter != null)
        {
            var subject = BuildSubject(viewer);
            var record = CustomRankStore.Open(config.FileName).GetCharacter(subject.CharacterName);
            // When disabled, the viewer still receives their stored selection and achievement
            // keys, but no unlocked or active tiers.
            var unlocked = config.Enabled ? engine.GetUnlockedTiers(subject) : Array.Empty<CustomRankTierConfig>();
            var active = config.Enabled ? engine.ResolveActiveTier(subject) : null;
            viewerExtra = new
            {
                name = subject.CharacterName,
                selectedId = record?.SelectedRankId ?? string.Empty,
                activeId = active?.Id ?? string.Empty,
                activeTitleEn = active?.TitleEn ?? string.Empty,
                activeTitleVi = active?.TitleVi ?? string.Empty,
                activeColorHex = active?.ColorHex ?? "#ffd166",
                unlocked = unlocked.Select(tier => tier.Id).ToList(),
                progress = new
                {
                    level = subject.Level,
                    masterLevel = subject.MasterLevel,
                    resets = subject.Resets,
                    vipLevel = subject.VipLevel,
                    missionsClaimed = subject.MissionsClaimed,
                    achievementKeys = record?.AchievementKeys ?? new List<string>()
                }
            };
        }

        // Public tier list (only tiers that could ever apply to someone).
        var tierList = (config.Tiers ?? new List<CustomRankTierConfig>())
            .Where(t => t.Enabled)
            .OrderByDescending(t => t.Priority)
            .Select(t => new
            {
                id = t.Id,
                priority = t.Priority,
                titleEn = t.TitleEn,
                titleVi = t.TitleVi,
                colorHex = t.ColorHex,
                minLevel = t.MinLevel,
                minMasterLevel = t.MinMasterLevel,
                minResets = t.MinResets,
                minVipLevel = t.MinVipLevel,
                minMissionsClaimed = t.MinMissionsClaimed,
                requiredAchievementKey = t.RequiredAchievementKey
            })
            .ToList();

        var payload = new
        {
            version = 1,
            enabled = config.Enabled,
            showNameplate = config.ShowByNameplate,
            showChat = config.ShowInChat,
            viewer = viewerExtra,
            tiers = tierList,
            unlocked = tiers
        };
        return EscapeNonAscii(JsonSerializer.Serialize(payload, JsonOptions));
    }
}
