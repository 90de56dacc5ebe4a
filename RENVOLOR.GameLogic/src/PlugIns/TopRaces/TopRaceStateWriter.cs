/*
 * Turns a TopRaceEngine's state into JSON text in two forms: a per-character snapshot for the game
 * client and an anonymous public snapshot. Both read running, upcoming and finished races from the
 * engine at one nowUtc. Both shape each race through the shared Race, Line, Result and Item
 * helpers and serialize with the single Options instance. As a result, property names become
 * camelCase, null values are dropped and enums are written as strings. The client form adds the
 * character's own rank, eligibility, owed rewards and an optional event, while the public form
 * adds per-class tables and item names.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

/// <summary>Writes the race state as JSON, for the game client and for the public web.</summary>
public static class TopRaceStateWriter
{
    /// <summary>
    /// Caps the finished races sent to the client; the public snapshot asks the engine for 20
    /// instead.
    /// </summary>
    public const int ClientHistory = 6;

    /// <summary>
    /// A null guildKey stands for a character without a guild: guild races then report rank 0,
    /// value 0 and eligible false.
    /// </summary>
    public static string WriteState(TopRaceEngine engine, string characterId, int characterClass, string? guildKey, DateTime nowUtc, TopRaceStateEvent? stateEvent)
    {
        var running = engine.Running(nowUtc);
        return JsonSerializer.Serialize(new
        {
            version = 1,
            now = ToMs(nowUtc),
            characterClass,
            running = running.Select(r =>
            {
                // Guild races are ranked by guild key, all others by character id. When the key is
                // null the engine lookup is skipped and the pair (0, 0) is used.
                var key = r.Item1.IsGuildRace ? guildKey : characterId;
                var (rank, value) = key != null ? engine.RankOf(r.Item1, r.Item2, key) : (0, 0L);
                var table = TopRaceEngine.TableOf(r.Item1, characterClass);
                // Guild races only need a guild. A OneClass race also needs the class to match, so
                // a race whose Class casts to 3 is not eligible for characterClass 5. Any other
                // scope is open to every character.
                var eligible = r.Item1.IsGuildRace
                    ? guildKey != null
                    : r.Item1.Scope != TopRaceScope.OneClass || (int)r.Item1.Class == characterClass;
                return new
                {
                    race = Race(r.Item1, null),
                    start = ToMs(r.Item2.StartUtc),
                    end = ToMs(r.Item2.EndUtc),
                    eligible,
                    table,
                    rank,
                    value,
                    top = engine.Standings(r.Item1, r.Item2, table, 10).Select(Line),
                };
            }),
            upcoming = engine.Upcoming(nowUtc).Select(u => new
            {
                race = Race(u.Item1, null),
                start = ToMs(u.Item2.StartUtc),
                end = ToMs(u.Item2.EndUtc),
            }),
            history = engine.History(nowUtc, ClientHistory).Select(h => Result(h, null)),
            owed = engine.Owed(characterId).Select(o => new
            {
                raceId = o.RaceId,
                titleEn = o.TitleEn,
                titleVi = o.TitleVi,
                periodKey = o.PeriodKey,
                rank = o.Rank,
                reward = new
                {
                    zen = o.Reward.Zen,
                    items = o.Reward.Items.Select(i => Item(i, null)),
                },
            }),
            @event = stateEvent == null ? null : new
            {
                type = stateEvent.Type,
                result = stateEvent.Result,
                raceId = stateEvent.RaceId,
                textEn = stateEvent.TextEn,
                textVi = stateEvent.TextVi,
                rank = stateEvent.Rank,
                coins = stateEvent.Coins,
                inGame = stateEvent.InGame,
            },
        }, Options);
    }

    /// <summary>
    /// Without an itemName callback every item name is null and so left out of the JSON. Only
    /// PerClass races drop tables that have no lines, while other scopes keep a table even when it
    /// is empty.
    /// </summary>
    public static string WritePublic(TopRaceEngine engine, DateTime nowUtc, Func<short, short, string>? itemName = null)
    {
        return JsonSerializer.Serialize(new
        {
            version = 1,
            @public = true,
            now = ToMs(nowUtc),
            timeZone = engine.Configuration.TimeZone,
            running = engine.Running(nowUtc).Select(r => new
            {
                race = Race(r.Item1, itemName),
                start = ToMs(r.Item2.StartUtc),
                end = ToMs(r.Item2.EndUtc),
                tables = TopRaceEngine.TableClasses(r.Item1)
                    .Select(t => new
                    {
                        @class = t,
                        lines = engine.Standings(r.Item1, r.Item2, t, 10).Select(Line).ToList(),
                    })
                    .Where(t => t.lines.Count > 0 || r.Item1.Scope != TopRaceScope.PerClass),
            }),
            upcoming = engine.Upcoming(nowUtc).Select(u => new
            {
                race = Race(u.Item1, itemName),
                start = ToMs(u.Item2.StartUtc),
                end = ToMs(u.Item2.EndUtc),
            }),
            history = engine.History(nowUtc, 20).Select(h => Result(h, itemName)),
        }, Options);
    }

    /// <summary>
    /// Guild races are always reported as WholeServer, whatever scope they store. A minimum of 0 or
    /// less is shown as 1. Empty prizes are removed and the rest are sorted by RankFrom. A RankTo
    /// below RankFrom is raised to it, so (3, 0) becomes the single rank 3–3. Items with a count of
    /// 0 or less are not listed.
    /// </summary>
    private static object Race(TopRaceDefinition race, Func<short, short, string>? itemName)
    {
        return new
        {
            id = race.Id,
            titleEn = race.TitleEn,
            titleVi = race.TitleViOrEn,
            kind = race.Kind,
            @event = race.Event,
            scope = race.IsGuildRace ? TopRaceScope.WholeServer : race.Scope,
            @class = (int)race.Class,
            period = race.Period,
            minimum = Math.Max(1L, race.Minimum),
            prizes = race.Prizes
                .Where(p => !p.IsEmpty)
                .OrderBy(p => p.RankFrom)
                .Select(p => new
                {
                    rankFrom = p.RankFrom,
                    rankTo = Math.Max(p.RankFrom, p.RankTo),
                    coins = p.Coins,
                    coinType = p.CoinType,
                    zen = p.Zen,
                    items = p.Items.Where(i => i.Count > 0).Select(i => Item(i, itemName)),
                }),
        };
    }

    private static object Line(TopRaceStanding standing)
    {
        return new
        {
            rank = standing.Rank,
            name = standing.Entry.Name,
            value = standing.Entry.Value,
            @class = standing.Entry.Class,
        };
    }

    /// <summary>
    /// Only the first 10 lines of each stored table are written, which matches the top 10 shown for
    /// running races.
    /// </summary>
    private static object Result(TopRaceResult result, Func<short, short, string>? itemName)
    {
        return new
        {
            raceId = result.RaceId,
            titleEn = result.TitleEn,
            titleVi = result.TitleVi,
            kind = result.Kind,
            period = result.Period,
            periodKey = result.PeriodKey,
            start = ToMs(result.StartUtc),
            end = ToMs(result.EndUtc),
            paid = result.Paid,
            tables = result.Tables.Select(t => new
            {
                @class = t.Class,
                lines = t.Lines.Take(10).Select(l => new
                {
                    rank = l.Rank,
                    name = l.Name,
                    value = l.Value,
                    @class = l.Class,
                    prized = l.Prized,
                    coins = l.Coins,
                    coinType = l.CoinType,
                    zen = l.Zen,
                    items = l.Items.Select(i => Item(i, itemName)),
                }),
            }),
        };
    }

    /// <summary>
    /// The name comes from the caller's callback, keyed by group and number; with no callback it
    /// stays null and is omitted.
    /// </summary>
    private static object Item(MissionItemReward item, Func<short, short, string>? itemName)
    {
        return new
        {
            group = item.Group,
            number = item.Number,
            level = item.Level,
            count = item.Count,
            name = itemName != null ? itemName(item.Group, item.Number) : null,
        };
    }

    /// <summary>
    /// SpecifyKind relabels the value as UTC without shifting it, so a Local or Unspecified
    /// DateTime is read as if it already held UTC.
    /// </summary>
    private static long ToMs(DateTime utc)
    {
        return new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// Shared by both writers, so both JSON forms spell property names, nulls and enums the same
    /// way.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() },
    };
}
