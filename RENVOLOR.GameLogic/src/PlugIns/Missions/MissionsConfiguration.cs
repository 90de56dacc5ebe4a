/*
 * Holds the settings MissionEngine reads: the clock's time zone and reset hour, the mission list,
 * the streak rules, the online-time, milestone, invite and login-calendar sections, a shared daily
 * coin cap and a save file name. The Range and StringLength attributes declare the accepted values
 * for each setting. Enabled gives the active missions of one period, and CreateDefaultMissions
 * supplies five daily and four weekly missions for a new configuration.
 */
using RENVOLOR.DataModel.Configuration;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Settings of the mission board, its coin rewards and the daily reset.
/// </summary>
public class MissionsConfiguration
{
    /// <summary>
    /// Passed to MissionClock with ResetHour to decide where days, weeks and months begin.
    /// </summary>
    [StringLength(64)]
    public string TimeZone { get; set; } = "Australia/Sydney";

    /// <summary>
    /// Hour of local day at which the daily period rolls over.
    /// </summary>
    [Range(0, 23)]
    public int ResetHour { get; set; } = 0;

    /// <summary>
    /// Each instance gets its own new list, so two configurations never share missions.
    /// </summary>
    public ICollection<MissionDefinition> Missions { get; set; } = CreateDefaultMissions();

    /// <summary>
    /// A value of 0 requires every enabled daily mission. Larger values are capped at the daily
    /// mission count by MissionEngine.StreakRequired.
    /// </summary>
    [Range(0, 100)]
    public int StreakMissionsRequired { get; set; }

    /// <summary>
    /// MissionEngine also treats any value below 2 as 2.
    /// </summary>
    [Range(2, 60)]
    public int StreakBonusDay { get; set; } = 7;

    /// <summary>
    /// When this reward IsEmpty, streaks still count but no bonus day is ever recorded.
    /// </summary>
    public MissionReward StreakBonus { get; set; } = new MissionReward
    {
        Coins = 50,
        Items = [new MissionItemReward { Group = 14, Number = 13, Count = 1 }],
    };

    public OnlineTimeCoinsConfiguration OnlineTime { get; set; } = new OnlineTimeCoinsConfiguration();

    public MilestoneCoinsConfiguration Milestones { get; set; } = new MilestoneCoinsConfiguration();

    public InviteCoinsConfiguration Invite { get; set; } = new InviteCoinsConfiguration();

    public LoginCalendarConfiguration LoginCalendar { get; set; } = new LoginCalendarConfiguration();

    /// <summary>
    /// Shared cap on coins counted per account per day, applied through MissionEngine's Fits and
    /// RoomToday.
    /// </summary>
    [Range(0, 10000000)]
    public int EarnedDailyCap { get; set; } = 300;

    /// <summary>
    /// A relative path, resolved against the process's working directory.
    /// </summary>
    [StringLength(260)]
    public string FileName { get; set; } = "../save/missions.json";

    /// <summary>
    /// Missions with a blank id are left out here, as they are in AddProgress.
    /// </summary>
    public IEnumerable<MissionDefinition> Enabled(MissionPeriod period)
    {
        return Missions.Where(m => m.Enabled && m.Period == period && !string.IsNullOrWhiteSpace(m.Id));
    }

    /// <summary>
    /// Ids key the stored progress, and claim references embed them, so renaming an id loses
    /// existing progress. CheckClaim uses the first enabled mission with a given id.
    /// </summary>
    public static List<MissionDefinition> CreateDefaultMissions()
    {
        return
        [
            new MissionDefinition
            {
                Id = "daily-kill",
                Period = MissionPeriod.Daily,
                Kind = MissionKind.KillMonsters,
                Target = 300,
                TitleEn = "Defeat 300 monsters",
                TitleVi = "Hạ gục 300 quái vật",
                Reward = new MissionReward { Zen = 500000, Coins = 10 },
            },
            new MissionDefinition
            {
                Id = "daily-event",
                Period = MissionPeriod.Daily,
                Kind = MissionKind.FinishEvent,
                Target = 1,
                TitleEn = "Take part in an event to the end (Blood Castle, Devil Square or Chaos Castle)",
                TitleVi = "Tham gia một sự kiện đến cuối (Huyết Lâu, Quảng Trường Quỷ hoặc Hỗn Nguyên Lâu)",
                Reward = new MissionReward { Items = [Item(14, 13)], Coins = 10 },
            },
            new MissionDefinition
            {
                Id = "daily-mix",
                Period = MissionPeriod.Daily,
                Kind = MissionKind.ChaosMachineMix,
                Target = 3,
                TitleEn = "Make 3 successful mixes at the chaos machine",
                TitleVi = "Pha chế thành công 3 lần ở máy Chaos",
                Reward = new MissionReward { Zen = 300000, Coins = 5 },
            },
            new MissionDefinition
            {
                Id = "daily-zen",
                Period = MissionPeriod.Daily,
                Kind = MissionKind.PickUpZen,
                Target = 1000000,
                TitleEn = "Pick up 1,000,000 zen",
                TitleVi = "Nhặt 1.000.000 Zen",
                Reward = new MissionReward { Coins = 5 },
            },
            new MissionDefinition
            {
                Id = "daily-online",
                Period = MissionPeriod.Daily,
                Kind = MissionKind.PlayMinutes,
                Target = 60,
                TitleEn = "Play for 60 minutes",
                TitleVi = "Chơi 60 phút",
                Reward = new MissionReward { Zen = 200000, Coins = 5 },
            },
            new MissionDefinition
            {
                Id = "weekly-kill",
                Period = MissionPeriod.Weekly,
                Kind = MissionKind.KillMonsters,
                Target = 3000,
                TitleEn = "Defeat 3,000 monsters",
                TitleVi = "Hạ gục 3.000 quái vật",
                Reward = new MissionReward { Items = [Item(14, 14, 2)], Coins = 40 },
            },
            new MissionDefinition
            {
                Id = "weekly-win",
                Period = MissionPeriod.Weekly,
                Kind = MissionKind.WinEvent,
                Target = 1,
                TitleEn = "Win an event",
                TitleVi = "Chiến thắng một sự kiện",
                Reward = new MissionReward { Items = [Item(12, 15)], Coins = 40 },
            },
            new MissionDefinition
            {
                Id = "weekly-mix",
                Period = MissionPeriod.Weekly,
                Kind = MissionKind.ChaosMachineMix,
                Target = 15,
                TitleEn = "Make 15 successful mixes at the chaos machine",
                TitleVi = "Pha chế thành công 15 lần ở máy Chaos",
                Reward = new MissionReward { Items = [Item(14, 16)], Coins = 30 },
            },
            new MissionDefinition
            {
                Id = "weekly-level",
                Period = MissionPeriod.Weekly,
                Kind = MissionKind.LevelUp,
                Target = 30,
                TitleEn = "Gain 30 levels",
                TitleVi = "Lên 30 cấp",
                Reward = new MissionReward { Zen = 2000000, Coins = 30 },
            },
        ];
    }

    /// <summary>
    /// Builds one item reward, with a count of 1 unless given.
    /// </summary>
    internal static MissionItemReward Item(short group, short number, int count = 1)
    {
        return new MissionItemReward { Group = group, Number = number, Count = count };
    }
}
