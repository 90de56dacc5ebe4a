/*
 * Serves an anonymous JSON summary for the public website: a character ranking, event
 * leaderboards, upcoming events per server and the top drop groups. GetAsync keeps the data read
 * from the database and game servers in a static 15-second snapshot, and only one request at a
 * time may rebuild it. Privacy filtering in PublishAsync and ProjectRankingsAsync still runs on
 * every request, so the tracker settings and opt-outs are read fresh each time. Each part is read
 * through TryAsync, so one failing part comes back as null instead of failing the whole response.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using static RENVOLOR.GameLogic.Attributes.Stats;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.Moderation;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;

namespace RENVOLOR.Web.AdminPanel.API;

[ApiController]
[AllowAnonymous]
[Route("api/website/details")]
public sealed class WebsiteDetailsController : ControllerBase
{
    private readonly IDictionary<int, IGameServer> servers;
    private readonly IPersistenceContextProvider persistence;
    private readonly MiniGameReadOperations miniGames;
    private readonly IMemoryCache cache;
    private readonly ILogger<WebsiteDetailsController> logger;

    /// <summary>
    /// Caps both the character ranking and the ban search, so at most 20 rows of each are read.
    /// </summary>
    private const int RankingSize = 20;
    private static readonly TimeSpan CacheTime = TimeSpan.FromSeconds(15);
    /// <summary>
    /// Static because a controller instance lives for one request; the semaphore and the snapshot
    /// below are shared by all requests.
    /// </summary>
    private static readonly SemaphoreSlim Refresh = new(1, 1);
    /// <summary>
    /// Holds the time the snapshot was built, paired with the data. Null until the first successful
    /// rebuild.
    /// </summary>
    private static (DateTime, DetailsData)? _cache;

    public WebsiteDetailsController(
        IDictionary<int, IGameServer> servers,
        IPersistenceContextProvider persistence,
        MiniGameReadOperations miniGames,
        IMemoryCache cache,
        ILogger<WebsiteDetailsController> logger)
    {
        this.servers = servers;
        this.persistence = persistence;
        this.miniGames = miniGames;
        this.cache = cache;
        this.logger = logger;
    }

    [HttpGet]
    public async Task<IActionResult> GetAsync()
    {
        // Only GameServer instances count. The first one by Id supplies the configuration used for
        // rankings and drops.
        var running = this.servers.Values.OfType<GameServer.GameServer>().OrderBy(server => server.Id).ToArray();
        if (running.Length == 0)
            return this.StatusCode(StatusCodes.Status503ServiceUnavailable);

        this.Response.Headers.CacheControl = "no-store";
        // This fast path skips the semaphore when the snapshot is younger than CacheTime, but the
        // response is still republished so visibility changes show at once.
        if (_cache is { } cached && DateTime.UtcNow - cached.Item1 < CacheTime)
            return this.Ok(await PublishAsync(cached.Item2, running[0].Context.Configuration).ConfigureAwait(false));

        DetailsData data;
        await Refresh.WaitAsync(this.HttpContext.RequestAborted).ConfigureAwait(false);
        try
        {
            // Checked again after the semaphore is acquired, because another request may have
            // rebuilt the snapshot while this one waited. Without the check, each waiting request
            // would read everything again.
            if (_cache is { } current && DateTime.UtcNow - current.Item1 < CacheTime)
            {
                data = current.Item2;
            }
            else
            {
                data = await this.ReadAsync(running).ConfigureAwait(false);
                // Stored even when some parts are null, so a failing part is not retried until the
                // snapshot expires.
                _cache = (DateTime.UtcNow, data);
            }
        }
        finally
        {
            Refresh.Release();
        }

        return this.Ok(await PublishAsync(data, running[0].Context.Configuration).ConfigureAwait(false));
    }

    private async Task<DetailsData> ReadAsync(GameServer.GameServer[] running)
    {
        // Aborting the request cancels the reads. TryAsync lets that cancellation through instead
        // of turning it into a null part.
        var cancellationToken = this.HttpContext.RequestAborted;
        var characters = await this.TryAsync(
            "character ranking",
            () => this.CharactersAsync(running[0].Context.Configuration, cancellationToken))
            .ConfigureAwait(false);
        var eventRankings = await this.TryAsync(
            "event rankings",
            () => this.EventRankingsAsync(cancellationToken))
            .ConfigureAwait(false);
        var upcoming = await this.TryAsync("event schedule", () => Task.FromResult<object>(Upcoming(running))).ConfigureAwait(false);
        var drops = await this.TryAsync("drop groups", () => Task.FromResult<object>(Drops(running[0]))).ConfigureAwait(false);
        return new(characters, eventRankings, upcoming, drops);
    }

    /// <summary>
    /// When ProjectRankingsAsync fails, Characters, EventRankings and BannedCharacters are all
    /// null, while Upcoming and Drops still come from the snapshot.
    /// </summary>
    private async Task<object> PublishAsync(DetailsData data, RENVOLOR.DataModel.Configuration.GameConfiguration configuration)
    {
        var rankings = await this.TryAsync(
            "ranking visibility",
            () => this.ProjectRankingsAsync(data, configuration)).ConfigureAwait(false);
        return new
        {
            GeneratedAt = DateTimeOffset.UtcNow,
            Characters = rankings?.Characters,
            EventRankings = rankings?.EventRankings,
            BannedCharacters = rankings?.BannedCharacters,
            data.Upcoming,
            data.Drops
        };
    }

    private async Task<PublishedRankings?> ProjectRankingsAsync(DetailsData data, RENVOLOR.DataModel.Configuration.GameConfiguration configuration)
    {
        var cancellationToken = this.HttpContext.RequestAborted;
        var configurationValue = await PlugInSettings
            .ReadActiveAsync<RENVOLOR.GameLogic.PlugIns.WebsiteConfiguration>(this.persistence, typeof(WebsitePlugIn), cancellationToken)
            .ConfigureAwait(false);
        // Names are shown only if an active website configuration exists and enables them. Bans
        // additionally need PublishBannedCharacters, so bans are never published without names.
        var showNames = configurationValue is not null && configurationValue.TrackerShowCharacterNames;
        var showBans = showNames && configurationValue!.PublishBannedCharacters;
        var now = DateTime.UtcNow;
        // The ban search is cached separately in the memory cache for CacheTime. It returns the
        // first RankingSize character bans, and a null result becomes an empty list.
        var bans = showBans
            ? this.cache.GetOrCreate("website-character-bans", entry =>
            {
                entry!.AbsoluteExpirationRelativeToNow = CacheTime;
                return BanManagerService.Default.Search(null, BanTargetKind.Character, false, now, 0, RankingSize).Items;
            }) ?? []
            : [];
        // Collects every name that might be published so their owners can be read in a single
        // query.
        var names = (data.Characters ?? [])
            .Select(entry => entry.Name)
            .Concat((data.EventRankings ?? []).SelectMany(board => board.Entries).Select(entry => entry.CharacterName))
            .Concat(bans.Select(ban => ban.TargetDisplay));
        using var context = this.persistence.CreateNewPlayerContext(configuration);
        var owners = await context.ReadRankingOwnersAsync(names, cancellationToken).ConfigureAwait(false);
        var blocked = WebsiteTrackerPrivacyStore.Open().ReadOptOuts(owners.Select(owner => owner.loginName));
        // Drops any name that matches more than one owner when case is ignored. An ambiguous name
        // is then treated as not public.
        var visible = owners
            .GroupBy(owner => owner.characterName, StringComparer.OrdinalIgnoreCase)
            .Where(group => group.Count() == 1)
            .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);
        bool Public(string character, bool ranking) => visible.TryGetValue(character, out var owner)
            && IsPublicCandidate(character, owner.loginName, owner.state, blocked, ranking);
        // The rank is taken before filtering, so hidden rows leave gaps. If the second entry is
        // hidden, the output ranks read 1, 3, 4 and so on. When names are off, rows still pass the
        // filter but carry a null Name.
        var characters = data.Characters?
            .Select((entry, index) => new { entry, rank = index + 1 })
            .Where(row => Public(row.entry.Name, true))
            .Select(row => new
            {
                row.rank,
                Name = showNames ? row.entry.Name : null,
                row.entry.CharacterClassName,
                row.entry.Level,
                row.entry.MasterLevel,
                row.entry.Resets
            })
            .ToArray();
        var eventRankings = data.EventRankings?
            .Select(board => new
            {
                board.Type,
                Entries = board.Entries
                    .Where(entry => Public(entry.CharacterName, true))
                    .Select(entry => new
                    {
                        entry.Rank,
                        Name = showNames ? entry.CharacterName : null,
                        entry.ClassName,
                        entry.TotalScore,
                        entry.GameCount
                    })
                    .ToArray()
            })
            .ToArray();
        // Uses ranking false, so a blocked account state does not hide a ban. The ban must also be
        // enforced at the time captured above.
        var bannedCharacters = showBans
            ? bans.Where(ban => ban.IsEnforcedAt(now) && Public(ban.TargetDisplay, false))
                .Select(ban => ban.TargetDisplay)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray()
            : null;
        return new(characters, eventRankings, bannedCharacters);
    }

    // Only an exact, unambiguous game account that hasn't opted out is disclosed.
    internal static bool IsPublicCandidate(string character, string login, AccountState state, IReadOnlySet<string> optOuts, bool ranking) =>
        !string.IsNullOrWhiteSpace(login) && character?.Length is > 0 and <= 10
        && character.All(c => char.IsLetterOrDigit(c) || c is '-' or '_')
        && !string.Equals(character, login, StringComparison.OrdinalIgnoreCase)
        && !optOuts.Contains(WebsiteTrackerPrivacyStore.Key(login))
        && (!ranking || state is not (AccountState.TemporarilyBlocked or AccountState.PermanentlyBlocked));

    /// <summary>
    /// Every exception except cancellation is logged with the part name and becomes null. The class
    /// constraint is what makes null a valid result.
    /// </summary>
    private async Task<T?> TryAsync<T>(string part, Func<Task<T>> read) where T : class
    {
        try
        {
            return await read().ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            this.logger.LogWarning(ex, "The website's {Part} couldn't be read.", part);
            return null;
        }
    }

    private async Task<IReadOnlyList<CharacterSummary>> CharactersAsync(RENVOLOR.DataModel.Configuration.GameConfiguration configuration, CancellationToken cancellationToken)
    {
        using var context = this.persistence.CreateNewPlayerContext(configuration);
        // Requests the top RankingSize characters, ordered by the Level, MasterLevel and Resets
        // attribute ids.
        return await context.GetCharacterRankingAsync(
            Level.Id,
            MasterLevel.Id,
            Resets.Id,
            RankingSize,
            cancellationToken)
            .ConfigureAwait(false);
    }

    private async Task<IReadOnlyList<EventRanking>> EventRankingsAsync(CancellationToken cancellationToken)
    {
        // Passing a null type returns the default board together with the list of available types.
        var first = await this.miniGames.LeaderboardAsync(null, null, cancellationToken).ConfigureAwait(false);
        var rankings = new List<EventRanking>();
        // At most six boards are read. The board already fetched is reused instead of being
        // requested twice. Each board is trimmed to its first ten entries.
        foreach (var type in first.AvailableTypes.Take(6))
        {
            var board = type == first.MiniGameType
                ? first
                : await this.miniGames.LeaderboardAsync(type, null, cancellationToken).ConfigureAwait(false);
            rankings.Add(new(type.ToString(), [.. board.Entries.Take(10)]));
        }

        return rankings;
    }

    private static object Upcoming(GameServer.GameServer[] running)
    {
        var now = DateTime.UtcNow;
        var english = System.Globalization.CultureInfo.GetCultureInfo("en");
        var vietnamese = System.Globalization.CultureInfo.GetCultureInfo("vi");
        return running.Select(server =>
        {
            var context = server.Context;
            // Lists events starting within the next 24 hours in the server's time zone, once with
            // English and once with Vietnamese names.
            var entries = UpcomingEvents.Get(context.PlugInManager, now, context.ServerTimeZone, TimeSpan.FromHours(24), english);
            var inVietnamese = UpcomingEvents.Get(context.PlugInManager, now, context.ServerTimeZone, TimeSpan.FromHours(24), vietnamese);
            return new
            {
                Server = server.Id,
                Entries = entries.Select((entry, index) => new
                {
                    Name = entry.Name,
                    Localized = index < inVietnamese.Count ? inVietnamese[index].Name : entry.Name,
                    Start = DateTime.SpecifyKind(entry.StartUtc, DateTimeKind.Utc)
                }).ToList()
            };
        }).ToList();
    }

    /// <summary>
    /// Only groups with a positive chance are considered, taking the 60 most likely. A chance of
    /// 0.00125 becomes 0.125 after multiplying by 100 and rounding to four decimals.
    /// </summary>
    private static object Drops(GameServer.GameServer server) => server.Context.Configuration.DropItemGroups
        .Where(group => group.Chance > 0)
        .OrderByDescending(group => group.Chance)
        .Take(60)
        .Select(group => new
        {
            Description = group.Description.Value,
            Chance = Math.Round(group.Chance * 100, 4),
            MinimumLevel = group.MinimumMonsterLevel,
            MaximumLevel = group.MaximumMonsterLevel,
            Monster = group.Monster?.Designation.Value,
            Type = group.ItemType.ToString(),
            ItemCount = group.PossibleItems.Count
        })
        .ToList();
    private sealed record EventRanking(string Type, MiniGameLeaderboardEntry[] Entries);
    private sealed record PublishedRankings(object? Characters, object? EventRankings, string[]? BannedCharacters);
    /// <summary>
    /// Any member may be null when its part failed to read in ReadAsync.
    /// </summary>
    private sealed record DetailsData(IReadOnlyList<CharacterSummary>? Characters, IReadOnlyList<EventRanking>? EventRankings, object? Upcoming, object? Drops);
}
