/*
 * Serializes Lucky Number state into a compact JSON string for the website. Both public entry
 * points call WriteInternal. It takes the active round and the odds from the engine, reads the
 * stored rounds and owed rewards inside one store Read, and merges them with configuration values
 * into a single anonymous object. A null or blank login yields empty myPicks and owed lists, which
 * is how the public payload leaves out account data. The finished JSON passes through an
 * ASCII-only escape step before it is returned.
 */
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;

namespace RENVOLOR.GameLogic.PlugIns.LuckyNumber;

/// <summary>
/// Builds the JSON state payload (<c>version: 1</c>) for the website. The public payload carries
/// round metadata, odds and recent draws only; the account payload adds the login's picks and
/// owed rewards.
/// </summary>
public static class LuckyNumberStateWriter
{
    /// <summary>
    /// These options are shared by every call; WriteIndented false keeps the whole payload on one
    /// line.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        Encoder = JavaScriptEncoder.Default,
        WriteIndented = false,
    };

    /// <summary>Public payload — no account/character/login snapshots.</summary>
    public static string WritePublic(LuckyNumberEngine engine, DateTime utcNow, Func<short, short, string>? itemName = null)
        => WriteInternal(engine, null, utcNow, itemName, null, null, null);

    /// <summary>Account-scoped payload for signed/action requests.</summary>
    public static string WriteAccountState(
        LuckyNumberEngine engine,
        string? loginName,
        DateTime utcNow,
        Func<short, short, string>? itemName = null,
        string? actionResult = null,
        string? messageEn = null,
        string? messageVi = null)
        => WriteInternal(engine, loginName, utcNow, itemName, actionResult, messageEn, messageVi);

    private static string WriteInternal(
        LuckyNumberEngine engine,
        string? loginName,
        DateTime utcNow,
        Func<short, short, string>? itemName,
        string? actionResult,
        string? messageEn,
        string? messageVi)
    {
        var config = engine.Configuration;
        // roundKey chooses which stored round supplies totalPicks and myPicks below; roundEndUtc
        // is published as roundEndsAt.
        var (roundKey, roundEndUtc) = engine.ResolveActiveRound(utcNow);
        var (miss, miniWin) = engine.ComputeOddsPercent();

        // Stored data is copied into plain values and new lists inside the Read callback, which
        // runs under the store's lock. Serialization later works on these copies rather than on
        // the live lists.
        var snapshot = engine.Store.Read(data =>
        {
            // If no round is stored yet for roundKey, round is null, so totalPicks becomes 0 and
            // myPicks stays empty.
            var round = data.Rounds.FirstOrDefault(r => r.DateKey == roundKey);

            // Picks are matched to the login ignoring case, which is the same comparison the owed
            // dictionary uses.
            var myPicks = (string.IsNullOrWhiteSpace(loginName) || round is null
                    ? Enumerable.Empty<LuckyNumberPickEntry>()
                    : round.Picks
                        .Where(p => string.Equals(p.LoginName, loginName, StringComparison.OrdinalIgnoreCase)))
                .Select(p => new { number = p.Number, source = p.Source, pickedAt = ToMs(p.PickedAtUtc) })
                .ToList();

            // Without a resolver, or when it returns null, an owed reward's name falls back to the
            // form Item group:number, for example Item 5:3.
            var owed = (string.IsNullOrWhiteSpace(loginName) || !data.OwedByAccount.TryGetValue(loginName, out var backlog)
                    ? Enumerable.Empty<LuckyNumberOwedReward>()
                    : backlog)
                .Select(o => new
                {
                    id = o.Id,
                    dateKey = o.DateKey,
                    tier = o.Tier,
                    group = o.Group,
                    number = o.Number,
                    count = o.Count,
                    name = itemName?.Invoke((short)o.Group, (short)o.Number) ?? $"Item {o.Group}:{o.Number}",
                })
                .ToList();

            // Last 10 drawn rounds.
            var recentDraws = data.Rounds
                .Where(r => r.DrawnNumber.HasValue)
                .OrderByDescending(r => r.DateKey, StringComparer.Ordinal)
                .Take(10)
                .Select(r => new
                {
                    dateKey = r.DateKey,
                    drawnNumber = r.DrawnNumber!.Value,
                    drawnAt = r.DrawnAtUtc.HasValue ? ToMs(r.DrawnAtUtc.Value) : 0L,
                    totalPicks = r.Picks.Count,
                    winners = r.Winners.Select(w => new
                    {
                        characterName = w.CharacterName,
                        number = w.Number,
                        tier = w.Tier,
                        coins = w.Coins,
                        coinType = w.CoinType.ToString(),
                        jewelCount = w.JewelCount,
                    }).ToList(),
                })
                .ToList();

            return new
            {
                totalPicks = round?.Picks.Count ?? 0,
                myPicks,
                owed,
                recentDraws,
            };
        });

        // A jewel name is resolved only when that prize pays jewels; a zero count sends an empty
        // name.
        var exactJewelName = config.ExactMatchJewelCount > 0
            ? itemName?.Invoke((short)config.ExactMatchJewelGroup, (short)config.ExactMatchJewelNumber) ?? "Jewel of Bless"
            : string.Empty;
        // The last-digit name additionally requires EnableLastDigitPrize.
        var lastDigitJewelName = (config.EnableLastDigitPrize && config.LastDigitJewelCount > 0)
            ? itemName?.Invoke((short)config.LastDigitJewelGroup, (short)config.LastDigitJewelNumber) ?? "Jewel of Soul"
            : string.Empty;

        // Min and max are swapped if configured in reverse, so Min 50 and Max 10 are published as
        // 10 and 50. maxPicksPerAccount is shown as at least 1. lastAction is null unless an
        // actionResult was passed.
        var json = JsonSerializer.Serialize(new
        {
            version = 1,
            enabled = engine.Enabled,
            allowWebsite = config.AllowWebsite,
            generatedAt = ToMs(utcNow),
            timeZone = string.IsNullOrWhiteSpace(config.TimeZoneId) ? "Australia/Sydney" : config.TimeZoneId,
            drawTime = config.DrawTime,
            roundKey,
            roundEndsAt = ToMs(roundEndUtc),
            minNumber = Math.Min(config.MinNumber, config.MaxNumber),
            maxNumber = Math.Max(config.MinNumber, config.MaxNumber),
            maxPicksPerAccount = Math.Max(1, config.MaxPicksPerAccountPerDay),
            entryCostZen = config.EntryCostZen,
            odds = new
            {
                missPercent = miss,
                miniWinPercent = miniWin,
            },
            rewards = new
            {
                exactMatch = new
                {
                    coins = config.ExactMatchCoins,
                    coinType = config.ExactMatchCoinType.ToString(),
                    jewelCount = config.ExactMatchJewelCount,
                    jewelName = exactJewelName,
                },
                lastDigit = new
                {
                    enabled = config.EnableLastDigitPrize,
                    coins = config.LastDigitCoins,
                    coinType = config.LastDigitCoinType.ToString(),
                    jewelCount = config.LastDigitJewelCount,
                    jewelName = lastDigitJewelName,
                },
            },
            totalPicksToday = snapshot.totalPicks,
            myPicks = snapshot.myPicks,
            owed = snapshot.owed,
            recentDraws = snapshot.recentDraws,
            lastAction = actionResult is null
                ? null
                : new { result = actionResult, messageEn, messageVi },
        }, JsonOptions);

        return EscapeNonAscii(json);
    }

    /// <summary>
    /// The Kind is forced to Utc before conversion, so the clock digits of an Unspecified or Local
    /// value are read as UTC rather than shifted. For example, 1970-01-01 00:00:01 gives 1000.
    /// </summary>
    private static long ToMs(DateTime utc)
        => new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();

    private static string EscapeNonAscii(string json)
    {
        var sb = new StringBuilder(json.Length);
        foreach (var ch in json)
        {
            if (ch > 127)
            {
                sb.Append("\\u").Append(((int)ch).ToString("x4"));
            }
            else
            {
                sb.Append(ch);
            }
        }

        return sb.ToString();
    }
}
