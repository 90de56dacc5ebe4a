/*
 * Holds the settings for the top races: the time zone periods are measured in, the race
 * definitions, the announcement switches and their English and Vietnamese text templates, how much
 * history is kept, and the save file path. Each new instance gets its own default race list from
 * CreateDefaultRaces, which builds every prize range through the Prize helper. The data
 * annotations bound the string lengths and numeric ranges an editor may set.
 */
namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Configuration of the races.
/// </summary>
public class TopRacesConfiguration
{
    /// <summary>IANA time zone the periods and end announcements are measured in. "Australia/Sydney".</summary>
    [StringLength(64)]
    public string TimeZone { get; set; } = "Australia/Sydney";

    /// <summary>
    /// The initializer calls CreateDefaultRaces for each new instance, so two configurations never
    /// share one race list.
    /// </summary>
    public ICollection<TopRaceDefinition> Races { get; set; } = CreateDefaultRaces();

    // ---- announcements

    public bool AnnounceInGame { get; set; } = true;
    public bool AnnounceOnCommunity { get; set; } = true;

    /// <summary>
    /// The start templates carry the {race} and {end} placeholders, and the end templates carry
    /// {winner} and {value}. The words "Sydney time" are literal text, so changing TimeZone leaves
    /// them unchanged.
    /// </summary>
    [StringLength(300)]
    public string StartTextEn { get; set; } = "The top race \"{race}\" has started! It ends {end} (Sydney time).";
    [StringLength(300)]
    public string StartTextVi { get; set; } = "Đua top \"{race}\" đã bắt đầu! Kết thúc lúc {end} (giờ Sydney).";
    [StringLength(300)]
    public string EndTextEn { get; set; } = "The top race \"{race}\" has ended. Winner: {winner} ({value})!";
    [StringLength(300)]
    public string EndTextVi { get; set; } = "Đua top \"{race}\" đã kết thúc. Người thắng: {winner} ({value})!";

    /// <summary>How many finished races are kept for the ranking history.</summary>
    [Range(1, 500)]
    public int HistoryKept { get; set; } = 40;

    /// <summary>
    /// A relative path, limited to 260 characters.
    /// </summary>
    [StringLength(260)]
    public string FileName { get; set; } = "../save/top-races.json";

    /// <summary>A starter collection of races (resets of the week, levels of the month,
    /// bosses of the week, …). Prizes are generic starting points.</summary>
    public static List<TopRaceDefinition> CreateDefaultRaces()
    {
        // The same reward object goes into more than one prize: golden Kundun appears in both
        // place 1 and place 2 of the monthly level race. Changing its fields here changes both
        // prizes.
        var goldenKundun = new MissionItemReward { Group = 14, Number = 13, Count = 1 };
        var stone = new MissionItemReward { Group = 14, Number = 14, Count = 1 };

        // Every call builds new definitions, so callers may edit the returned list freely. The
        // weekly PK race is the only one that sets Enabled to false.
        return new List<TopRaceDefinition>
        {
            new()
            {
                // A range such as Prize(4, 10, coins: 30) gives 30 coins to each of places 4
                // through 10. Minimum is set for every race. Scope is set only on the monthly
                // level race, which uses PerClass.
                Id = "weekly-resets", TitleEn = "Weekly reset race", TitleVi = "Đua top reset tuần",
                Kind = TopRaceKind.ResetsGained, Period = TopRacePeriod.Weekly, Minimum = 1,
                Prizes =
                [
                    Prize(1, 1, coins: 300),
                    Prize(2, 2, coins: 200),
                    Prize(3, 3, coins: 120),
                    Prize(4, 10, coins: 30)
                ]
            },
            new()
            {
                Id = "weekly-boss-hunt", TitleEn = "Weekly boss hunt", TitleVi = "Đua top săn boss tuần",
                Kind = TopRaceKind.BossHuntPoints, Period = TopRacePeriod.Weekly, Minimum = 10,
                Prizes =
                [
                    Prize(1, 1, coins: 200),
                    Prize(2, 2, coins: 120),
                    Prize(3, 3, coins: 80),
                    Prize(4, 10, coins: 20)
                ]
            },
            new()
            {
                Id = "monthly-levels", TitleEn = "Monthly level race (per class)",
                TitleVi = "Đua top cấp tháng (theo lớp nhân vật)",
                Kind = TopRaceKind.LevelsGained, Scope = TopRaceScope.PerClass,
                Period = TopRacePeriod.Monthly, Minimum = 50,
                Prizes =
                [
                    Prize(1, 1, coins: 250, items: [goldenKundun, stone]),
                    Prize(2, 2, coins: 150, items: [goldenKundun]),
                    Prize(3, 3, coins: 100)
                ]
            },
            new()
            {
                Id = "daily-monsters", TitleEn = "Daily monster hunt", TitleVi = "Đua top săn quái ngày",
                Kind = TopRaceKind.MonsterKills, Period = TopRacePeriod.Daily, Minimum = 200,
                Prizes =
                [
                    Prize(1, 1, coins: 50),
                    Prize(2, 2, coins: 30),
                    Prize(3, 3, coins: 20)
                ]
            },
            new()
            {
                Id = "weekly-events", TitleEn = "Weekly event champions",
                TitleVi = "Đua top sự kiện tuần",
                Kind = TopRaceKind.EventWins, Event = TopRaceEvent.Any,
                Period = TopRacePeriod.Weekly, Minimum = 1,
                Prizes =
                [
                    Prize(1, 1, coins: 120),
                    Prize(2, 2, coins: 80),
                    Prize(3, 3, coins: 50)
                ]
            },
            new()
            {
                Id = "weekly-pk", Enabled = false, TitleEn = "Weekly PK race", TitleVi = "Đua top PK tuần",
                Kind = TopRaceKind.PkKills, Period = TopRacePeriod.Weekly, Minimum = 5,
                Prizes =
                [
                    Prize(1, 1, coins: 100),
                    Prize(2, 2, coins: 60),
                    Prize(3, 3, coins: 30)
                ]
            }
        };
    }

    /// <summary>
    /// Zen defaults to 0 and items to an empty params array, which ToList copies into a new list.
    /// For example, Prize(4, 10, coins: 30) yields RankFrom 4, RankTo 10, Coins 30, Zen 0 and no
    /// items. CoinType keeps its default of GoldCoins.
    /// </summary>
    internal static TopRacePrize Prize(int from, int to, int coins, int zen = 0, params MissionItemReward[] items)
        => new()
        {
            RankFrom = from, RankTo = to, Coins = coins, Zen = zen,
            Items = items.ToList()
        };
}
