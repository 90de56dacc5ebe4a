/*
 * Keeps party advertisements in a shared engine and lets players post, clear or join them by the
 * /partypass command or from the Party Options window. An advertisement holds the leader name,
 * spot, optional password, level range and member count. Commands reach
 * HandlePartyPassCommandAsync, which routes to AdvertiseAsync, StopAdvertisingAsync or
 * JoinLeaderPartyAsync; all of these get the engine through GetEngine, and most of their paths end
 * by pushing fresh JSON state to the player's window. A case-insensitive map from leader name to
 * the game context they posted from lets joins and the periodic refresh find the leader. Ads are
 * evicted when the leader's state becomes Finished, and by the periodic task, which runs at most
 * every 20 seconds and also refreshes member counts and map names.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.PartyOptions;

/// <summary>
/// Party Options plug-in.
///
/// Disabled by default. When enabled it:
/// <list type="bullet">
/// <item>Handles <c>/partypass password</c>: join a leader whose advertised password matches,
/// or advertise the caller's own party with that password.</item>
/// <item>Handles <c>/partypass clear|off</c>: remove the advertisement.</item>
/// <item>Accepts advertisements from the Party Options window. Advertised spots are shared
/// with every player on the server.</item>
/// </list>
/// </summary>
[PlugIn]
[Display(Name = "RENVOLOR Party Options", Description = "Adds /partypass password join and Auto-Party hunting spot finder to the P Party window (OFF by default).")]
[Guid("8F5A1C32-6D04-4B9E-8A11-9D2C4E7F108A")]
public sealed class PartyOptionsPlugIn :
    IPlayerStateChangedPlugIn,
    IPeriodicTaskPlugIn,
    ISupportCustomConfiguration<PartyOptionsConfiguration>,
    ISupportDefaultCustomConfiguration,
    IDisabledByDefault
{
    /// <summary>
    /// Cached engine paired with the exact configuration object it was built from; GetEngine
    /// rebuilds it as soon as Configuration is replaced by a different instance.
    /// </summary>
    private (PartyOptionsConfiguration Config, PartyOptionsEngine Engine)? _engine;

    /// <summary>Maps leader character name (case-insensitive) → IGameContext they last used for a typed command.</summary>
    private readonly ConcurrentDictionary<string, IGameContext> _leaderContexts = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Throttle for prune ticks so we don't leak offline leaders' ads in memory.</summary>
    private DateTime _lastPruneUtc = DateTime.MinValue;

    /// <summary>
    /// Assigned by the plug-in host. Several entry points return early while it is null, and
    /// GetEngine builds a disabled engine in that case.
    /// </summary>
    public PartyOptionsConfiguration Configuration { get; set; } = null!;

    /// <summary>
    /// Looks this plug-in up among the active IPlayerStateChangedPlugIn instances; the result is
    /// null when the plug-in is not active.
    /// </summary>
    public static PartyOptionsPlugIn? Get(IGameContext gameContext)
        => gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>()
            .OfType<PartyOptionsPlugIn>().FirstOrDefault();

    /// <inheritdoc />
    public object CreateDefaultConfig() => new PartyOptionsConfiguration();

    public PartyOptionsEngine GetEngine()
    {
        // While Configuration is null, a new default object is made on each call, so
        // ReferenceEquals never matches and every call reopens the store and builds a new engine.
        var cfg = Configuration ?? new PartyOptionsConfiguration();
        if (_engine is { } cached && ReferenceEquals(cached.Config, cfg))
            return cached.Engine;
        // The store is opened from the configured file name, so swapping the configuration also
        // reopens the store.
        var store = PartyOptionsStore.Open(cfg.FileName);
        // The enabled flag reflects whether a real configuration is set, not whether the fallback
        // default is being used.
        var fresh = new PartyOptionsEngine(cfg, store, enabled: Configuration is not null);
        _engine = (cfg, fresh);
        return fresh;
    }

    /// <summary>
    /// Reset the periodic-task throttle so the next tick re-runs <see cref="RefreshAdsFromLiveLeadersAsync"/> immediately,
    /// evicting any leader that has logged off since the last pass.
    /// </summary>
    public void ForceStart()
    {
        // With MinValue, now minus the last run is far above 20 seconds, so the next
        // ExecuteTaskAsync call passes the throttle.
        _lastPruneUtc = DateTime.MinValue;
    }

    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        if (Configuration is null) return;
        var now = DateTime.UtcNow;
        // Throttle to one pass every 20s.
        if (now - _lastPruneUtc < TimeSpan.FromSeconds(20)) return;
        // The timestamp is set before the refresh runs, so if the refresh throws, the next attempt
        // still waits the full 20 seconds.
        _lastPruneUtc = now;
        await RefreshAdsFromLiveLeadersAsync(gameContext).ConfigureAwait(false);
    }

    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        if (Configuration is null) return ValueTask.CompletedTask;

        // Only the transition into Finished is handled; every other state change leaves ads and
        // contexts as they are.
        if (currentState == PlayerState.Finished)
        {
            // Player is leaving the world — evict their leader ad if they had one.
            var name = player.SelectedCharacter?.Name;
            if (!string.IsNullOrEmpty(name))
            {
                // Both the context map entry (case-insensitive) and the engine's ad are dropped,
                // so a logged-off leader can no longer be joined.
                _leaderContexts.TryRemove(name, out _);
                GetEngine().RemoveAdvertisement(name);
            }
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>Push current state to one player's open Party Options window.</summary>
    public async ValueTask SendStateAsync(Player player, bool requested, (string Status, string En, string Vi)? notice = null)
    {
        // The state is serialized per player. The optional notice carries a status ("ok" or
        // "error") plus English and Vietnamese text, and requested is passed unchanged to the
        // view.
        var engine = GetEngine();
        var json = PartyOptionsStateWriter.WriteForPlayer(engine, player, notice);
        await player.InvokeViewPlugInAsync<IRenvolorPartyOptionsViewPlugIn>(p => p.ShowPartyOptionsAsync(json, requested))
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Handle <c>/partypass</c>:
    /// <list type="bullet">
    /// <item><c>/partypass password</c>: set own party password (leader only) or
    /// auto-join a leader whose advertised password matches.</item>
    /// <item><c>/partypass clear</c>: remove your own advertisement.</item>
    /// </list>
    /// </summary>
    public async ValueTask HandlePartyPassCommandAsync(Player player, string? argument)
    {
        if (Configuration is null) return;
        var playerName = player.SelectedCharacter?.Name;
        if (string.IsNullOrEmpty(playerName)) return;

        var engine = GetEngine();
        // A null argument becomes empty, and trimming lets " clear " match the keyword below.
        var arg = argument?.Trim() ?? string.Empty;

        if (string.IsNullOrEmpty(arg))
        {
            await player.ShowBlueMessageAsync(IsVietnamese(player)
                ? "Cách dùng: /partypass MATKHAU (đặt mật khẩu nhóm hoặc tự vào nhóm có mật khẩu đó) · /partypass clear"
                : "Usage: /partypass PASSWORD (set your party password or join a matching party) · /partypass clear")
                .ConfigureAwait(false);
            return;
        }

        // "clear" and "off" match in any case, so neither word can be used as a password.
        if (arg.Equals("clear", StringComparison.OrdinalIgnoreCase)
            || arg.Equals("off", StringComparison.OrdinalIgnoreCase))
        {
            await StopAdvertisingAsync(player).ConfigureAwait(false);
            return;
        }

        // If the user has no current party, try join-by-password.
        if (player.Party is null)
        {
            // The level attribute is truncated to int and defaults to 1 when the player has no
            // attributes.
            var level = (int)(player.Attributes?[Stats.Level] ?? 1f);
            // hasParty is false because this branch runs only for players with no party.
            var result = engine.FindByPassword(arg, level, hasParty: false, out var ad);
            // The name check stops a player from joining their own ad by typing their own
            // password; that case falls through and re-advertises instead.
            if (result == PartyJoinCheckResult.Ok && ad is not null && !ad.LeaderName.Equals(playerName, StringComparison.OrdinalIgnoreCase))
            {
                // JoinLeaderPartyAsync checks the same name and password again through
                // PlanSpotJoin before adding the player to the leader's party.
                await JoinLeaderPartyAsync(player, ad.LeaderName, arg).ConfigureAwait(false);
                return;
            }
        }

        // They're already in a party (leader typing a new password) or no advertised
        // group matched (treat as "set my own password").
        if (player.Party is not null && player.Party.PartyMaster?.Name != playerName)
        {
            // Reached only by party members who are not the master. A player with no party whose
            // password matched nothing skips this block and advertises below.
            var en = "Only the party leader can set the party password.";
            var vi = "Chỉ trưởng nhóm mới có thể đặt mật khẩu cho nhóm.";
            await player.ShowBlueMessageAsync(IsVietnamese(player) ? vi : en).ConfigureAwait(false);
            return;
        }

        // A player with no party whose password matched no other leader's advertisement falls through to here, so
        // the text they typed becomes the password of their own new advertisement.
        var mapName = player.CurrentMap?.Definition.Name.ValueInNeutralLanguage ?? "Hunting spot";
        // The current map name (or "Hunting spot") is passed as the spot with level bounds 1 and
        // 0. AdvertiseAsync cleans the spot and clamps the bounds to at least 1 and 0.
        await AdvertiseAsync(player, mapName, arg, 1, 0).ConfigureAwait(false);
    }

    /// <summary>Create or update this player's advertisement (only the party leader may post
    /// while in a party).</summary>
    public async ValueTask AdvertiseAsync(Player player, string spot, string password, int minLevel, int maxLevel)
    {
        var playerName = player.SelectedCharacter?.Name;
        if (string.IsNullOrEmpty(playerName)) return;

        // Same leader rule as the command path, but here the error is also sent to the window as
        // an "error" notice.
        if (player.Party is not null && player.Party.PartyMaster?.Name != playerName)
        {
            var enNonLeader = "Only the party leader can advertise hunting spots or passwords.";
            var viNonLeader = "Chỉ trưởng nhóm mới có thể đăng tin tìm thành viên hoặc đặt mật khẩu.";
            await player.ShowBlueMessageAsync(IsVietnamese(player) ? viNonLeader : enNonLeader).ConfigureAwait(false);
            await SendStateAsync(player, true, ("error", enNonLeader, viNonLeader)).ConfigureAwait(false);
            return;
        }

        var engine = GetEngine();
        // Here the map falls back to "Lorencia", unlike the "Hunting spot" fallback used for the
        // spot name on the command path.
        var map = player.CurrentMap?.Definition.Name.ValueInNeutralLanguage ?? "Lorencia";
        // Drops control characters and the characters " & ' < > ` and then trims. For example, "
        // <Cave>  " becomes "Cave".
        var cleanSpot = new string((spot ?? string.Empty).Where(c => !char.IsControl(c) && c is not '"' and not '&' and not '\'' and not '<' and not '>' and not '`').ToArray()).Trim();
        // A spot that is empty after cleaning is replaced by the map name.
        var finalSpot = cleanSpot.Length == 0 ? map : cleanSpot;
        var pw = password?.Trim() ?? string.Empty;
        // The spot is cut to 48 characters, and the level bounds are clamped (minLevel -5 becomes
        // 1, maxLevel -3 becomes 0). A solo player counts as 1 member; the size limit comes from
        // the party or, without one, from the game configuration.
        var ad = new PartyAdvertisement
        {
            LeaderName = playerName,
            MapName = map,
            SpotName = finalSpot.Length > 48 ? finalSpot[..48] : finalSpot,
            Password = pw,
            MinLevel = Math.Max(1, minLevel),
            MaxLevel = Math.Max(0, maxLevel),
            MemberCount = player.Party?.PartyList.Count ?? 1,
            MaxSize = player.Party?.MaxPartySize ?? player.GameContext.Configuration.MaximumPartySize,
            UpdatedAtUtc = DateTime.UtcNow,
        };
        // Records which context this leader posted from, so FindOnlineLeaderAsync can search it
        // first.
        _leaderContexts[playerName] = player.GameContext;
        engine.SetAdvertisement(ad);

        // The message depends on whether a password was given; when one is set, it is shown back
        // to the leader in the text.
        var msgEn = string.IsNullOrEmpty(ad.Password)
            ? $"Advertising auto-party at {ad.SpotName} ({ad.MemberCount}/{ad.MaxSize})."
            : $"Party password set ({ad.SpotName}). Friends can type /partypass {ad.Password} to join.";
        var msgVi = string.IsNullOrEmpty(ad.Password)
            ? $"Đã đăng tìm nhóm tại {ad.SpotName} ({ad.MemberCount}/{ad.MaxSize})."
            : $"Đã đặt mật khẩu nhóm ({ad.SpotName}). Bạn bè gõ /partypass {ad.Password} để vào ngay.";
        await player.ShowBlueMessageAsync(IsVietnamese(player) ? msgVi : msgEn).ConfigureAwait(false);
        await SendStateAsync(player, true, ("ok", msgEn, msgVi)).ConfigureAwait(false);
    }

    public async ValueTask StopAdvertisingAsync(Player player)
    {
        var playerName = player.SelectedCharacter?.Name;
        if (string.IsNullOrEmpty(playerName)) return;
        // Removal runs even if no ad existed, and the confirmation is shown either way.
        _leaderContexts.TryRemove(playerName, out _);
        GetEngine().RemoveAdvertisement(playerName);
        var msgEn = "Stopped party spot / password advertisement.";
        var msgVi = "Đã tắt quảng bá bãi săn & mật khẩu nhóm.";
        await player.ShowBlueMessageAsync(IsVietnamese(player) ? msgVi : msgEn).ConfigureAwait(false);
        await SendStateAsync(player, true, ("ok", msgEn, msgVi)).ConfigureAwait(false);
    }

    public async ValueTask JoinLeaderPartyAsync(Player joiner, string leaderName, string? password = null)
    {
        // Needs a selected character, but unlike the command path does not check Configuration.
        if (joiner.SelectedCharacter is null) return;

        var engine = GetEngine();
        var level = (int)(joiner.Attributes?[Stats.Level] ?? 1f);
        // PlanSpotJoin checks the password, level and whether the joiner already has a party, and
        // gives back the ad only on Ok.
        var checkResult = engine.PlanSpotJoin(leaderName, password, level, joiner.Party is not null, out var ad);
        if (checkResult != PartyJoinCheckResult.Ok || ad is null)
        {
            var (en, vi) = DescribeFailure(checkResult);
            await joiner.ShowBlueMessageAsync(IsVietnamese(joiner) ? vi : en).ConfigureAwait(false);
            await SendStateAsync(joiner, true, ("error", en, vi)).ConfigureAwait(false);
            return;
        }

        Player? leader = await FindOnlineLeaderAsync(joiner.GameContext, ad.LeaderName).ConfigureAwait(false);
        // An offline leader, or a joiner who is the leader, both cause the ad to be removed and
        // are reported as NotFound.
        if (leader is null || ReferenceEquals(leader, joiner))
        {
            engine.RemoveAdvertisement(ad.LeaderName);
            var failMessage = DescribeFailure(PartyJoinCheckResult.NotFound);
            await joiner.ShowBlueMessageAsync(IsVietnamese(joiner) ? failMessage.Vi : failMessage.En).ConfigureAwait(false);
            await SendStateAsync(joiner, true, ("error", failMessage.En, failMessage.Vi)).ConfigureAwait(false);
            return;
        }

        // A minigame that forbids parties short-circuits the denial check; otherwise
        // PartyRequestAction decides, for example by event, duel or Guild/Gens rules.
        var denied = joiner.CurrentMiniGame?.Definition.AllowParty is false
                     || await PartyRequestAction.IsPartyDeniedAsync(leader, joiner).ConfigureAwait(false);
        if (denied)
        {
            var deniedEn = "Cannot join this party due to event, duel, or Guild/Gens rules.";
            var deniedVi = "Không thể vào nhóm lúc này do giới hạn sự kiện, đối địch hoặc Gens.";
            await joiner.ShowBlueMessageAsync(IsVietnamese(joiner) ? deniedVi : deniedEn).ConfigureAwait(false);
            await SendStateAsync(joiner, true, ("error", deniedEn, deniedVi)).ConfigureAwait(false);
            return;
        }

        var party = leader.Party;
        if (party is not null)
        {
            // Any false result from AddAsync is reported to the joiner as a full party.
            if (!await party.AddAsync(joiner).ConfigureAwait(false))
            {
                var full = DescribeFailure(PartyJoinCheckResult.PartyFull);
                await joiner.ShowBlueMessageAsync(IsVietnamese(joiner) ? full.Vi : full.En).ConfigureAwait(false);
                await SendStateAsync(joiner, true, ("error", full.En, full.Vi)).ConfigureAwait(false);
                return;
            }
        }
        else
        {
            // When the leader has no party, a new one is created from the party manager, holding
            // the leader and then the joiner.
            var created = joiner.GameContext.PartyManager.CreateParty();
            await created.AddAsync(leader).ConfigureAwait(false);
            await created.AddAsync(joiner).ConfigureAwait(false);
        }

        // Keep the advertisement fresh while the party still exists.
        ad.MemberCount = leader.Party?.PartyList.Count ?? ad.MemberCount + 1;
        ad.UpdatedAtUtc = DateTime.UtcNow;
        // The same ad object is updated and stored again, with a new timestamp.
        engine.SetAdvertisement(ad);

        await leader.ShowBlueMessageAsync(IsVietnamese(leader)
            ? $"{joiner.Name} đã tự động gia nhập nhóm của bạn ({ad.SpotName})."
            : $"{joiner.Name} joined your party automatically ({ad.SpotName}).").ConfigureAwait(false);

        var okEn = $"Joined {leader.Name}'s party ({ad.SpotName}).";
        var okVi = $"Đã vào nhóm của {leader.Name} ({ad.SpotName}).";
        await joiner.ShowBlueMessageAsync(IsVietnamese(joiner) ? okVi : okEn).ConfigureAwait(false);
        await SendStateAsync(joiner, requested: true, notice: ("ok", okEn, okVi)).ConfigureAwait(false);
    }

    /// <summary>
    /// Turns a check result into an English and Vietnamese message pair; Ok and any value not
    /// listed get the generic text.
    /// </summary>
    private static (string En, string Vi) DescribeFailure(PartyJoinCheckResult result) => result switch
    {
        PartyJoinCheckResult.Disabled => ("Party Options are currently disabled.", "Tính năng Tổ đội nhanh đang tắt."),
        PartyJoinCheckResult.AlreadyInParty => ("Leave your current party before joining another.", "Hãy rời nhóm hiện tại trước khi gia nhập nhóm mới."),
        PartyJoinCheckResult.NotFound => ("No matching open party found.", "Không tìm thấy nhóm phù hợp."),
        PartyJoinCheckResult.WrongPassword => ("Incorrect party password.", "Mật khẩu nhóm không đúng."),
        PartyJoinCheckResult.PartyFull => ("That party is already full.", "Nhóm đã đầy."),
        PartyJoinCheckResult.LevelOutOfRange => ("Your character level does not match this party's level filter.", "Cấp nhân vật không phù hợp điều kiện nhóm."),
        _ => ("Could not join party.", "Không thể vào nhóm.")
    };

    /// <summary>
    /// Vietnamese is chosen when the player's culture has the two-letter code "vi", in any case;
    /// everything else gets English.
    /// </summary>
    private static bool IsVietnamese(Player player)
        => player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// First searches the context the leader last posted from, then the given context. Names match
    /// case-insensitively, and null is returned if neither holds the leader.
    /// </summary>
    private async ValueTask<Player?> FindOnlineLeaderAsync(IGameContext primaryContext, string leaderName)
    {
        if (_leaderContexts.TryGetValue(leaderName, out var leaderContext))
        {
            var players = await leaderContext.GetPlayersAsync().ConfigureAwait(false);
            var match = players.FirstOrDefault(p =>
                p.SelectedCharacter?.Name.Equals(leaderName, StringComparison.OrdinalIgnoreCase) == true);
            if (match is not null)
                return match;
        }

        var fallback = await primaryContext.GetPlayersAsync().ConfigureAwait(false);
        return fallback.FirstOrDefault(p =>
            p.SelectedCharacter?.Name.Equals(leaderName, StringComparison.OrdinalIgnoreCase) == true);
    }

    /// <summary>Walk the active snapshot of advertisements, prune any whose leader has gone offline,
    /// and refresh member counts from online players so remote joiners stay authoritative.</summary>
    private async ValueTask RefreshAdsFromLiveLeadersAsync(IGameContext gameContext)
    {
        var engine = GetEngine();
        // The engine is changed inside the loop, by both removals and updates.
        foreach (var ad in engine.ListAdvertisements())
        {
            var leaderPlayer = await FindOnlineLeaderAsync(gameContext, ad.LeaderName).ConfigureAwait(false);

            // Leader gone or no longer leading the party → remove ad.
            if (leaderPlayer is null || (leaderPlayer.Party is not null && leaderPlayer.Party.PartyMaster?.Name != ad.LeaderName))
            {
                // Removed when the leader is offline, or is in a party whose master name is
                // different. A leader with no party keeps the ad.
                engine.RemoveAdvertisement(ad.LeaderName);
                continue;
            }

            // Live party — refresh member count, map name (cheap walk).
            var live = leaderPlayer.Party?.PartyList.Count ?? 1;
            // If the leader has no current map, the stored map name is kept.
            var liveMap = leaderPlayer.CurrentMap?.Definition.Name.ValueInNeutralLanguage ?? ad.MapName;
            // The ad is only written back when the member count or map actually changed. For
            // example, a stored count of 2 becomes 3 after a third member joins.
            if (live != ad.MemberCount || !string.Equals(liveMap, ad.MapName, StringComparison.Ordinal))
            {
                ad.MemberCount = live;
                ad.MapName = liveMap;
                engine.SetAdvertisement(ad);
            }
        }
    }
}
