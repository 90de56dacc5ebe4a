/*
 * Serves anonymous read-only views of game activity for a public website: a recent-event feed, one
 * item's history, the latest jewel economy snapshot, PvP kills grouped by mode, and a status flag.
 * Every endpoint first calls ReadActiveTrackerAsync, which requires the website tracker to be
 * enabled and picks the activity log configuration of the lowest-id game server that has one. Log
 * reads are capped at RecentReadLimit rows and held for 15 seconds in a cache that also records
 * the file name and retention they were read with. Rows then pass through AllowedEvents, which
 * drops opted-out accounts, and names appear only when the website settings allow it and
 * CharacterName accepts them.
 */
using System.Text.Json;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.PlugIns.Economy;
using RENVOLOR.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Serves the configured public website activity tracker.</summary>
[ApiController]
[Route("api/website/tracker")]
[AllowAnonymous]
public sealed class WebsiteTrackerController(
    IPersistenceContextProvider persistence,
    IDictionary<int, IGameServer> servers,
    IMemoryCache cache,
    TimeProvider clock,
    IHostSettingsService? hostSettings = null) : ControllerBase
{
    /// <summary>
    /// Largest number of events any single projection returns, taken after opt-outs are removed
    /// from at most RecentReadLimit candidates.
    /// </summary>
    internal const int MaximumEvents = 24;
    // Bounds the rows read from the activity log for the public, anonymous endpoint.
    private const int RecentReadLimit = 48;
    /// <summary>
    /// Key of the shared-cache entry holding the recent-event window; the stored RawWindow is
    /// checked against the current file name and retention before reuse.
    /// </summary>
    private const string CacheKey = "website-tracker-events";
    /// <summary>
    /// Static, so it outlives the per-request controller instance; with SizeLimit 128 and each
    /// entry sized 1, at most 128 file/retention/serial combinations are held at once.
    /// </summary>
    private static readonly MemoryCache ItemCache = new(new MemoryCacheOptions { SizeLimit = 128 });
    /// <summary>
    /// Records the file name and retention the rows were read with, so a config change makes the
    /// cached value stale.
    /// </summary>
    private sealed record RawWindow(string FileName, int RetentionDays,
        IReadOnlyList<ActivityLogEntry> Rows);
    /// <summary>
    /// The file name lets a cached snapshot be discarded when the economy plugin points at a
    /// different file.
    /// </summary>
    private sealed record JewelCache(string FileName, EconomyDailySnapshot? Snapshot);
    /// <summary>
    /// Holds one row list per PvP mode, read together so all modes come from the same file and
    /// retention.
    /// </summary>
    private sealed record PvpWindow(string FileName, int RetentionDays,
        (string Mode, IReadOnlyList<ActivityLogEntry> Rows)[] Groups);

    // Public timestamps are shown in the host's configured time zone.
    private TimeZoneInfo ResolveHostTimeZone() => hostSettings is null
        ? HostSettings.CurrentTimeZone()
        : HostSettings.ResolveTimeZone(hostSettings.Load().TimeZoneId);

    /// <summary>Reads the enabled active-server tracker and opted-out exclusions.</summary>
    [HttpGet]
    public async ValueTask<IActionResult> GetAsync()
    {
        // no-store keeps browsers and proxies from caching; the server-side 15 second cache still
        // applies.
        Response.Headers.CacheControl = new StringValues("no-store");
        // A null result means the tracker is off or no server has a usable activity log; the
        // disabled response keeps the same shape with an empty event list.
        if (await ReadActiveTrackerAsync().ConfigureAwait(false) is not { } tracker)
            return Ok(new { Enabled = false, Events = Array.Empty<object>() });

        var (settings, config) = tracker;
        // Example: a configured 0 becomes 1 day and 10000 becomes 3650.
        var retentionDays = Math.Clamp(config.RetentionDays, 1, 3650);
        // Do not let the public page ask for an unbounded retention range.
        // The cached window is reloaded when the log file or retention changes.
        var from = clock.GetUtcNow().UtcDateTime.AddDays(-retentionDays);
        // Reloads on a miss or when the cached window was read for another file or retention, so
        // config changes take effect without waiting for the 15 second expiry.
        if (!cache.TryGetValue(CacheKey, out RawWindow? raw)
            || raw is null
            || raw.FileName != config.FileName
            || raw.RetentionDays != retentionDays)
        {
            // Reads at most 48 rows newer than the cutoff.
            var rows = ActivityLogStore.Open(config.FileName)
                .QueryRecent(from, RecentReadLimit);
            raw = new RawWindow(config.FileName, retentionDays, rows);
            cache.Set(CacheKey, raw, TimeSpan.FromSeconds(15));
        }

        var timeZone = ResolveHostTimeZone();
        // Cached rows were read with an older cutoff, so they are filtered again against this
        // request's cutoff; the privacy store is opened per request so opt-outs are reread on each
        // call.
        var events = Project(raw.Rows.Where(entry => entry.TimestampUtc >= from),
            settings.TrackerShowCharacterNames, WebsiteTrackerPrivacyStore.Open(), timeZone);
        return Ok(new { Enabled = true, RetentionDays = retentionDays, Timezone = timeZone.Id, Events = events });
    }

    /// <summary>
    /// Reports whether this website's configured public tracker is active.
    /// This intentionally avoids event reads, useful for non-tracker pages.
    /// </summary>
    [HttpGet("status")]
    public async ValueTask<IActionResult> GetStatusAsync()
    {
        // Only checks settings and plugin state, never reads the log.
        Response.Headers.CacheControl = new StringValues("no-store");
        return Ok(new { Enabled = await ReadActiveTrackerAsync().ConfigureAwait(false) is not null });
    }

    /// <summary>
    /// Reads one privacy-filtered item lineage, with the same
    /// enabled/config and retention checks as the normal public read path.
    /// </summary>
    [HttpGet("item")]
    public async ValueTask<IActionResult> GetItemAsync([FromQuery] Guid serial)
    {
        Response.Headers.CacheControl = new StringValues("no-store");
        // An empty serial returns 400 before any settings or log read.
        if (serial == Guid.Empty) return BadRequest();
        if (await ReadActiveTrackerAsync().ConfigureAwait(false) is not { } tracker)
            return Ok(new { Enabled = false, Events = Array.Empty<object>() });

        var (settings, config) = tracker;
        var retentionDays = Math.Clamp(config.RetentionDays, 1, 3650);
        var from = clock.GetUtcNow().UtcDateTime.AddDays(-retentionDays);
        // Each distinct serial gets its own cache slot; the cutoff captured here is the one in
        // effect when the entry was created.
        var rows = ItemCache.GetOrCreate((config.FileName, retentionDays, serial), entry =>
        {
            // With SizeLimit set, MemoryCache throws when an entry has no Size, so every entry
            // counts as one unit.
            entry.Size = 1;
            entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(15);
            return ActivityLogStore.Open(config.FileName).QueryItemHistory(serial, from, RecentReadLimit);
        });
        var timeZone = ResolveHostTimeZone();
        // Rows are filtered again against the current cutoff because the cached list may have been
        // read up to 15 seconds earlier.
        var events = ProjectItemHistory(
            rows!.Where(row => row.TimestampUtc >= from), serial,
            settings.TrackerShowCharacterNames, WebsiteTrackerPrivacyStore.Open(), timeZone);
        return Ok(new
        {
            Enabled = true,
            RetentionDays = retentionDays,
            Timezone = timeZone.Id,
            Events = events,
        });
    }

    /// <summary>
    /// The economy dashboard's latest jewel snapshot. The optional
    /// hunters are eligibility-filtered first, then opt-outs.
    /// </summary>
    [HttpGet("jewels")]
    public async ValueTask<IActionResult> GetJewelsAsync()
    {
        Response.Headers.CacheControl = new StringValues("no-store");
        if (await ReadActiveTrackerAsync().ConfigureAwait(false) is not { } tracker)
            return Ok(new { Enabled = false });

        // Cancels the settings read and the player database query if the client disconnects.
        var cancellationToken = HttpContext.RequestAborted;
        var economy = await PlugInSettings.ReadActiveAsync<EconomyConfiguration>(
            persistence, typeof(EconomyDashboardPlugIn), cancellationToken).ConfigureAwait(false);
        // The economy dashboard plugin must also be enabled; an enabled tracker alone returns
        // Enabled false here.
        if (economy is not { Enabled: true }) return Ok(new { Enabled = false });

        var cached = cache.GetOrCreate("website-tracker-jewels", options =>
        {
            options.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(15);
            return new JewelCache(economy.FileName,
                EconomyStore.Open(economy.FileName).ReadLatestJewelSnapshot());
        });
        // A miss already uses the current file name, so this branch only replaces an entry cached
        // for a different economy file.
        if (cached is null || cached.FileName != economy.FileName)
        {
            cached = new JewelCache(economy.FileName,
                EconomyStore.Open(economy.FileName).ReadLatestJewelSnapshot());
            cache.Set("website-tracker-jewels", cached, TimeSpan.FromSeconds(15));
        }

        var snapshot = cached.Snapshot;
        // A missing snapshot, or one without jewel activity, is reported as HasSnapshot false
        // rather than an error.
        if (snapshot?.JewelActivity is not { } info) return Ok(new { Enabled = true, HasSnapshot = false });

        var timeZone = ResolveHostTimeZone();
        // Marking the value as UTC stops DateTimeOffset from applying the machine's local offset
        // to an Unspecified kind.
        var capturedLocal = DateTime.SpecifyKind(snapshot.CapturedAtUtc,
            DateTimeKind.Utc);
        var capturedAt = TimeZoneInfo.ConvertTime(
            new DateTimeOffset(capturedLocal), timeZone);
        // The report cursor is the host-zone day start. Hunters are only shown
        // while that day is still inside the tracker's retention window.
        var reportEnd = TimeZoneInfo.ConvertTimeToUtc(capturedAt.Date, timeZone);
        // reportEnd is the UTC instant of host-zone midnight on the capture day; example: with 7
        // days retention, a capture day that started 8 days ago gives false and hunters stay
        // hidden.
        var hunterWindowAvailable = reportEnd >= clock.GetUtcNow().UtcDateTime.AddDays(
            -Math.Clamp(tracker.Config.RetentionDays, 1, 3650));
        // Defaults to empty so Hunters is always an array, even when any condition below fails.
        object[] hunters = Array.Empty<object>();
        if (hunterWindowAvailable && tracker.Settings.TrackerShowCharacterNames && info.Hunters.Count > 0)
        {
            // Choose one runtime server and use its player database only for
            // character eligibility. Opt-out keys are keyed by account.
            var context = servers.Values.OfType<IGameServerContextProvider>()
                .OrderBy(server => server.Context.Id)
                .FirstOrDefault();
            // Without any server context there is no player database to check, so hunters stay
            // empty.
            if (context is not null)
            {
                // At most 50 hunters are checked against the database and opt-outs; at most 10 of
                // them are returned.
                var candidates = info.Hunters.Take(50).ToArray();
                // Deferred over the fixed candidate array, so the eligibility query and the
                // opt-out read see the same keys.
                var logins = candidates.Select(row => row.AccountKey);
                using var playerContext = persistence.CreateNewPlayerContext(context.Context.Configuration!);
                var eligible = await playerContext.ReadEligibleAccountKeysAsync(logins, cancellationToken).ConfigureAwait(false);
                // Opt-outs are stored under WebsiteTrackerPrivacyStore.Key, so each account is
                // passed through Key before the lookup below.
                var hidden = WebsiteTrackerPrivacyStore.Open().ReadOptOuts(logins);
                // A hunter is shown only if the account is eligible, not opted out, has a valid
                // character name, and that name is not the account login itself; snapshot order
                // decides which 10 survive.
                hunters = candidates
                    .Where(row => eligible.Contains(row.AccountKey)
                        && !hidden.Contains(WebsiteTrackerPrivacyStore.Key(row.AccountKey))
                        && IsCharacterName(row.Character)
                        && !string.Equals(row.AccountKey, row.Character, StringComparison.OrdinalIgnoreCase))
                    .Take(10)
                    .Select(row => new { Name = row.Character, Pieces = row.Pieces })
                    .ToArray();
            }
        }

        // ShowHunters reflects the setting even when the hunter window has passed and Hunters is
        // empty.
        return Ok(new
        {
            Enabled = true, HasSnapshot = true,
            Date = snapshot.DateSydney, CapturedAt = capturedAt,
            GlobalPieces = info.InventoryAndVaultPieces,
            BankPieces = info.BankPieces, LogWindowCapped = info.LogWindowCapped,
            ShowHunters = tracker.Settings.TrackerShowCharacterNames,
            HunterWindowAvailable = hunterWindowAvailable,
            Hunters = hunters,
        });
    }

    /// <summary>Exposes recent player kills grouped by PvP mode.</summary>
    [HttpGet("pvp")]
    public async ValueTask<IActionResult> GetPvpAsync()
    {
        Response.Headers.CacheControl = new StringValues("no-store");
        if (await ReadActiveTrackerAsync().ConfigureAwait(false) is not { } tracker)
            return Ok(new { Enabled = false });
        var (settings, config) = tracker;
        var retentionDays = Math.Clamp(config.RetentionDays, 1, 3650);
        var from = clock.GetUtcNow().UtcDateTime.AddDays(-retentionDays);
        // The factory reads all four modes at once, using the cutoff of the request that missed
        // the cache.
        var cached = cache.GetOrCreate("website-tracker-pvp", options =>
        {
            options.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(15);
            return ReadPvpWindow(config.FileName, retentionDays, from);
        });
        if (cached is null || cached.FileName != config.FileName || cached.RetentionDays != retentionDays)
        {
            // Keep the source window and its read model published
            // together for all four modes.
            cached = ReadPvpWindow(config.FileName, retentionDays, from);
            cache.Set("website-tracker-pvp", cached, TimeSpan.FromSeconds(15));
        }
        var hostZone = ResolveHostTimeZone();
        // One store instance serves all four groups, but each ProjectPvp call reads opt-outs for
        // its own rows.
        var privacy = WebsiteTrackerPrivacyStore.Open();
        // Each mode is projected on its own, so each group can hold up to MaximumEvents kills.
        var groups = cached.Groups.Select(group => new
        {
            Mode = group.Mode,
            Events = ProjectPvp(group.Rows, from, settings.TrackerShowCharacterNames,
                privacy, hostZone),
        }).ToArray();
        return Ok(new { Enabled = true, RetentionDays = retentionDays,
            Timezone = hostZone.Id, Groups = groups });
    }

    /// <summary>
    /// Keeps only kills inside the cutoff that have a victim account; isPvp lets PvpKill rows
    /// through even though PublicKind has no name for them, and both killer and victim opt-outs
    /// apply.
    /// </summary>
    internal static object[] ProjectPvp(IEnumerable<ActivityLogEntry> rows, DateTime from,
        bool showNames, WebsiteTrackerPrivacyStore privacy,
        TimeZoneInfo? timeZone = null)
        => AllowedEvents(rows.Where(row => row.Kind == ActivityKind.PvpKill
            && row.TimestampUtc >= from
            && !string.IsNullOrWhiteSpace(row.PartnerAccount)), privacy, true)
        .Select(entry => new
        {
            Timestamp = Time(entry, timeZone ?? HostSettings.CurrentTimeZone()),
            Killer = showNames ? CharacterName(entry.Character, entry) : null,
            TargetName = showNames ? CharacterName(entry.PartnerCharacter, entry) : null,
            ServerId = entry.ServerId,
            MapNumber = entry.MapNumber,
        }).ToArray();
    /// <summary>
    /// Four queries of up to 48 rows each; the array order field, duel, arena, siege is the group
    /// order in the response.
    /// </summary>
    private static PvpWindow ReadPvpWindow(string fileName, int retentionDays, DateTime from)
    {
        var store = ActivityLogStore.Open(fileName);
        return new PvpWindow(fileName, retentionDays,
        [
            ("field", store.QueryPvpKills(ActivityPvpMode.Field, from, RecentReadLimit)),
            ("duel", store.QueryPvpKills(ActivityPvpMode.Duel, from, RecentReadLimit)),
            ("arena", store.QueryPvpKills(ActivityPvpMode.Arena, from, RecentReadLimit)),
            ("siege", store.QueryPvpKills(ActivityPvpMode.Siege, from, RecentReadLimit)),
        ]);
    }

    /// <summary>
    /// Without isPvp, AllowedEvents keeps only kinds that PublicKind names, so kills and other
    /// unnamed kinds never reach the general feed.
    /// </summary>
    public static object[] Project(IEnumerable<ActivityLogEntry> rows, bool showNames,
        WebsiteTrackerPrivacyStore privacy, TimeZoneInfo? timeZone = null)
    {
        var zone = timeZone ?? HostSettings.CurrentTimeZone();
        return AllowedEvents(rows, privacy)
        .Select(entry => new
        {
            Kind = PublicKind(entry.Kind),
            Timestamp = Time(entry, zone),
            Character = showNames ? CharacterName(entry.Character, entry) : null,
            PartnerName = showNames && !string.IsNullOrWhiteSpace(entry.PartnerAccount)
                ? CharacterName(entry.PartnerCharacter, entry) : null,
        }).ToArray();
    }

    /// <summary>
    /// Matches rows whose comma-separated ItemSerials contains the serial in "N" format (32 hex
    /// digits, no hyphens) as an exact ordinal token; a null list splits to one empty token and
    /// never matches.
    /// </summary>
    internal static object[] ProjectItemHistory(
        IEnumerable<ActivityLogEntry> rows, Guid serial, bool showNames,
        WebsiteTrackerPrivacyStore privacy, TimeZoneInfo? timeZone = null)
    {
        var token = serial.ToString("N");
        var zone = timeZone ?? HostSettings.CurrentTimeZone();
        return AllowedEvents(rows.Where(row => (row.ItemSerials ?? "").Split(',')
            .Contains(token, StringComparer.Ordinal)), privacy)
            .Select(entry =>
        {
            var name = PublicKind(entry.Kind);
            var timestamp = Time(entry, zone);
            var actor = showNames ? CharacterName(entry.Character, entry) : null;
            var partner = showNames && !string.IsNullOrWhiteSpace(entry.PartnerAccount)
                ? CharacterName(entry.PartnerCharacter, entry) : null;
            // Before and After show this item's state on each side of the event, or null where
            // that side's list is null or lacks the serial.
            var before = ItemSnapshot(
                entry.BeforeItems?.FirstOrDefault(item => item.Serial == serial));
            var after = ItemSnapshot(
                entry.AfterItems?.FirstOrDefault(item => item.Serial == serial));
            return new { Kind = name, Timestamp = timestamp,
                Character = actor, PartnerName = partner, Before = before, After = after };
        }).ToArray();
    }
    /// <summary>
    /// Exposes only item attributes; the serial and owner are not copied into the output.
    /// </summary>
    private static object? ItemSnapshot(ActivityItemState? item) => item is null ? null : new
    {
        item.Group, item.Number, item.Level, item.Quantity,
        item.Durability, item.Sockets, item.HasSkill,
    };
    /// <summary>
    /// The UTC kind is forced so the offset starts at zero before conversion to the host zone.
    /// </summary>
    private static DateTimeOffset Time(ActivityLogEntry entry, TimeZoneInfo zone)
        => TimeZoneInfo.ConvertTime(
            new DateTimeOffset(DateTime.SpecifyKind(entry.TimestampUtc,
                DateTimeKind.Utc)), zone);

    /// <summary>
    /// Takes the first 48 rows with an account and an allowed kind, reads opt-outs for just those
    /// accounts, then drops hidden rows and keeps 24; example: 48 candidates with 30 hidden yields
    /// 18 events, and rows past the first 48 are never considered.
    /// </summary>
    private static IEnumerable<ActivityLogEntry> AllowedEvents(
        IEnumerable<ActivityLogEntry> rows, WebsiteTrackerPrivacyStore privacy, bool isPvp = false)
    {
        // Compile opt-outs for this bounded response only; do not leak any
        // account/name map or serialize an unbounded database rowset.
        var entries = rows.Where(row => !string.IsNullOrWhiteSpace(row.Account)
            && (isPvp || PublicKind(row.Kind) != null))
            .Take(RecentReadLimit).ToArray();
        // Both sides of each event are looked up in one read, skipping blank partner accounts.
        var optedOut = privacy.ReadOptOuts(entries
            .SelectMany(entry => new[] { entry.Account, entry.PartnerAccount })
            .Where(login => !string.IsNullOrWhiteSpace(login)));
        // A row is hidden if either its account or its partner opted out; rows without a partner
        // check only the account.
        return entries.Where(entry =>
            !optedOut.Contains(WebsiteTrackerPrivacyStore.Key(entry.Account))
            && (string.IsNullOrWhiteSpace(entry.PartnerAccount)
                || !optedOut.Contains(WebsiteTrackerPrivacyStore.Key(entry.PartnerAccount))))
            .Take(MaximumEvents);
    }

    /// <summary>
    /// Returns null unless website settings exist with TrackerEnabled true and some server has an
    /// activity log plugin whose configuration is not explicitly disabled; a null configuration
    /// counts as enabled and is replaced by defaults.
    /// </summary>
    private async ValueTask<(WebsiteConfiguration Settings, ActivityLogConfiguration Config)?> ReadActiveTrackerAsync()
    {
        var settings = await PlugInSettings.ReadActiveAsync<WebsiteConfiguration>(
            persistence, typeof(WebsitePlugIn), HttpContext.RequestAborted).ConfigureAwait(false);
        if (settings is not { TrackerEnabled: true }) return null;
        var activity = servers.Values.OfType<IGameServerContextProvider>()
            .OrderBy(server => server.Context.Id).Select(server =>
                ActivityLogPlugIn.Get(server.Context)).FirstOrDefault(plugin => plugin is not null && plugin.Configuration?.Enabled != false);
        return activity is null ? null : (settings, activity.Configuration ?? new());
    }

    /// <summary>
    /// Accepts 1 to 10 letters, digits, hyphens or underscores; example: "Hero_1" passes, while
    /// "Hero 1" (space) and any 11-character name fail.
    /// </summary>
    private static bool IsCharacterName(string? name)
        => name is { Length: > 0 and <= 10 }
           && name.All(character => char.IsLetterOrDigit(character)
               || character is '-' or '_');
    /// <summary>
    /// Returns null when the name equals either account login ignoring case, so a character named
    /// "BOB" on account "bob" is not shown.
    /// </summary>
    private static string? CharacterName(string? name, ActivityLogEntry entry)
        => IsCharacterName(name)
           && !string.Equals(entry.Account, name, StringComparison.OrdinalIgnoreCase)
           && !string.Equals(entry.PartnerAccount, name, StringComparison.OrdinalIgnoreCase)
           ? name : null;

    /// <summary>
    /// Kinds without a public name map to null, and AllowedEvents drops them from non-PvP output.
    /// </summary>
    private static string? PublicKind(ActivityKind kind) => kind switch
    {
        ActivityKind.Trade => "trade",
        ActivityKind.Drop => "drop",
        ActivityKind.Pickup => "pickup",
        ActivityKind.ChaosMix => "mix",
        ActivityKind.NpcBuy => "npc-buy",
        ActivityKind.NpcSell => "npc-sell",
        ActivityKind.PersonalStore => "personal-store",
        ActivityKind.ItemMarket => "item-market",
        ActivityKind.Loot => "loot",
        ActivityKind.Upgrade => "upgrade",
        ActivityKind.Consume => "consume",
        ActivityKind.Grant => "grant",
        _ => null,
    };
}
