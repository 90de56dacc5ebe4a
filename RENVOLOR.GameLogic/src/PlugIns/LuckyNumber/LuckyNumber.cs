/*
 * Runs a daily lucky-number game in which players pick numbers in a configured range for a round
 * keyed by the local date of its next draw. A periodic task draws each due round and records
 * winners by exact or last-digit match. Coin prizes are paid right away, and jewel rewards are
 * queued per account until the player claims them. LuckyNumberEngine holds the rules and works on
 * the data only through LuckyNumberStore.Mutate and Read. LuckyNumberPlugIn keeps one engine per
 * configuration object, limits draw checks to one every 15 seconds, and sends JSON state and
 * English or Vietnamese messages to players.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using Microsoft.Extensions.Logging;
using IPersistenceContextProvider = RENVOLOR.Persistence.IPersistenceContextProvider;
using PlugInAttribute = RENVOLOR.PlugIns.PlugInAttribute;

namespace RENVOLOR.GameLogic.PlugIns.LuckyNumber;

/// <summary>
/// One ticket in a round; Pick stores LoginName trimmed, and CharacterName falls back to that login
/// when no character name is given.
/// </summary>
public sealed class LuckyNumberPickEntry
{
    public string LoginName { get; set; } = string.Empty;
    public string CharacterName { get; set; } = string.Empty;
    public int Number { get; set; }
    public DateTime PickedAtUtc { get; set; }
    /// <summary>
    /// Set from the caller of Pick; the plug-in's own PickAsync always passes "game".
    /// </summary>
    public string Source { get; set; } = "game";
}

/// <summary>
/// A jewel reward queued for an account when a round is drawn, and removed one at a time by
/// RemoveOwed as ClaimOwedAsync hands it out; Tier is "exact" or "lastDigit" as set in the draw.
/// </summary>
public sealed class LuckyNumberOwedReward
{
    public string Id { get; set; } = string.Empty;
    public string DateKey { get; set; } = string.Empty;
    public string Tier { get; set; } = "exact";
    public int Group { get; set; }
    public int Number { get; set; }
    public int Count { get; set; }
}

/// <summary>
/// Holds the game rules over a store; each call reads the time zone, draw time and number range
/// from Configuration again, so configuration edits apply on the next call.
/// </summary>
public sealed class LuckyNumberEngine
{
    public LuckyNumberEngine(LuckyNumberConfiguration configuration, LuckyNumberStore store, bool enabled)
    {
        Configuration = configuration;
        Store = store;
        Enabled = enabled;
    }

    public LuckyNumberConfiguration Configuration { get; }
    public LuckyNumberStore Store { get; }
    public bool Enabled { get; }

    /// <summary>
    /// Tries the configured id, then two fallback ids for the same Sydney zone in the two common
    /// naming schemes, skipping blank ones and swallowing lookup failures; which id succeeds
    /// depends on the host's time zone database, and UTC is used only if none resolves.
    /// </summary>
    public static TimeZoneInfo ResolveTimeZone(string? timeZoneId)
    {
        foreach (string id in new[] { timeZoneId, "Australia/Sydney", "AUS Eastern Standard Time" }
                     .Where(s => !string.IsNullOrWhiteSpace(s)))
        {
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(id!.Trim());
            }
            catch (TimeZoneNotFoundException)
            {
            }
            catch (InvalidTimeZoneException)
            {
            }
        }

        return TimeZoneInfo.Utc;
    }

    /// <summary>
    /// Accepts only hour:minute text in invariant culture, so "8:30" gives 08:30, while null,
    /// blank, "8:30 pm" or "20:00:00" all fall back to 20:00.
    /// </summary>
    public static TimeOnly ParseDrawTime(string? drawTime)
    {
        if (TimeOnly.TryParseExact(drawTime?.Trim(), ["H:mm", "HH:mm"], CultureInfo.InvariantCulture,
                DateTimeStyles.None, out TimeOnly parsed))
        {
            return parsed;
        }

        return new TimeOnly(20, 0);
    }

    /// <summary>
    /// Resolves the round whose pick window contains <paramref name="utcNow"/>.
    /// The round is keyed by the local calendar day of its draw.
    /// </summary>
    public (string DateKey, DateTime RoundStartUtc) ResolveActiveRound(DateTime utcNow)
    {
        // SpecifyKind relabels without converting, so a local or unspecified value is treated as
        // if it were already UTC.
        utcNow = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);
        TimeZoneInfo tz = ResolveTimeZone(Configuration.TimeZoneId);
        TimeOnly drawWallTime = ParseDrawTime(Configuration.DrawTime);
        DateOnly localToday = DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(utcNow, tz));

        // With a 20:00 draw, a local time of 19:00 on day D returns key D and D's draw instant; at
        // 20:00 or later the round becomes D+1, so the returned instant is the draw that closes
        // the round.
        DateTime todayStart = ToUtc(localToday, drawWallTime, tz);
        if (utcNow < todayStart)
        {
            return (localToday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), todayStart);
        }

        DateOnly nextDay = localToday.AddDays(1);
        return (nextDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), ToUtc(nextDay, drawWallTime, tz));
    }

    /// <summary>Per-ticket winning odds in percent.</summary>
    public (double ExactPercent, double LastDigitPercent) ComputeOddsPercent()
    {
        // A reversed configuration such as Min 99 and Max 1 is normalised the same way in Pick and
        // in the draw.
        int min = Math.Min(Configuration.MinNumber, Configuration.MaxNumber);
        int max = Math.Max(Configuration.MinNumber, Configuration.MaxNumber);
        // For 1..99, span is 99 and exact = round(100/99, 2) = 1.01; span never drops below 1, so
        // the division is always defined.
        int span = Math.Max(1, max - min + 1);
        double exact = Math.Round(100.0 / span, 2);
        if (!Configuration.EnableLastDigitPrize)
        {
            return (exact, 0);
        }

        // Generic: expected count of numbers sharing the last digit with the draw.
        double expectedSameLast = Math.Max(0, span / 10.0 - 1);
        // For 0..99, expectedSameLast = 10 - 1 = 9, giving 9.00; for 1..99 it is 8.9 × 100 / 99 =
        // 8.99; the minus one removes the exact winner itself, and spans of 10 or fewer report 0.
        double last = span <= 10 ? 0 : Math.Round(expectedSameLast * 100.0 / span, 2);
        return (exact, last);
    }

    public LuckyNumberPickResult Pick(string loginName, string? characterName, int number, DateTime utcNow, string source)
    {
        if (!Enabled)
        {
            return LuckyNumberPickResult.Disabled;
        }

        int min = Math.Min(Configuration.MinNumber, Configuration.MaxNumber);
        int max = Math.Max(Configuration.MinNumber, Configuration.MaxNumber);
        if (number < min || number > max)
        {
            return LuckyNumberPickResult.OutOfRange;
        }

        (string dateKey, _) = ResolveActiveRound(utcNow);
        string normalizedLogin = loginName.Trim();
        // A configured limit of zero or less still allows one pick.
        int maxPicks = Math.Max(1, Configuration.MaxPicksPerAccountPerDay);

        return Store.Mutate(data =>
        {
            // Rounds are created lazily on the first pick for a date key.
            LuckyNumberRound round = data.Rounds.FirstOrDefault(r => r.DateKey == dateKey);
            if (round is null)
            {
                round = new LuckyNumberRound { DateKey = dateKey };
                data.Rounds.Add(round);
            }

            // A round that is already drawn rejects the pick with DailyLimitReached; this can
            // happen after DrawNow drew the current round before its scheduled time.
            if (round.DrawnNumber.HasValue)
            {
                return (false, LuckyNumberPickResult.DailyLimitReached);
            }

            // The limit counts picks per login, case-insensitively, across all of the account's
            // characters.
            var mine = round.Picks.Where(p => string.Equals(p.LoginName, normalizedLogin, StringComparison.OrdinalIgnoreCase)).ToList();
            if (mine.Count >= maxPicks)
            {
                return (false, LuckyNumberPickResult.DailyLimitReached);
            }

            if (mine.Any(p => p.Number == number))
            {
                return (false, LuckyNumberPickResult.DuplicateNumber);
            }

            // The stored time is relabelled as UTC the same way as in ResolveActiveRound.
            round.Picks.Add(new LuckyNumberPickEntry
            {
                LoginName = normalizedLogin,
                CharacterName = string.IsNullOrWhiteSpace(characterName) ? normalizedLogin : characterName!.Trim(),
                Number = number,
                PickedAtUtc = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc),
                Source = source
            });
            return (true, LuckyNumberPickResult.Success);
        });
    }

    /// <summary>
    /// Draws only rounds whose scheduled draw time has passed, oldest first.
    /// </summary>
    public IReadOnlyList<LuckyNumberDrawOutcome> DrawDueRounds(DateTime utcNow, int? overrideWinningNumber = null)
    {
        return DrawDueRoundsInternal(utcNow, forceCurrentRound: false, overrideWinningNumber);
    }

    /// <summary>
    /// Forcing skips the schedule check for every undrawn round, including a future round that
    /// already has picks; the oldest outcome is returned, which is not necessarily today's.
    /// </summary>
    public LuckyNumberDrawOutcome? DrawNow(DateTime utcNow, int? overrideWinningNumber = null)
    {
        return DrawDueRoundsInternal(utcNow, forceCurrentRound: true, overrideWinningNumber).FirstOrDefault();
    }

    /// <summary>
    /// Flags every winner entry matching the login (case-insensitive) and number; calling it again,
    /// or with an unknown round, changes nothing.
    /// </summary>
    public void MarkCoinsGranted(string dateKey, string loginName, int number)
    {
        Store.Mutate(data =>
        {
            LuckyNumberRound round = data.Rounds.FirstOrDefault(r => r.DateKey == dateKey);
            if (round is null)
            {
                return (false, false);
            }

            bool changed = false;
            foreach (var w in round.Winners.Where(w =>
                         string.Equals(w.LoginName, loginName, StringComparison.OrdinalIgnoreCase) && w.Number == number))
            {
                if (!w.CoinsGranted)
                {
                    w.CoinsGranted = true;
                    changed = true;
                }
            }

            return (changed, changed);
        });
    }

    /// <summary>Pending jewel rewards for an account, oldest first.</summary>
    public IReadOnlyList<LuckyNumberOwedReward> PeekOwed(string loginName) =>
        Store.Read(data => data.OwedByAccount.TryGetValue(loginName, out List<LuckyNumberOwedReward>? owed)
            ? owed.ToList()
            : new List<LuckyNumberOwedReward>());

    /// <summary>Removes one claimed reward from the account queue.</summary>
    public void RemoveOwed(string loginName, string owedId) =>
        Store.Mutate(data =>
        {
            // An account with no queue has nothing to remove.
            if (!data.OwedByAccount.TryGetValue(loginName, out List<LuckyNumberOwedReward>? owed))
            {
                return (false, false);
            }

            bool removed = owed.RemoveAll(r => r.Id == owedId) > 0;
            // An emptied queue is dropped so the account has no entry left in OwedByAccount.
            if (owed.Count == 0) data.OwedByAccount.Remove(loginName);
            return (removed, removed);
        });

    // ---------------------------------------------------------------- internals

    private static DateTime ToUtc(DateOnly day, TimeOnly time, TimeZoneInfo timeZone)
    {
        // Steps forward one minute at a time through a daylight-saving gap, so 02:30 in a zone
        // that jumps from 02:00 to 03:00 becomes 03:00 before conversion.
        var local = day.ToDateTime(time, DateTimeKind.Unspecified);
        while (timeZone.IsInvalidTime(local))
        {
            local = local.AddMinutes(1);
        }

        return TimeZoneInfo.ConvertTimeToUtc(local, timeZone);
    }

    private IReadOnlyList<LuckyNumberDrawOutcome> DrawDueRoundsInternal(DateTime utcNow, bool forceCurrentRound, int? overrideWinningNumber)
    {
        // A disabled engine returns no outcomes without touching the store.
        if (!Enabled)
        {
            return Array.Empty<LuckyNumberDrawOutcome>();
        }

        utcNow = DateTime.SpecifyKind(utcNow, DateTimeKind.Utc);
        TimeZoneInfo tz = ResolveTimeZone(Configuration.TimeZoneId);
        TimeOnly drawWallTime = ParseDrawTime(Configuration.DrawTime);
        int min = Math.Min(Configuration.MinNumber, Configuration.MaxNumber);
        int max = Math.Max(Configuration.MinNumber, Configuration.MaxNumber);

        return Store.Mutate(data =>
        {
            DateOnly localToday = DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(utcNow, tz));
            string todayKey = localToday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            // This is the UTC instant of today's draw, used only to decide whether today's round
            // must exist.
            DateTime todayDrawLocal = ToUtc(localToday, drawWallTime, tz);

            // Proactive draw only when the server passed today's number time.
            if (forceCurrentRound || utcNow >= todayDrawLocal)
            {
                // Today's round is added even with no picks, so a draw and an announcement with
                // zero winners still happen.
                bool todayTracked = data.Rounds.Any(r => r.DateKey == todayKey);
                if (!todayTracked)
                {
                    data.Rounds.Add(new LuckyNumberRound { DateKey = todayKey });
                }
            }

            var outcomes = new List<LuckyNumberDrawOutcome>();
            // Oldest first so several missed rounds are still processed in order.
            foreach (LuckyNumberRound round in data.Rounds.Where(r => !r.DrawnNumber.HasValue)
                         .OrderBy(r => r.DateKey, StringComparer.Ordinal))
            {
                // A key that does not parse is skipped and stays undrawn.
                if (!DateOnly.TryParseExact(round.DateKey, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateOnly day))
                {
                    continue;
                }

                DateTime scheduledDraw = ToUtc(day, drawWallTime, tz);
                // Rounds whose draw is still ahead, such as tomorrow's, stay open in a normal
                // check.
                if (!forceCurrentRound && utcNow < scheduledDraw)
                {
                    continue;
                }

                // An override is clamped, so 150 with range 1..99 becomes 99; GetInt32's upper
                // bound is exclusive, hence max + 1 to include max.
                int winning = overrideWinningNumber.HasValue
                    ? Math.Clamp(overrideWinningNumber.Value, min, max)
                    : System.Security.Cryptography.RandomNumberGenerator.GetInt32(min, max + 1);

                round.DrawnNumber = winning;
                // The draw time recorded is the moment of the check, which can be later than the
                // scheduled draw.
                round.DrawnAtUtc = utcNow;

                foreach (LuckyNumberPickEntry pick in round.Picks)
                {
                    string? tier = null;
                    int coins = 0;
                    RENVOLOR.DataModel.Configuration.CashShopCoinType coinType = Configuration.ExactMatchCoinType;
                    int group = 0;
                    int number = 0;
                    int jewelCount = 0;

                    // An exact match takes precedence over a last-digit match, so each pick earns
                    // at most one tier.
                    if (pick.Number == winning)
                    {
                        tier = "exact";
                        coins = Configuration.ExactMatchCoins;
                        coinType = Configuration.ExactMatchCoinType;
                        group = Configuration.ExactMatchJewelGroup;
                        number = Configuration.ExactMatchJewelNumber;
                        jewelCount = Configuration.ExactMatchJewelCount;
                    }
                    else if (Configuration.EnableLastDigitPrize && Math.Abs(pick.Number % 10) == Math.Abs(winning % 10))
                    {
                        tier = "lastDigit";
                        coins = Configuration.LastDigitCoins;
                        coinType = Configuration.LastDigitCoinType;
                        group = Configuration.LastDigitJewelGroup;
                        number = Configuration.LastDigitJewelNumber;
                        jewelCount = Configuration.LastDigitJewelCount;
                    }

                    if (tier is null)
                    {
                        continue;
                    }

                    // Each winning pick becomes its own entry, so an account with two winning
                    // numbers gets two entries and two payouts.
                    var winnerEntry = new LuckyNumberWinnerEntry
                    {
                        LoginName = pick.LoginName,
                        CharacterName = pick.CharacterName,
                        Number = pick.Number,
                        Tier = tier,
                        Coins = coins,
                        CoinType = coinType,
                        JewelCount = jewelCount,                        
                        JewelGroup = group,
                        JewelNumber = number,
                        CoinsGranted = false
                    };
                    round.Winners.Add(winnerEntry);

                    // A jewel reward is queued only when the tier's count is positive, under the
                    // pick's stored login.
                    if (jewelCount > 0)
                    {                                                                           
                        if (!data.OwedByAccount.TryGetValue(pick.LoginName, out List<LuckyNumberOwedReward>? acctOwed))
                        {
                            acctOwed = new List<LuckyNumberOwedReward>();
                            data.OwedByAccount[pick.LoginName] = acctOwed;
                        }

                        acctOwed.Add(new LuckyNumberOwedReward
                        {
                            Id = $"{round.DateKey}:{pick.Number}:{Guid.NewGuid():N}"[..24],
                            DateKey = round.DateKey,
                            Tier = tier,
                            Group = group,
                            Number = number,
                            Count = jewelCount
                        });
                    }
                }

                // The winners list is copied into the outcome, so later changes to the round do
                // not alter it.
                outcomes.Add(new LuckyNumberDrawOutcome(round.DateKey, winning, round.Winners.ToList()));
            }

            return (outcomes.Count > 0, outcomes);
        });
    }
}

/// <summary>
/// Plug-in wrapper around the engine: a periodic draw task, a state push when a player enters the
/// world, and game entry points for picking and claiming.
/// </summary>
[PlugIn]
[Display(Name = "RENVOLOR Daily Lucky Number",
    Description = "Daily number draw with configurable prizes, odds, website picks, and jewel rewards (OFF by default).")]
[Guid("2B8F7E31-1D94-4C05-B87E-442A691E73D0")]
public sealed class LuckyNumberPlugIn : IPeriodicTaskPlugIn, IPlayerStateChangedPlugIn, ISupportCustomConfiguration<LuckyNumberConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    /// <summary>
    /// Caches the engine together with the configuration object it was built from; replacing
    /// Configuration with another object builds a new engine and opens the store again.
    /// </summary>
    private (LuckyNumberConfiguration Config, LuckyNumberEngine Engine)? _engine;
    /// <summary>
    /// Starts at MinValue so the first scheduler tick always checks for due draws.
    /// </summary>
    private DateTime _lastDrawCheckUtc = DateTime.MinValue;

    public LuckyNumberConfiguration? Configuration { get; set; }

    /// <summary>
    /// Finds the active instance through the player-state plug-in list, or null when the plug-in is
    /// not active in that context.
    /// </summary>
    public static LuckyNumberPlugIn? Get(IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<LuckyNumberPlugIn>().FirstOrDefault();

    /// <summary>
    /// Returns a lookup of an item's neutral-language name by group and number, giving null when
    /// the configuration, its items or the item are missing.
    /// </summary>
    public static Func<short, short, string?> ItemNames(GameConfiguration? configuration) =>
        (group, number) => configuration?.Items?.FirstOrDefault(i => i.Group == group && i.Number == number)?.Name.ValueInNeutralLanguage;

    public object CreateDefaultConfig() => new LuckyNumberConfiguration();

    public LuckyNumberEngine GetEngine()
    {
        // A missing configuration is replaced by a default and stored back, so the reference check
        // below matches on later calls.
        LuckyNumberConfiguration config = Configuration ?? (Configuration = new LuckyNumberConfiguration());
        if (_engine.HasValue && ReferenceEquals(_engine.Value.Config, config))
        {
            return _engine.Value.Engine;
        }

        // Engines built here always pass enabled: true, so their Pick never returns Disabled.
        var engine = new LuckyNumberEngine(config, LuckyNumberStore.Open(config.FileName), enabled: true);

        _engine = (config, engine);
        return engine;
    }

    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        DateTime nowUtc = DateTime.UtcNow;
        // Poll at most every 15s even if the scheduler ticks faster.
        if (nowUtc - _lastDrawCheckUtc < TimeSpan.FromSeconds(15))
        {
            return;
        }

        // The timestamp is updated before drawing, so a draw that throws is not retried until the
        // next 15-second window.
        _lastDrawCheckUtc = nowUtc;
        LuckyNumberEngine engine = GetEngine();
        IReadOnlyList<LuckyNumberDrawOutcome> outcomes = engine.DrawDueRounds(nowUtc);
        if (outcomes.Count == 0)
        {
            return;
        }

        // Outcomes are paid and announced one after another, oldest round first.
        foreach (LuckyNumberDrawOutcome outcome in outcomes)
        {
            await PayAndAnnounceOutcomeAsync(gameContext, engine, outcome, this).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Pays each winner with unpaid coins through the mission coin granter, then announces to every
    /// player in the given contexts; jewel rewards are left queued for claiming.
    /// </summary>
    public static async ValueTask PayAndAnnounceAsync(
        IPersistenceContextProvider persistence,
        GameConfiguration configuration,
        IReadOnlyList<IGameContext> gameContexts,
        LuckyNumberEngine engine,
        LuckyNumberDrawOutcome outcome)
    {
        // Pay coins immediately; jewel rewards are claimed later.
        foreach (LuckyNumberWinnerEntry winner in outcome.Winners.Where(w => w.Coins > 0 && !w.CoinsGranted))
        {
            // Reference built from the draw date, number and login, e.g.
            // "lucky:<dateKey>:7:<login>"; the same values let MarkCoinsGranted find the entry
            // afterwards.
            string reference = $"lucky:{outcome.DateKey}:{winner.Number}:{winner.LoginName}";
            bool ok = await MissionCoinGranter.GrantRewardAsync(
                persistence,
                configuration,
                new CoinGrant(
                    winner.LoginName,
                    winner.CoinType,
                    winner.Coins,
                    $"Daily lucky number {outcome.DateKey} ({winner.Tier})",
                    reference),
                "RENVOLOR Lucky Number").ConfigureAwait(false);

            // Only a successful grant is marked; a failed one stays unflagged in the store.
            if (ok)
            {
                engine.MarkCoinsGranted(outcome.DateKey, winner.LoginName, winner.Number);
            }
        }

        foreach (IGameContext gameContext in gameContexts)
        {
            LuckyNumberPlugIn? plugin = Get(gameContext);
            await gameContext.ForEachPlayerAsync(async player =>
            {
                // Players whose culture language is "vi" get Vietnamese; the number is padded to
                // two digits, so 7 shows as "07".
                string msg = player.Culture.TwoLetterISOLanguageName == "vi"
                    ? $"[Con số may mắn {outcome.DateKey}] Kết quả hôm nay: {outcome.DrawnNumber:00} ({outcome.Winners.Count} người trúng giải)!"
                    : $"[Lucky Number {outcome.DateKey}] Winning number: {outcome.DrawnNumber:00} ({outcome.Winners.Count} winner(s))!";
                await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(msg, MessageType.GoldenCenter)).ConfigureAwait(false);
                // The state panel is refreshed only for players with a selected character in a
                // context where the plug-in is active.
                if (plugin is not null && player.SelectedCharacter is not null)
                {
                    await plugin.SendStateAsync(player, false).ConfigureAwait(false);
                }
            }).ConfigureAwait(false);
        }
    }

    private static ValueTask PayAndAnnounceOutcomeAsync(IGameContext gameContext, LuckyNumberEngine engine, LuckyNumberDrawOutcome outcome, LuckyNumberPlugIn plugin)
    {
        return PayAndAnnounceAsync(gameContext.PersistenceContextProvider, gameContext.Configuration, [gameContext], engine, outcome);
    }

    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Pushes current state unrequested whenever a character enters the world.
        if (currentState == PlayerState.EnteredWorld && player.SelectedCharacter is not null)
        {
            await SendStateAsync(player, false).ConfigureAwait(false);
        }
    }

    public async ValueTask SendStateAsync(Player player, bool requested, string? actionResult = null, string? messageEn = null, string? messageVi = null)
    {
        // Accounts without a login name get no state.
        string login = player.Account?.LoginName;
        if (string.IsNullOrWhiteSpace(login))
        {
            return;
        }

        LuckyNumberEngine engine = GetEngine();
        Func<short, short, string?> itemNames = ItemNames(player.GameContext.Configuration);
        var json = LuckyNumberStateWriter.WriteAccountState(
            engine, login, DateTime.UtcNow, itemNames,
            actionResult, messageEn, messageVi);

        await player.InvokeViewPlugInAsync<IRenvolorLuckyNumberViewPlugIn>(
            p => p.ShowLuckyNumberAsync(json, requested)).ConfigureAwait(false);
    }

    public async ValueTask PickAsync(Player player, int number)
    {
        string login = player.Account?.LoginName;
        if (string.IsNullOrWhiteSpace(login))
        {
            return;
        }

        LuckyNumberEngine engine = GetEngine();
        // A negative entry cost is treated as free.
        int entryCost = Math.Max(0, engine.Configuration.EntryCostZen);
        // The balance is checked before picking so a player who cannot pay never gets a ticket
        // recorded.
        if (entryCost > 0 && player.Money < entryCost)
        {
            await NotifyAndSendAsync(player, "notEnoughZen", $"Need {entryCost:N0} Zen to pick a lucky number.", $"Cần {entryCost:N0} Zen để chọn số may mắn.").ConfigureAwait(false);
            return;
        }

        LuckyNumberPickResult result = engine.Pick(
            login,
            player.SelectedCharacter?.Name ?? login,
            number,
            DateTime.UtcNow,
            "game");

        // Zen is taken only after Pick reports success, so a rejected pick costs nothing.
        if (result == LuckyNumberPickResult.Success && entryCost > 0 && !player.TryRemoveMoney(entryCost))
        {
            await NotifyAndSendAsync(player, "notEnoughZen", "Not enough Zen.", "Không đủ Zen.").ConfigureAwait(false);
            return;
        }

        // Every result other than the four named ones, such as Disabled, gets the feature-off
        // message.
        var (en, vi) = result switch
        {
            LuckyNumberPickResult.Success => ($"Picked lucky number {number:00}!", $"Đã chọn số may mắn {number:00}!"),
            LuckyNumberPickResult.OutOfRange => (
                $"Number must be between {engine.Configuration.MinNumber} and {engine.Configuration.MaxNumber}.",
                $"Số phải từ {engine.Configuration.MinNumber} đến {engine.Configuration.MaxNumber}."),
            LuckyNumberPickResult.DailyLimitReached => ("You already reached today's pick limit.", "Bạn đã đạt giới hạn chọn số hôm nay."),
            LuckyNumberPickResult.DuplicateNumber => ("You already picked that number for this draw.", "Bạn đã chọn số này cho kỳ quay hôm nay."),
            _ => ("Daily lucky number is currently turned off.", "Tính năng Con số may mắn hiện đang tắt.")
        };

        // The enum name, e.g. "Success", is sent as the action code along with both message
        // languages.
        await NotifyAndSendAsync(player, result.ToString(), en, vi).ConfigureAwait(false);
    }

    /// <summary>Gives the owed jewel rewards as items until the bag is full.</summary>
    public async ValueTask ClaimOwedAsync(Player player)
    {
        string? login = player.Account?.LoginName;
        if (string.IsNullOrWhiteSpace(login))
        {
            return;
        }

        LuckyNumberEngine engine = GetEngine();
        // PeekOwed returns a copy, so removing entries inside the loop does not change this list.
        IReadOnlyList<LuckyNumberOwedReward> owed = engine.PeekOwed(login);
        if (owed.Count == 0)
        {
            await NotifyAndSendAsync(player, "noneOwed", "No waiting rewards to claim.", "Không có quà chờ nhận.").ConfigureAwait(false);
            return;
        }

        int claimed = 0;
        bool bagFull = false;
        // Rewards are given oldest first and the loop stops at the first one that cannot be given,
        // leaving it and later ones queued.
        foreach (LuckyNumberOwedReward entry in owed)
        {
            var reward = new GiftCodeOwedReward
            {
                Items = new List<GiftCodeItem>
                {
                    new GiftCodeItem
                    {
                        // A stored count of zero or less is still given as one item.
                        Group = (byte)entry.Group,
                        Number = (short)entry.Number,
                        Count = Math.Max(1, entry.Count)
                    }
                }
            };

            if (await GiftCodeRewards.GiveGoodsAsync(player, reward).ConfigureAwait(false))
            {
                // A reward is removed only after it was given, so one that fails stays queued for
                // the next claim.
                engine.RemoveOwed(login, entry.Id);
                claimed++;
            }
            else
            {
                bagFull = true;
                break;
            }
        }

        string en = bagFull
            ? $"Claimed {claimed} reward(s); make more room in your bag for the rest."
            : $"Claimed {claimed} lucky number reward(s)!";
        string vi = bagFull
            ? $"Đã nhận {claimed} phần quà; hãy dọn thêm chỗ trong túi đồ."
            : $"Đã nhận {claimed} phần quà Con số may mắn!";
        await NotifyAndSendAsync(player, bagFull ? "bagFull" : "claimed", en, vi).ConfigureAwait(false);
    }

    public void ForceStart()
    {
    }

    /// <summary>
    /// Shows the message in the player's language, then sends state marked as requested with the
    /// action code and both texts.
    /// </summary>
    private async ValueTask NotifyAndSendAsync(Player player, string code, string en, string vi)
    {
        string notice = player.Culture.TwoLetterISOLanguageName == "vi" ? vi : en;
        await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(notice, MessageType.Information)).ConfigureAwait(false);
        await SendStateAsync(player, true, code, en, vi).ConfigureAwait(false);
    }
}
