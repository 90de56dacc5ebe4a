/*
 * Holds the settings for a set of scheduled events as plain get/set properties with defaults, plus
 * two record types: an owed reward queued for a login and character, and an invasion schedule
 * entry. The main configuration type nests a list of invasion entries, filled by its static
 * factory, so each new instance starts with the same nine entries in a list of its own. No method
 * here validates, parses or schedules anything: times, day names and numbers are stored exactly as
 * given.
 */
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineEvents
{
    /// <summary>
    /// Describes one pending payout: who gets it, when it was queued, a reason in two languages,
    /// and the Zen and item amounts. Each new instance gets a fresh id and timestamp from its
    /// initializers, so two rewards built back to back still carry different ids.
    /// </summary>
    public sealed class S9EventOwedReward
    {
        /// <summary>
        /// Guid format "N" gives 32 hex digits with no hyphens, so the id is a compact text key
        /// made once at construction; the setter lets a stored value replace it.
        /// </summary>
        public string RewardId { get; set; } = System.Guid.NewGuid().ToString("N");
        public string LoginName { get; set; } = string.Empty;
        public string CharacterName { get; set; } = string.Empty;
        /// <summary>
        /// Taken from the clock, in UTC, when the object is constructed, not when it is later
        /// stored or paid.
        /// </summary>
        public System.DateTime QueuedAtUtc { get; set; } = System.DateTime.UtcNow;
        /// <summary>
        /// Each reward carries its reason twice, in English and Vietnamese, matching the paired
        /// NameEn and NameVi fields on invasion entries.
        /// </summary>
        public string ReasonEn { get; set; } = string.Empty;
        public string ReasonVi { get; set; } = string.Empty;
        
        /// <summary>
        /// Zen is unsigned, so it can't go negative and tops out at 4,294,967,295.
        /// </summary>
        public uint Zen { get; set; }
        public short ItemNumber { get; set; }
        public byte ItemLevel { get; set; }
        public int ItemCount { get; set; }
        /// <summary>
        /// Every item field defaults to 0 except the group, which starts at -1.
        /// </summary>
        public int ItemGroup { get; set; } = -1;
    }

    /// <summary>
    /// One invasion definition: which monster, how many, on which maps, at which daily times and
    /// for how long. An entry left at its defaults has no maps and no times, so each entry in the
    /// factory below fills both lists.
    /// </summary>
    public sealed class S9InvasionScheduleEntry
    {
        public string Id { get; set; } = string.Empty;
        public string NameEn { get; set; } = string.Empty;
        public string NameVi { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
        public short MonsterNumber { get; set; }
        /// <summary>
        /// A ushort caps the count at 65,535; the factory sets this on all nine of its entries, to
        /// values from 1 to 10.
        /// </summary>
        public ushort MobCount { get; set; } = 10;
        public List<short> MapNumbers { get; set; } = new List<short>();
        /// <summary>
        /// Times are text such as "13:00"; nothing in this file checks their format or sorts them.
        /// </summary>
        public List<string> DailyTimes { get; set; } = new List<string>();
        /// <summary>
        /// A plain int rather than System.DayOfWeek; the default -1 lies outside that enum's range
        /// of 0 (Sunday) to 6 (Saturday), and no default entry changes it.
        /// </summary>
        public int DayOfWeek { get; set; } = -1;
        public int DurationMinutes { get; set; } = 15;
        /// <summary>
        /// True by default; the last four entries in the factory turn it off, and the first five
        /// keep it.
        /// </summary>
        public bool AnnounceDeath { get; set; } = true;
    }

    /// <summary>
    /// Top-level settings, grouped by event. Day sets are comma-separated English day names in one
    /// string, while the final days are integers counted from 0 for Sunday, so the two formats need
    /// separate handling when edited.
    /// </summary>
    public sealed class SeasonNineEventsConfiguration
    {
        public bool Enabled { get; set; } = true;
        public bool SeasonNineOnly { get; set; } = true;
        public string TimeZone { get; set; } = "SE Asia Standard Time"; // UTC+7
        public string FileName { get; set; } = "SeasonNineEvents.xml";

        // --- Acheron Guardian ---
        public bool AcheronGuardianEnabled { get; set; } = true;
        public string AcheronGuardianActiveDays { get; set; } = "Monday,Wednesday,Friday";
        public List<string> AcheronGuardianDailyTimes { get; set; } = new List<string>
        {
            "07:00", "09:00", "11:00"
        };
        public int AcheronGuardianDurationMinutes { get; set; } = 50;
        public int AcheronGuardianCloseMinutes { get; set; } = 40;
        /// <summary>
        /// Coin type and coin amount form a pair; the same coin type, coins and Zen trio repeats
        /// for Arca Battle, Chaos Castle Survival, Tormented Square and Uruk Mountain.
        /// </summary>
        public RENVOLOR.DataModel.Configuration.CashShopCoinType AcheronGuardianRewardCoinType { get; set; } = RENVOLOR.DataModel.Configuration.CashShopCoinType.GoblinRubyPCBangPoint;
        public int AcheronGuardianRewardCoins { get; set; } = 600;
        /// <summary>
        /// 500,000,000 fits well inside the uint limit of 4,294,967,295.
        /// </summary>
        public uint AcheronGuardianRewardZen { get; set; } = 500_000_000;
        public int AcheronGuardianRewardItemGroup { get; set; } = -1;
        /// <summary>
        /// Both item fields default to -1 here, unlike the Chaos Castle final award, whose number
        /// defaults to 3140 while its group stays -1.
        /// </summary>
        public short AcheronGuardianRewardItemNumber { get; set; } = -1;

        // --- Arca Battle ---
        public bool ArcaBattleEnabled { get; set; } = true;
        public string ArcaBattleActiveDays { get; set; } = "Friday,Saturday,Sunday";
        public List<string> ArcaBattleDailyTimes { get; set; } = new List<string>
        {
            "09:00", "17:00", "21:00"
        };
        /// <summary>
        /// The window lengths are separate settings: 25 and 20 minutes for master and member
        /// registration, 25 for the battle and 5 to close. Nothing here ties them together, so
        /// changing one leaves the others as they are.
        /// </summary>
        public int ArcaBattleMinGuildMembers { get; set; } = 1;
        public int ArcaBattleMasterRegMinutes { get; set; } = 25;
        public int ArcaBattleMemberRegMinutes { get; set; } = 20;
        public int ArcaBattleDurationMinutes { get; set; } = 25;
        public int ArcaBattleCloseMinutes { get; set; } = 5;
        public int ArcaBattleObeliskHp { get; set; } = 100_000;
        public int ArcaBattleOccupyHp { get; set; } = 5_000_000;
        /// <summary>
        /// Three tiered base rates of 20, 15 and 10, plus a shared add rate of 1; they are plain
        /// integers with no range check here.
        /// </summary>
        public int ArcaBattleTrophyMixBaseRateLow { get; set; } = 20;
        public int ArcaBattleTrophyMixBaseRateMid { get; set; } = 15;
        public int ArcaBattleTrophyMixBaseRateHigh { get; set; } = 10;
        public int ArcaBattleTrophyMixAddRate { get; set; } = 1;
        public RENVOLOR.DataModel.Configuration.CashShopCoinType ArcaBattleWinnerCoinType { get; set; } = RENVOLOR.DataModel.Configuration.CashShopCoinType.GoblinRubyPCBangPoint;
        public int ArcaBattleWinnerCoins { get; set; } = 10;
        public uint ArcaBattleWinnerZen { get; set; } = 10_000_000;

        // --- Chaos Castle Survival ---
        public bool ChaosCastleSurvivalEnabled { get; set; } = true;
        public int ChaosCastleSurvivalMinPlayers { get; set; } = 2;
        public int ChaosCastleSurvivalMinLevel { get; set; } = 15;
        /// <summary>
        /// A double, so fractional multipliers such as 1.5 are allowed; the default is 500.0.
        /// </summary>
        public double ChaosCastleSurvivalExpMultiplier { get; set; } = 500.0;
        public int ChaosCastleSurvivalStartInMinutes { get; set; } = 10;
        public int ChaosCastleSurvivalDurationMinutes { get; set; } = 60;
        /// <summary>
        /// The default lists all seven days, while the semi-final list below covers only Monday to
        /// Thursday.
        /// </summary>
        public string ChaosCastleSurvivalEliminationDays { get; set; } = "Monday,Tuesday,Wednesday,Thursday,Friday,Saturday,Sunday";
        public string ChaosCastleSurvivalSemiFinalDays { get; set; } = "Monday,Tuesday,Wednesday,Thursday";
        /// <summary>
        /// With 0 as Sunday, 4 is Thursday, which is the last day in the default semi-final list.
        /// </summary>
        public int ChaosCastleSurvivalFinalDay { get; set; } = 4; // 0=Sun
        public List<string> ChaosCastleSurvivalDailyTimes { get; set; } = new List<string>
        {
            "15:00", "20:00"
        };
        public RENVOLOR.DataModel.Configuration.CashShopCoinType ChaosCastleSurvivalWinnerCoinType { get; set; } = RENVOLOR.DataModel.Configuration.CashShopCoinType.GoblinRubyPCBangPoint;
        public int ChaosCastleSurvivalWinnerCoins { get; set; } = 10;
        public uint ChaosCastleSurvivalWinnerZen { get; set; } = 30_000_000;
        public int ChaosCastleSurvivalFinalAwardItemGroup { get; set; } = -1;
        public short ChaosCastleSurvivalFinalAwardItemNumber { get; set; } = 3140;

        // --- Tormented Square ---
        public bool TormentedSquareEnabled { get; set; } = true;
        public int TormentedSquareMinPlayers { get; set; } = 2;
        public int TormentedSquareMinPartyUsers { get; set; } = 2;
        public int TormentedSquareMinTeams { get; set; } = 2;
        public int TormentedSquareMinLevel { get; set; } = 400;
        public int TormentedSquareRoundMinutes { get; set; } = 5;
        /// <summary>
        /// At the defaults, 10 rounds of 5 minutes add up to 50 minutes of rounds.
        /// </summary>
        public int TormentedSquareRoundsCount { get; set; } = 10;
        public string TormentedSquareEliminationDays { get; set; } = "Wednesday,Thursday,Friday,Saturday,Sunday";
        /// <summary>
        /// Semi-finals default to Wednesday and Thursday, the two days before the Friday final set
        /// below.
        /// </summary>
        public string TormentedSquareSemiFinalDays { get; set; } = "Wednesday,Thursday";
        public int TormentedSquareFinalDay { get; set; } = 5; // Friday (0=Sun)
        /// <summary>
        /// The default range is 1 to 7, held as two independent ints, so nothing here keeps From at
        /// or below To.
        /// </summary>
        public int TormentedSquareRewardDayFrom { get; set; } = 1;
        public int TormentedSquareRewardDayTo { get; set; } = 7;
        public List<string> TormentedSquareDailyTimes { get; set; } = new List<string>
        {
            "15:00", "22:00"
        };
        public RENVOLOR.DataModel.Configuration.CashShopCoinType TormentedSquareWinnerCoinType { get; set; } = RENVOLOR.DataModel.Configuration.CashShopCoinType.GoblinRubyPCBangPoint;
        public int TormentedSquareWinnerCoins { get; set; } = 200;
        public uint TormentedSquareWinnerZen { get; set; } = 20_000_000;

        // --- Invasion Manager ---
        public bool InvasionManagerEnabled { get; set; } = true;
        /// <summary>
        /// Set by calling the factory, so each configuration instance owns a separate list, and
        /// editing one instance's invasions leaves every other instance unchanged.
        /// </summary>
        public List<S9InvasionScheduleEntry> Invasions { get; set; } = CreateDefaultInvasions();

        // --- Uruk Mountain Boss Guards & Evomon ---
        public bool UrukMountainBossGuardsEnabled { get; set; } = true;
        /// <summary>
        /// At the defaults, 3 guards with a cooldown of 120 seconds, which is two minutes.
        /// </summary>
        public int UrukMountainGuardSpawnCount { get; set; } = 3;
        public int UrukMountainGuardCooldownSeconds { get; set; } = 120;
        public RENVOLOR.DataModel.Configuration.CashShopCoinType UrukMountainBossRewardCoinType { get; set; } = RENVOLOR.DataModel.Configuration.CashShopCoinType.GoblinRubyPCBangPoint;
        public int UrukMountainBossRewardCoins { get; set; } = 10;
        public uint UrukMountainBossRewardZen { get; set; } = 10_000_000;
        public bool UrukMountainEvomonEnabled { get; set; } = true;

        /// <summary>
        /// Builds a new list on every call, so callers can change the result freely. Each of the
        /// nine entries sets Id, both names, monster number, count, maps, times and duration, and
        /// keeps Enabled true and DayOfWeek -1 from the entry type's own defaults.
        /// </summary>
        public static List<S9InvasionScheduleEntry> CreateDefaultInvasions()
        {
            return new List<S9InvasionScheduleEntry>
            {
                new S9InvasionScheduleEntry
                {
                    // The nine Ids are distinct, though nothing here enforces that; map numbers
                    // such as 0 and 3 appear in more than one entry.
                    Id = "red-dragon",
                    NameEn = "Red Dragon Invasion",
                    NameVi = "Xâm Lăng Rồng Đỏ",
                    MonsterNumber = 44,
                    MobCount = 3,
                    MapNumbers = new() { 0, 2, 3 },
                    DailyTimes = new() { "01:00", "03:00", "13:00", "15:00", "23:00" },
                    DurationMinutes = 15
                },
                new S9InvasionScheduleEntry
                {
                    Id = "skeleton-king",
                    NameEn = "Skeleton King Invasion",
                    NameVi = "Vua Xương Xâm Lăng",
                    MonsterNumber = 55,
                    MobCount = 1,
                    MapNumbers = new() { 0, 3 },
                    DailyTimes = new() { "08:00", "12:00", "20:00" },
                    DurationMinutes = 15
                },
                new S9InvasionScheduleEntry
                {
                    Id = "golden-goblin",
                    NameEn = "Golden Goblin Invasion",
                    NameVi = "Goblin Hoàng Kim Xâm Lăng",
                    MonsterNumber = 652,
                    MobCount = 5,
                    MapNumbers = new() { 8, 33, 37, 91 },
                    DailyTimes = new() { "09:30", "16:30", "18:08" },
                    DurationMinutes = 20
                },
                new S9InvasionScheduleEntry
                {
                    Id = "white-wizard",
                    NameEn = "White Wizard Invasion",
                    NameVi = "Phù Thủy Trắng Xâm Lăng",
                    MonsterNumber = 135,
                    MobCount = 1,
                    MapNumbers = new() { 0, 2, 3 },
                    DailyTimes = new() { "03:30", "05:30", "07:30", "11:30", "15:30", "19:30", "23:30" },
                    DurationMinutes = 15
                },
                new S9InvasionScheduleEntry
                {
                    Id = "santa-village",
                    NameEn = "Santa Village Attack",
                    NameVi = "Sự Kiện Ông Già Noel",
                    MonsterNumber = 476,
                    MobCount = 2,
                    MapNumbers = new() { 0, 2, 3, 51 },
                    DailyTimes = new() { "21:56" },
                    DurationMinutes = 15
                },
                new S9InvasionScheduleEntry
                {
                    Id = "s9-moon-rabbit",
                    NameEn = "Moon Rabbit Invasion",
                    NameVi = "Thỏ Ngọc Xâm Lăng",
                    MonsterNumber = 674,
                    MobCount = 10,
                    MapNumbers = new() { 0, 2, 3, 51 },
                    DailyTimes = new() { "10:30", "20:30" },
                    DurationMinutes = 15,
                    AnnounceDeath = false
                },
                new S9InvasionScheduleEntry
                {
                    Id = "s9-pouch-blessing",
                    NameEn = "Pouch of Blessing Invasion",
                    NameVi = "Túi Phúc Lộc Xâm Lăng",
                    MonsterNumber = 675,
                    MobCount = 10,
                    MapNumbers = new() { 4, 10, 28, 33 },
                    DailyTimes = new() { "12:30", "22:30" },
                    DurationMinutes = 15,
                    AnnounceDeath = false
                },
                new S9InvasionScheduleEntry
                {
                    Id = "s9-fire-flame",
                    NameEn = "Fire Flame Ghost Invasion",
                    NameVi = "Ma Lửa Xâm Lăng",
                    MonsterNumber = 676,
                    MobCount = 10,
                    MapNumbers = new() { 36, 37, 56, 57 },
                    DailyTimes = new() { "14:30", "21:30" },
                    DurationMinutes = 15,
                    AnnounceDeath = false
                },
                new S9InvasionScheduleEntry
                {
                    Id = "s9-horses-goats",
                    NameEn = "New Year Horse & Goat Event",
                    NameVi = "Sự Kiện Ngựa & Dê Năm Mới",
                    MonsterNumber = 691,
                    MobCount = 4,
                    MapNumbers = new() { 0, 3, 51, 79 },
                    DailyTimes = new() { "19:30" },
                    DurationMinutes = 15,
                    AnnounceDeath = false
                }
            };
        }
    }
}
