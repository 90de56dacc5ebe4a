/*
 * Schedules timed bonus windows from configured entries and turns them into EXP, item-drop and zen
 * multipliers for a map. IsWindowActive and NextStartUtc both parse an entry's HH:mm start in the
 * configured time zone. GetCombinedModifiers sums the percents of the entries active on a map, and
 * GetDropModifiers and CalculateExperienceAsync read that sum. On each periodic tick,
 * ExecuteTaskAsync compares the active entry Ids with a set kept per game context and announces
 * starts and ends to every player in English or Vietnamese. Event EXP is applied only for the part
 * above the happy-hour plug-in's multiplier.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;
namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

/// <summary>
/// One scheduled bonus window. Id is the key that announcement tracking compares, and it defaults
/// to the first eight hex digits of a new GUID.
/// </summary>
public sealed class BonusEventEntry
{
    [StringLength(64)]
    public string Id { get; set; } = Guid.NewGuid().ToString("N")[..8];

    [StringLength(80)]
    public string NameEn { get; set; } = "Happy Hour";

    [StringLength(80)]
    public string NameVi { get; set; } = "Giờ Vàng";

    /// <summary>
    /// A 24-hour HH:mm start, read in the configuration's TimeZone rather than a fixed zone. Any
    /// other format makes the entry never active and never scheduled.
    /// </summary>
    [StringLength(10)]
    public string StartTimeSydney { get; set; } = "20:00";

    [Range(1, 1440)]
    public int DurationMinutes { get; set; } = 60;

    /// <summary>
    /// Percents of overlapping active entries are added together before they become a multiplier,
    /// so negative values lower the total.
    /// </summary>
    [Range(-90, 2000)]
    public int ExpBonusPercent { get; set; } = 50;

    [Range(-90, 2000)]
    public int ItemDropBonusPercent { get; set; } = 25;

    [Range(-90, 2000)]
    public int ZenDropBonusPercent { get; set; } = 25;

    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Empty or null means every day. Otherwise the list is checked against the weekday on which a
    /// window starts, so an overnight window keeps running past midnight into an unlisted day.
    /// </summary>
    public List<DayOfWeek> DaysOfWeek { get; set; } = [];

    /// <summary>
    /// Null applies on all maps. Otherwise the entry counts only when the queried map number equals
    /// it.
    /// </summary>
    public short? MapNumber { get; set; }
}

public sealed class BonusEventsConfiguration
{
    public bool Enabled { get; set; }
    public bool AnnounceInChat { get; set; } = true;
    public string TimeZone { get; set; } = "Australia/Sydney";
    public List<BonusEventEntry> Events { get; set; } = [];
}

[PlugIn]
[Display(
    Name = "Bonus events (happy hours)",
    Description = "Scheduled Sydney-time EXP, item drop, and zen bonuses per map or server-wide with chat announcements.")]
[Guid("7F3B4D92-1E5C-4B8A-9C64-4E2A9D1F7B50")]
public sealed class BonusEventsPlugIn : IFeaturePlugIn, IPeriodicTaskPlugIn, IExperienceCalculationPlugIn, ISupportCustomConfiguration<BonusEventsConfiguration>, ISupportDefaultCustomConfiguration
{
    private static readonly TimeZoneInfo SydneyZone = ResolveSydneyZone();
    /// <summary>
    /// Maps each game context to the Ids that were active on the previous tick. Each set is locked
    /// while it is compared and replaced.
    /// </summary>
    private readonly ConcurrentDictionary<IGameContext, HashSet<string>> _activeAnnouncements = new();

    /// <summary>
    /// When set, this replaces the system clock in ExecuteTaskAsync and CalculateExperienceAsync,
    /// so ticks can be driven with chosen times.
    /// </summary>
    public TimeProvider? TimeProviderOverride { get; set; }
    public BonusEventsConfiguration? Configuration { get; set; }

    /// <summary>
    /// Looks among feature plug-ins first, then among active periodic-task plug-ins. Returns null
    /// when the context is null or neither source has the plug-in.
    /// </summary>
    public static BonusEventsPlugIn? Get(IGameContext gameContext) => gameContext?.FeaturePlugIns.GetPlugIn<BonusEventsPlugIn>() ?? gameContext?.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>().OfType<BonusEventsPlugIn>().FirstOrDefault();

    /// <summary>
    /// Resolved again on every read from the configured zone name, so a changed TimeZone takes
    /// effect on the next call.
    /// </summary>
    public TimeZoneInfo Zone => RenvolorStateStore.ResolveTimeZone(Configuration?.TimeZone);

    /// <summary>
    /// A null mapNumber skips the map filter, which is how the timetable calls it. A null zone
    /// falls back to Sydney.
    /// </summary>
    public static bool IsWindowActive(BonusEventEntry ev, DateTime utcNow, short? mapNumber = null, TimeZoneInfo? zone = null)
    {
        ArgumentNullException.ThrowIfNull(ev);
        if (!ev.Enabled)
            return false;

        if (mapNumber.HasValue && ev.MapNumber is { } mapScope && mapScope != mapNumber.Value)
            return false;

        if (!TimeOnly.TryParseExact(ev.StartTimeSydney?.Trim(), "HH:mm", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out var start))
            return false;

        // The duration is clamped to one day, which is why only today's and yesterday's starts
        // need checking.
        var duration = TimeSpan.FromMinutes(Math.Clamp(ev.DurationMinutes, 1, 1440));
        var zoned = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcNow, DateTimeKind.Utc), zone ?? SydneyZone);
        var todayStart = zoned.Date + start.ToTimeSpan();
        var yesterdayStart = todayStart.AddDays(-1);

        // Example: a 23:30 start lasting 60 minutes, with local time 00:15, misses today's window
        // but falls in yesterday's 23:30–00:30, and the weekday check then uses yesterday's day.
        // Ends are exclusive, so a 1440-minute window that ends at today's start never counts
        // twice.
        return zoned >= todayStart && zoned < todayStart + duration && RunsOn(ev, todayStart.DayOfWeek)
            || zoned >= yesterdayStart && zoned < yesterdayStart + duration && RunsOn(ev, yesterdayStart.DayOfWeek);
    }

    private static bool RunsOn(BonusEventEntry ev, DayOfWeek day)
    {
        var days = ev.DaysOfWeek;
        return days is null || days.Count <= 0 || days.Contains(day);
    }

    public static (double Exp, double Item, double Zen) GetDropModifiers(Player? player, DateTime utcNow)
    {
        // Without a map definition this returns the neutral (1, 1, 1), the same result as when the
        // plug-in is absent.
        var map = player?.CurrentMap?.Definition;
        if (map is null)
            return (1, 1, 1);

        var plugIn = Get(player!.GameContext);
        return plugIn?.GetCombinedModifiers(map.Number, utcNow) ?? (1, 1, 1);
    }

    public (double Exp, double Item, double Zen) GetCombinedModifiers(short mapNumber, DateTime utcNow)
    {
        var config = Configuration;
        if (config is null || !config.Enabled || config.Events is not { Count: > 0 } events)
            return (1, 1, 1);

        // Percents of all matching active entries are summed before conversion. For example,
        // overlapping entries of 50 and 25 yield one multiplier for 75.
        var expPct = 0;
        var itemPct = 0;
        var zenPct = 0;
        var zone = Zone;

        foreach (var ev in config.Events)
        {
            if (!IsWindowActive(ev, utcNow, mapNumber, zone))
                continue;

            expPct += ev.ExpBonusPercent;
            itemPct += ev.ItemDropBonusPercent;
            zenPct += ev.ZenDropBonusPercent;
        }

        return (
            MapRulesPlugIn.PercentToMultiplier(expPct),
            MapRulesPlugIn.PercentToMultiplier(itemPct),
            MapRulesPlugIn.PercentToMultiplier(zenPct));
    }

    /// <summary>
    /// Lists only enabled entries and applies no map filter, so Active means active on some map.
    /// NextStartUtc is null when no future start is found.
    /// </summary>
    public IReadOnlyList<(string Id, string NameEn, string NameVi, short? MapNumber, bool Active, DateTime? NextStartUtc, int ExpPercent, (int ItemPercent, int ZenPercent) Drops)> GetTimetableEntries(DateTime utcNow)
    {
        var config = Configuration;
        if (config is null || !config.Enabled || config.Events is not { Count: > 0 } events)
            return [];

        return events
            .Where(e => e.Enabled)
            .Select(e => (
                e.Id,
                e.NameEn,
                e.NameVi,
                e.MapNumber,
                Active: IsWindowActive(e, utcNow, zone: Zone),
                NextStartUtc: NextStartUtc(e, utcNow, Zone),
                e.ExpBonusPercent,
                Drops: (e.ItemDropBonusPercent, e.ZenDropBonusPercent)))
            .ToList();
    }

    public object CreateDefaultConfig() => new BonusEventsConfiguration();

    /// <summary>
    /// Clearing the tracked Ids makes the next tick announce every currently active entry as
    /// started again.
    /// </summary>
    public void ForceStart() => _activeAnnouncements.Clear();

    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        var config = Configuration;
        if (config is null || !config.Enabled || config.Events is not { Count: > 0 })
            return;

        var now = (TimeProviderOverride ?? TimeProvider.System).GetUtcNow().UtcDateTime;
        var zone = Zone;
        var active = config.Events.Where(e => IsWindowActive(e, now, zone: zone)).ToList();
        // A new context gets an empty set, so on its first tick every active entry counts as
        // started.
        var prevSet = _activeAnnouncements.GetOrAdd(gameContext, _ => []);

        List<BonusEventEntry> started;
        List<BonusEventEntry> ended;

        lock (prevSet)
        {
            var nextIds = active.Select(e => e.Id).ToHashSet(StringComparer.Ordinal);
            started = active.Where(e => !prevSet.Contains(e.Id)).ToList();
            // Ended entries come from the current configuration, so an entry removed from it while
            // active ends without an announcement.
            ended = config.Events.Where(e => prevSet.Contains(e.Id) && !nextIds.Contains(e.Id)).ToList();

            // The tracked set is replaced even when chat announcements are off, so turning them on
            // later does not replay earlier starts.
            prevSet.Clear();
            foreach (var id in nextIds)
                prevSet.Add(id);
        }

        if (!config.AnnounceInChat || (started.Count == 0 && ended.Count == 0))
            return;

        await gameContext.ForEachPlayerAsync(async player =>
        {
            // Vietnamese text is chosen when the player's culture is Vietnamese or the account
            // language code starts with vi. Otherwise the message is in English.
            var isVi = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
                || player.Account?.LanguageIsoCode?.StartsWith("vi", StringComparison.OrdinalIgnoreCase) == true;

            foreach (var ev in started)
            {
                var mapLabel = ev.MapNumber is { } m ? $"Map {m}" : "All maps";
                var mapLabelVi = ev.MapNumber is { } m2 ? $"Bản đồ {m2}" : "Toàn máy chủ";
                var msg = isVi
                    ? $"[Sự kiện] {ev.NameVi} ({mapLabelVi}) đã bắt đầu: +{ev.ExpBonusPercent}% EXP, +{ev.ItemDropBonusPercent}% Rớt đồ, +{ev.ZenDropBonusPercent}% Zen!"
                    : $"[Bonus Event] {ev.NameEn} ({mapLabel}) has started: +{ev.ExpBonusPercent}% EXP, +{ev.ItemDropBonusPercent}% Item Drop, +{ev.ZenDropBonusPercent}% Zen!";
                await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(msg, MessageType.Information)).ConfigureAwait(false);
            }

            foreach (var ev in ended)
            {
                var msg = isVi ? "[Sự kiện] " + ev.NameVi + " đã kết thúc." : "[Bonus Event] " + ev.NameEn + " has ended.";
                await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(msg, MessageType.Information)).ConfigureAwait(false);
            }
        }).ConfigureAwait(false);
    }

    /// <summary>Phần thưởng EXP bổ sung từ sự kiện (phần trên múi happy hour đã nhân sẵn).</summary>
    public ValueTask CalculateExperienceAsync(Player player, ExperienceCalculationArgs args)
    {
        ArgumentNullException.ThrowIfNull(args);
        var map = player.CurrentMap?.Definition;
        if (map is null)
            return ValueTask.CompletedTask;

        var now = (TimeProviderOverride ?? TimeProvider.System).GetUtcNow().UtcDateTime;
        // Only the EXP element is used here. Item and zen multipliers are read through
        // GetDropModifiers.
        var (expEventMultiplier, _, _) = GetCombinedModifiers(map.Number, now);
        var happyHourMultiplier = GetHappyHourMultiplier(player.GameContext);
        var mult = GetFactorBesideHappyHour(expEventMultiplier, happyHourMultiplier);
        // A factor within 0.0001 of 1 leaves the experience untouched.
        if (Math.Abs(mult - 1d) > 0.0001)
            args.Experience *= mult;
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Returns the factor still needed on top of the happy-hour multiplier, so that the total
    /// equals the larger of the two. Example: event 2.0 with happy hour 1.5 gives 1.333, and 1.5 ×
    /// 1.333 = 2.0. Event 1.2 with happy hour 1.5 gives 1. With happy hour at or below 1, the event
    /// multiplier is used in full.
    /// </summary>
    internal static double GetFactorBesideHappyHour(double bonusEventMultiplier, double happyHourMultiplier)
    {
        if (happyHourMultiplier <= 1d)
            return bonusEventMultiplier;
        return bonusEventMultiplier > happyHourMultiplier
            ? bonusEventMultiplier / happyHourMultiplier
            : 1d;
    }

    /// <summary>
    /// Uses the first active happy-hour plug-in. Without one, or without a value, it returns the
    /// neutral 1.
    /// </summary>
    private static double GetHappyHourMultiplier(IGameContext gameContext)
    {
        var happyHour = gameContext.PlugInManager.GetActivePlugInsOf<IPeriodicTaskPlugIn>()
            .OfType<HappyHourPlugIn>()
            .FirstOrDefault();
        var mult = happyHour?.GetMultiplierElement(gameContext).Value;
        return mult.HasValue ? mult.Value : 1d;
    }

    /// <summary>
    /// Returns the first start strictly after now on an allowed weekday, converted back to UTC. At
    /// exactly the start time, the result is the next allowed day.
    /// </summary>
    public static DateTime? NextStartUtc(BonusEventEntry ev, DateTime utcNow, TimeZoneInfo? zone = null)
    {
        ArgumentNullException.ThrowIfNull(ev);
        if (!ev.Enabled || !TimeOnly.TryParseExact(ev.StartTimeSydney?.Trim(), "HH:mm", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out var start))
            return null;

        zone ??= SydneyZone;
        var zoned = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcNow, DateTimeKind.Utc), zone);
        var candidate = zoned.Date + start.ToTimeSpan();
        // Eight candidates cover today plus the next seven days, which reaches any valid weekday
        // in the list.
        for (var i = 0; i < 8; i++)
        {
            if (candidate > zoned && RunsOn(ev, candidate.DayOfWeek))
                return RENVOLOR.Interfaces.HostSettings.ConvertToUtc(candidate, zone);
            candidate = candidate.AddDays(1);
        }

        return null;
    }

    /// <summary>
    /// Tries the IANA id first, then the Windows id. If neither exists, the exception escapes the
    /// static initializer and the type cannot be used.
    /// </summary>
    private static TimeZoneInfo ResolveSydneyZone()
    {
        try
        {
            return TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");
        }
        catch (TimeZoneNotFoundException)
        {
            return TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
        }
    }
}
