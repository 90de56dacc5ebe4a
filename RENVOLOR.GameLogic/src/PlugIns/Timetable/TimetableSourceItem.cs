/*
 * A mutable description of one scheduled event or boss. It holds names, maps and drops in English
 * and Vietnamese, daily start times with an optional weekday list, and a duration that defaults to
 * 20 minutes. It also has optional explicit start and end instants and a live flag. The four
 * JsonIgnore properties are left out when the item is serialized, so the invasion, spawn, boss and
 * reward objects never reach the JSON.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.InvasionEvents;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;

namespace RENVOLOR.GameLogic.PlugIns.Timetable;

public sealed class TimetableSourceItem
{
    public string Id { get; set; } = string.Empty;
    public string Category { get; set; } = "event";
    public string NameEn { get; set; } = string.Empty;
    public string NameVi { get; set; } = string.Empty;
    public string MapsEn { get; set; } = string.Empty;
    public string MapsVi { get; set; } = string.Empty;
    public string DropsEn { get; set; } = string.Empty;
    public string DropsVi { get; set; } = string.Empty;
    public IReadOnlyList<TimeOnly> DailyTimes { get; set; } = Array.Empty<TimeOnly>();
    public IReadOnlyList<DayOfWeek> AllowedDays { get; set; } = Array.Empty<DayOfWeek>();
    public TimeSpan Duration { get; set; } = TimeSpan.FromMinutes(20);
    public DateTime? ExplicitNextStartUtc { get; set; }
    public DateTime? ExplicitEndsAtUtc { get; set; }
    public bool IsLiveNow { get; set; }

    [JsonIgnore]
    public PeriodicInvasionConfiguration? InvasionConfiguration { get; set; }
    [JsonIgnore]
    public IReadOnlyList<InvasionSpawnConfiguration>? ActiveInvasionSpawns { get; set; }
    [JsonIgnore]
    public WorldBossDefinition? BossConfiguration { get; set; }
    [JsonIgnore]
    public (int Coins, CashShopCoinType CoinType, long Zen)? WinnerReward { get; set; }
}
