/*
 * Turns GiftCodeEngine state into JSON strings for the in-game website. WriteState covers one
 * caller's owed rewards, their five most recent log entries and an optional last event.
 * WriteRedeemAnswer covers the dialog for one redemption, and WritePublic lists the currently
 * public codes. All three share the Reward, Rules and Item helpers, so rewards, rules and items
 * have the same shape everywhere, and they give times as Unix milliseconds. A reward is only
 * attached to a successful outcome that has a code. Rules are only attached to a non-successful
 * outcome that has a code.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.GiftCodes;

/// <summary>
/// Writes the gift-code state consumed by the in-game website. It deliberately exposes only public
/// presentation data: no identity claims, wallet balances, pending coin deliveries or administrator
/// configuration are serialised.
/// </summary>
public static class GiftCodeStateWriter
{
    /// <summary>
    /// Null properties are left out, so lastEvent disappears when eventType is null. Item names
    /// disappear when no itemName callback is given, and retryAt disappears when there is no retry
    /// time. Enum values are written as their names instead of numbers.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() }
    };

    /// <summary>Number of recent results sent to the client.</summary>
    public const int ClientRecent = 5;

    /// <summary>Serialises the caller's own gift-code state.</summary>
    public static string WriteState(
        GiftCodeEngine engine,
        string login,
        string characterId,
        GiftCodeOutcome? outcome,
        string? eventType,
        string? eventResult,
        Func<short, short, string>? itemName = null)
        => JsonSerializer.Serialize(new
        {
            version = 1,
            enabled = true,
            allowWebsite = engine.Configuration.AllowWebsite,
            owed = engine.Owed(characterId).Select(o => new
            {
                code = o.Code,
                zen = o.Zen,
                items = o.Items.Select(i => Item(i, itemName))
            }),
            recent = engine.LogOf(login, ClientRecent).Select(e => new
            {
                code = e.Code,
                at = ToMs(e.AtUtc),
                character = e.CharacterName,
                source = e.Source
            }),
            lastEvent = eventType == null ? null : new
            {
                kind = eventType,
                result = outcome?.Result.ToString() ?? eventResult,
                code = outcome?.Entry?.Code,
                reward = outcome is { Result: GiftCodeResult.Success, Code: { } } ? Reward(outcome.Code!.Reward, itemName) : null,
                pending = outcome?.Owed is { } owed
                    && engine.Owed(characterId).Any(o => o.Reference == owed.Reference),
                triesLeft = outcome?.TriesLeft,
                retryAt = outcome?.RetryAtUtc is { } retryAt ? ToMs(retryAt) : (long?)null,
                rule = outcome?.Code is { } code && outcome.Result != GiftCodeResult.Success
                    ? Rules(engine, code)
                    : null
            }
        }, Options);

    /// <summary>Serialises the success/error dialog state of one redemption.</summary>
    public static string WriteRedeemAnswer(
        GiftCodeEngine engine,
        GiftCodeOutcome outcome,
        string? characterName,
        Func<short, short, string>? itemName = null)
        => JsonSerializer.Serialize(new
        {
            version = 1,
            result = outcome.Result.ToString(),
            code = outcome.Entry?.Code,
            character = characterName,
            reward = outcome.Result == GiftCodeResult.Success && outcome.Code is { } code
                ? Reward(code.Reward, itemName)
                : null,
            triesLeft = outcome.TriesLeft,
            retryAt = outcome.RetryAtUtc is { } retryAt ? ToMs(retryAt) : (long?)null,
            rule = outcome.Code is { } ruleCode && outcome.Result != GiftCodeResult.Success
                ? Rules(engine, ruleCode)
                : null
        }, Options);

    /// <summary>Serialises the currently public codes.</summary>
    public static string WritePublic(GiftCodeEngine engine, DateTime nowUtc,
        Func<short, short, string>? itemName = null)
    {
        // When public codes are hidden, an empty list is used and engine.PublicCodes is not
        // called. The output still carries codes as an empty array together with the version,
        // website flag, time and time zone.
        var codes = engine.Configuration.ShowPublicCodes
            ? engine.PublicCodes(nowUtc)
            : [];
        // For usesLeft, a code with MaxUses above 0 reports MaxUses minus its recorded uses,
        // floored at 0. MaxUses 10 with 3 uses gives 7, and with 12 uses gives 0. MaxUses 0 or
        // below gives null, which drops the property. The now field sends the server time in the
        // same milliseconds as the rule start and end.
        return JsonSerializer.Serialize(new
        {
            version = 1,
            enabled = true,
            allowWebsite = engine.Configuration.AllowWebsite,
            now = ToMs(nowUtc),
            timeZone = engine.Configuration.TimeZone,
            codes = codes.Select(c => new
            {
                code = c.Code,
                note = c.Note,
                reward = Reward(c.Reward, itemName),
                rule = Rules(engine, c),
                usesLeft = c.MaxUses > 0
                    ? Math.Max(0, c.MaxUses - engine.UsesOf(c.Id))
                    : (int?)null
            })
        }, Options);
    }

    /// <summary>The reward of a code.</summary>
    private static object Reward(GiftCodeReward reward, Func<short, short, string>? itemName)
        => new
        {
            coins = Math.Max(0, reward.Coins),
            coinType = reward.CoinType,
            zen = Math.Max(0, reward.Zen),
            items = reward.Items.Where(i => i.Count > 0).Select(i => Item(i, itemName))
        };

    /// <summary>The client-checked part of the code's rules.</summary>
    private static object Rules(GiftCodeEngine engine, GiftCodeDefinition code)
        => new
        {
            limit = code.Limit,
            oncePerNetwork = code.OncePerNetwork,
            oncePerDevice = code.OncePerDevice,
            start = engine.StartUtc(code) is { } start ? ToMs(start) : (long?)null,
            end = engine.EndUtc(code) is { } end ? ToMs(end) : (long?)null,
            minLevel = code.MinLevel,
            maxLevel = code.MaxLevel,
            minResets = code.MinResets,
            maxResets = code.MaxResets,
            classes = code.Classes.Select(c => (int)c)
        };

    /// <summary>A reward item.</summary>
    private static object Item(GiftCodeItem item, Func<short, short, string>? itemName)
        => new
        {
            group = item.Group,
            number = item.Number,
            level = item.Level,
            count = item.Count,
            luck = item.Luck,
            skill = item.Skill,
            optionLevel = item.OptionLevel,
            excellent = item.ExcellentOptions,
            name = itemName?.Invoke(item.Group, item.Number)
        };

    /// <summary>Converts UTC to Unix milliseconds for the browser.</summary>
    private static long ToMs(DateTime utc)
        => new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();
}
