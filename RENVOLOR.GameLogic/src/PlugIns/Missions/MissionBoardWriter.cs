/*
 * Builds two JSON snapshots of the mission board. WriteBoard merges configuration with state the
 * engine holds for one character and its login: mission progress, streak, login calendar,
 * online-time earnings, milestone ladder and invite panel. WritePublic uses configuration alone
 * with its own MissionClock and carries no progress or claim fields. Both filter and order
 * missions the same way, render rewards through Reward, turn instants into Unix milliseconds with
 * ToMs and serialise with the shared Options.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Serialises the board snapshot the client renders.
/// </summary>
public static class MissionBoardWriter
{
    /// <summary>
    /// Both writers share these options. The anonymous objects already use lowercase names, so the
    /// naming policy mainly shapes the nested event object's properties. Null properties are left
    /// out of the JSON rather than written as null.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() }          // enums travel as names, not magic numbers
    };

    /// <summary>
    /// The one nowUtc value feeds every engine and clock call, so all sections describe the same
    /// instant. characterId keys mission progress and streak; loginName keys the calendar,
    /// online-time earnings and the account's invite state.
    /// </summary>
    public static string WriteBoard(MissionEngine engine, string characterId, string loginName, DateTime nowUtc,
        MissionBoardEvent? boardEvent)
    {
        var config = engine.Configuration;
        var clock = engine.Clock;

        // Disabled missions and ones with a blank id are dropped. OrderBy on the Period enum
        // groups missions by period in enum order, and because OrderBy is stable, configuration
        // order is kept within each period.
        var missions = config.Missions
            .Where(m => m.Enabled && !string.IsNullOrWhiteSpace(m.Id))
            .OrderBy(m => m.Period)
            .Select(m => {
                var (progress, claimed) = engine.GetProgress(characterId, m, nowUtc);
                // Any period other than Daily is written as "weekly". Target is floored at 1, so a
                // configured 0 or negative value is shown as 1.
                return new {
                    id = m.Id,
                    period = m.Period == MissionPeriod.Daily ? "daily" : "weekly",
                    kind = m.Kind,
                    title = m.TitleEn,
                    titleVi = m.TitleVi,
                    progress,
                    target = Math.Max(1, m.Target),
                    claimed,
                    reward = Reward(m.Reward)
                };
            })
            .ToList();

        var (streak, counted, bonusClaimed) = engine.GetStreak(characterId, nowUtc);
        // A configured StreakBonusDay of 0 or 1 is reported as a two-day target; WritePublic
        // applies the same floor.
        var streakBonusDay = Math.Max(2, config.StreakBonusDay);
        var streakShape = new {
            count = streak,
            counted,
            required = engine.StreakRequired,
            target = streakBonusDay,
            claimed = bonusClaimed,
            reward = Reward(config.StreakBonus)
        };

        var (claimedDay, loggedToday) = engine.GetCalendar(loginName, nowUtc);
        var (earnedCoins, claimedMinutes, onePointMinutes, remainingCoins) = engine.GetEarnedToday(loginName, nowUtc);
        // The calendar lists one coin amount per day of the game-day's month, numbered from 1,
        // each taken from calendarConfig.CoinsOf. For example, a non-leap February gives 28
        // entries.
        var streakDays = clock.DaysInMonth(nowUtc);
        var calendarConfig = config.LoginCalendar;
        var calendar = new {
            enabled = calendarConfig.Enabled,
            monthKey = clock.MonthKey(nowUtc),
            claimed = claimedDay,
            loggedToday,
            daysInMonth = streakDays,
            coinType = calendarConfig.CoinType,
            days = Enumerable.Range(1, streakDays).Select(calendarConfig.CoinsOf).ToList()
        };

        var earned = new {
            enabled = config.OnlineTime.Enabled,
            claimedMinutes,
            dailyCap = config.OnlineTime.DailyCap,
            onePointMinutes,
            coinsPerHour = config.OnlineTime.CoinsPerHour,
            coinType = config.OnlineTime.CoinType,
            autoPlayCountsAsHalf = config.OnlineTime.AutoPlayCountsHalf
        };

        var earnedToday = new {
            coins = earnedCoins,
            dailyCap = config.EarnedDailyCap,
            remaining = remainingCoins
        };

        // Milestone ladder: the levels it jumps between and the coins per jump.
        var milestoneConfig = config.Milestones;
        var milestones = new {
            enabled = milestoneConfig.Enabled,
            coinType = milestoneConfig.CoinType,
            levels = milestoneConfig.Levels.OrderBy(l => l.Level).Select(l => new { level = l.Level, coins = l.Coins }).ToList(),
            coinsPerReset = milestoneConfig.CoinsPerReset
        };

        // Invite panel: the character's own code and the code they used.
        var inviteConfig = config.Invite;
        // Only the lookup runs under engine.Store.Lock; InvitedBy and InviteRewarded are read from
        // the returned object after the lock is released.
        MissionAccountState account;
        lock (engine.Store.Lock)
            account = engine.Store.Account(loginName);
        // The invite code is computed only when invites are enabled. Otherwise it is null, and
        // Options leaves the code key out entirely.
        var invite = new {
            enabled = inviteConfig.Enabled,
            code = inviteConfig.Enabled ? engine.InviteCodeOf(loginName) : null,
            invitedBy = account.InvitedBy,
            rewarded = account.InviteRewarded,
            requiredLevel = inviteConfig.RequiredLevel,
            inviterCoins = inviteConfig.InviterCoins,
            invitedCoins = inviteConfig.InvitedCoins,
            coinType = inviteConfig.CoinType
        };

        // The reset instants are the clock's next game-day start and next Monday-week start. The
        // event key is omitted when boardEvent is null.
        var payload = new {
            v = 1,
            serverTimeMs = ToMs(nowUtc),
            dayKey = clock.DayKey(nowUtc),
            weekKey = clock.WeekKey(nowUtc),
            dailyResetMs = ToMs(clock.NextDayStart(nowUtc)),
            weeklyResetMs = ToMs(clock.NextWeekStart(nowUtc)),
            missions,
            streak = streakShape,
            calendar,
            earned,
            earnedToday,
            milestones,
            invite,
            @event = boardEvent
        };
        return JsonSerializer.Serialize(payload, Options);
    }

    /// <summary>
    /// The unauthenticated preview — the missions and their rewards, with no progress and no claim state.
    /// </summary>
    public static string WritePublic(
        MissionsConfiguration configuration,
        DateTime nowUtc,
        Func<short, short, string>? itemName = null)
    {
        // The public preview has no engine, so it builds a clock from the configured time zone and
        // reset hour.
        var clock = new MissionClock(configuration.TimeZone, configuration.ResetHour);
        var missions = configuration.Missions
            .Where(m => m.Enabled && !string.IsNullOrWhiteSpace(m.Id))
            .OrderBy(m => m.Period)
            .Select(m => new {
                id = m.Id,
                period = m.Period == MissionPeriod.Daily ? "daily" : "weekly",
                kind = m.Kind,
                title = m.TitleEn,
                titleVi = m.TitleVi,
                target = Math.Max(1, m.Target),
                reward = Reward(m.Reward, itemName)
            })
            .ToList();

        // Unlike WriteBoard, this payload has no v or serverTimeMs. resetHour and timeZone are
        // copied raw from configuration, while MissionClock clamps the hour and may fall back to
        // another zone, so the raw values can differ from those the keys were computed with.
        var payload = new {
            dayKey = clock.DayKey(nowUtc),
            weekKey = clock.WeekKey(nowUtc),
            dailyResetMs = ToMs(clock.NextDayStart(nowUtc)),
            weeklyResetMs = ToMs(clock.NextWeekStart(nowUtc)),
            resetHour = configuration.ResetHour,
            timeZone = configuration.TimeZone,
            missions,
            streak = new { required = Math.Max(2, configuration.StreakBonusDay), reward = Reward(configuration.StreakBonus, itemName) },
            earnedDailyCap = configuration.EarnedDailyCap
        };
        return JsonSerializer.Serialize(payload, Options);
    }

    /// <summary>
    /// Items with a Count of zero or less are dropped. name is filled only when a lookup is passed,
    /// which WriteBoard never does, so its items carry no name key.
    /// </summary>
    private static object Reward(MissionReward reward, Func<short, short, string>? itemName = null) => new {
        zen = reward.Zen,
        coins = reward.Coins,
        coinType = reward.CoinType,
        items = reward.Items.Where(i => i.Count > 0).Select(i => new {
            group = i.Group,
            number = i.Number,
            level = i.Level,
            count = i.Count,
            // Null when no item name lookup is given.
            name = itemName?.Invoke(i.Group, i.Number)
        }).ToList()
    };

    /// <summary>
    /// SpecifyKind relabels the value as UTC without shifting it, so a Local or Unspecified time is
    /// read as though it were already UTC. For example, one second after the Unix epoch gives 1000.
    /// </summary>
    private static long ToMs(DateTime utc) => new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();
}
