/*
 * Turns the community engine's state into versioned JSON for the website. WritePublic gives the
 * anonymous view: channel rewards, visible events and recent highlights. WriteState gives one
 * player's view: their characters, open or joined events, and owed rewards. Both go through Event
 * and Reward for shared shapes, Ms for Unix-millisecond times, and one shared Options. Because
 * nulls are dropped, missing times or names vanish from the output.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>
/// Builds the website's JSON payloads from the community engine's state:
/// a public one, and one per signed-in player.
/// </summary>
public static class CommunityStateWriter
{
    /// <summary>
    /// A Discord or Zalo reward counts as enabled only when it is switched on and pays more than
    /// zero coins. Ended events need an End that ToUtc can resolve, and less than seven days since
    /// it: six days shows, exactly seven does not. Only whether a code exists is sent, never the
    /// code. Winners are trimmed with blanks removed, and sent only when the phase is not the
    /// enum's zero value; otherwise the list is empty.
    /// </summary>
    public static string WritePublic(CommunityEngine engine, DateTime nowUtc, Func<short, short, string>? itemName = null)
        => JsonSerializer.Serialize(new
        {
            v = 1,
            logged = false,
            nowMs = Ms(nowUtc),
            timeZone = engine.Configuration.TimeZone,
            discord = new
            {
                enabled = engine.Configuration.Discord.Enabled && engine.Configuration.Discord.Coins > 0,
                coins = engine.Configuration.Discord.Coins,
                coinType = engine.Configuration.Discord.CoinType
            },
            zalo = new
            {
                enabled = engine.Configuration.Zalo.Enabled && engine.Configuration.Zalo.Coins > 0,
                coins = engine.Configuration.Zalo.Coins,
                coinType = engine.Configuration.Zalo.CoinType
            },
            // Ended events stay up for a week so people can read who won.
            events = engine.Events(nowUtc)
                .Where(e => e.Definition.ShowOnWebsite
                            && (e.Phase is not CommunityEventPhase.Ended
                                || (engine.ToUtc(e.Definition.End) is { } ended
                                    && nowUtc - ended < TimeSpan.FromDays(7)))).Select(e => new
                {
                    e.Definition.Id,
                    titleEn = e.Definition.TitleEn,
                    titleVi = e.Definition.TitleVi,
                    descriptionEn = e.Definition.DescriptionEn,
                    descriptionVi = e.Definition.DescriptionVi,
                    start = engine.ToUtc(e.Definition.Start) is { } start ? Ms(start) : (long?)null,
                    end = engine.ToUtc(e.Definition.End) is { } end ? Ms(end) : (long?)null,
                    phase = e.Phase,
                    code = !string.IsNullOrWhiteSpace(e.Definition.Code),
                    winners = e.Phase != default
                        ? e.Definition.Winners.Where(w => !string.IsNullOrWhiteSpace(w)).Select(w => w.Trim()).ToList()
                        : [],
                    reward = Reward(e.Definition.Reward, itemName)
                }).ToList(),
            // Newest first, as many as configured.
            highlights = engine.Highlights(engine.Configuration.HighlightsShown).Select(h => new
            {
                atMs = Ms(h.AtUtc),
                kind = h.Kind,
                textEn = h.TextEn,
                textVi = h.TextVi
            }).ToList()
        }, Options);

    /// <summary>
    /// For one player: who is signed in, what events do they have open, and what
    /// have they already taken (so the website can show Done / not).
    /// </summary>
    public static string WriteState(CommunityEngine engine, CommunityPlayerFacts facts, DateTime nowUtc, CommunityStateEvent? stateEvent, Func<short, short, string>? itemName = null)
    {
        // An ended event stays only if Took reports either flag as true. Owed rewards are listed
        // only for a signed-in player, otherwise the list is empty. A null stateEvent is left out
        // entirely.
        return JsonSerializer.Serialize(new
        {
            v = 1,
            logged = facts.LoggedIn,
            login = facts.Login,
            characters = facts.Characters,
            character = facts.Character,
            // Whether a Discord link can be offered here, and whether the account has one.
            discord = new { available = facts.DiscordLinkAvailable, linked = facts.DiscordLinked },
            // What just happened, when the state answers an action.
            @event = stateEvent,
            nowMs = Ms(nowUtc),
            // Events that have not ended, and ended ones the character took part in.
            events = engine.Events(nowUtc)
                .Where(e => e.Phase is not CommunityEventPhase.Ended
                            || (engine.Took(e.Definition.Id, facts.Login!, facts.Character!) is var (took, won)
                                && (took || won)))
                .Select(e =>
                {
                    // Took is asked again here for the kept event. Its first value becomes entered
                    // and its second becomes winner.
                    var (taken, missed) = engine.Took(e.Item1.Id, facts.Login!, facts.Character!);
                    return Event(engine, e.Item1, e.Item2, itemName, taken, missed);
                }).ToList(),
            // Rewards that were not handed to them, for whenever they are signed in.
            owed = facts.LoggedIn
                ? engine.Owed(facts.Character).Select(o => new
                {
                    eventId = o.EventId,
                    titleEn = o.TitleEn,
                    titleVi = o.TitleVi,
                    reward = Reward(o.Reward, itemName)
                }).ToList()
                : []
        }, Options);
    }

    /// <summary>
    /// Same fields as a public event, minus the winners list, plus this player's entered and winner
    /// flags.
    /// </summary>
    private static object Event(CommunityEngine engine,
        CommunityEventDefinition d, CommunityEventPhase phase,
        Func<short, short, string>? itemName, bool entered, bool winner)
    {
        return new
        {
            d.Id,
            titleEn = d.TitleEn,
            titleVi = d.TitleVi,
            descriptionEn = d.DescriptionEn,
            descriptionVi = d.DescriptionVi,
            start = engine.ToUtc(d.Start) is { } start ? (long?)Ms(start) : null,
            end = engine.ToUtc(d.End) is { } end ? (long?)Ms(end) : null,
            phase,
            code = !string.IsNullOrWhiteSpace(d.Code),
            entered,
            winner,
            reward = Reward(d.Reward, itemName)
        };
    }

    /// <summary>
    /// Items with a count of zero or less are dropped. Without itemName, each name is null and so
    /// is left out of the JSON.
    /// </summary>
    private static object Reward(MissionReward reward, Func<short, short, string>? itemName)
        => new
        {
            coins = reward.Coins,
            coinType = reward.CoinType,
            zen = reward.Zen,
            items = reward.Items.Where(i => i.Count > 0).Select(i => new
            {
                group = i.Group,
                number = i.Number,
                level = i.Level,
                count = i.Count,
                name = itemName?.Invoke(i.Group, i.Number)
            }).ToList()
        };

    /// <summary>
    /// SpecifyKind only relabels the value as UTC without shifting the clock, so a local-kind value
    /// is read as if it were UTC. One second after the epoch gives 1000.
    /// </summary>
    private static long Ms(DateTime utc) => new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();

    /// <summary>
    /// Output uses camelCase names, so Id becomes id. Null properties are omitted, and enums such
    /// as phase are written by name rather than number.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() }
    };
}
