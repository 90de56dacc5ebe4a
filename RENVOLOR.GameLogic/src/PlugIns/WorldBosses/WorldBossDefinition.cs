using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// A boss the player can hunt, with its schedule, announcements and rewards.
/// </summary>
public class WorldBossDefinition
{
    /// <summary>Stable identity.</summary>
    [Required, StringLength(40, MinimumLength = 1), RegularExpression("^[A-Za-z0-9_-]+$")]
    public string Id { get; set; } = string.Empty;

    /// <summary>
    /// On by default, so a new definition counts as enabled unless it is switched off.
    /// </summary>
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Either name may be empty. The board writes both languages side by side.
    /// </summary>
    [StringLength(60)] public string NameEn { get; set; } = string.Empty;
    [StringLength(60)] public string NameVi { get; set; } = string.Empty;

    /// <summary>The monster number.</summary>
    [Range(0, 10000)] public short MonsterNumber { get; set; }

    /// <summary>0-based map number.</summary>
    [Range(0, 255)] public short MapNumber { get; set; }

    /// <summary>-1 = the boss runs on every configured game server.</summary>
    [Range(-1, 255)] public int GameServerId { get; set; } = -1;

    /// <summary>Spawn region.</summary>
    [Range(0, 255)] public byte AreaX1 { get; set; }
    [Range(0, 255)] public byte AreaY1 { get; set; }
    /// <summary>
    /// X2 and Y2 default to 255, so an area left unset spans the full 0-255 grid.
    /// </summary>
    [Range(0, 255)] public byte AreaX2 { get; set; } = 255;
    [Range(0, 255)] public byte AreaY2 { get; set; } = 255;

    /// <summary>Possible spawn points inside the area. Empty = the whole area.</summary>
    [StringLength(400)] public string SpawnSpots { get; set; } = string.Empty;

    // ---- schedule ----

    public WorldBossScheduleKind ScheduleKind { get; set; }

    /// <summary>WorldBossScheduleKind.EveryHours — hours between spawns.</summary>
    [Range(1, 24)] public int EveryHours { get; set; } = 4;

    /// <summary>When the first spawn of the day happens.</summary>
    [StringLength(5)] public string StartTime { get; set; } = "00:00";

    /// <summary>WorldBossScheduleKind.FixedTimes — times of day, "20:00,21:00".</summary>
    [StringLength(200)] public string FixedTimes { get; set; } = "20:00";

    /// <summary>Days it appears on.</summary>
    public ICollection<DayOfWeek> Days { get; set; } = [];

    /// <summary>How long it stays before it leaves on its own.</summary>
    [Range(1, 1440)] public int DespawnMinutes { get; set; } = 30;

    /// <summary>Announce this many minutes before a spawn (0 = off).</summary>
    [Range(0, 240)] public int AnnounceMinutesBefore { get; set; } = 10;

    // ---- announcements (bilingual, {boss}/{map}/{level}/{minutes}/{x}/{y}/{killer}/{top}) ----

    [StringLength(200)] public string SoonTextEn { get; set; } = "{boss} appears in {map} in {minutes} minutes!";
    /// <summary>
    /// The Vietnamese texts take the same placeholders as their English counterparts.
    /// </summary>
    [StringLength(200)] public string SoonTextVi { get; set; } = "{boss} sẽ xuất hiện ở {map} sau {minutes} phút!";
    [StringLength(200)] public string SpawnTextEn { get; set; } = "{boss} has appeared in {map} ({x}, {y})! It leaves in {minutes} minutes.";
    [StringLength(200)] public string SpawnTextVi { get; set; } = "{boss} đã xuất hiện ở {map} ({x}, {y})! Boss rời đi sau {minutes} phút.";
    [StringLength(200)] public string KillTextEn { get; set; } = "{boss} was defeated in {map}! Last hit: {killer}, most damage: {top}.";
    [StringLength(200)] public string KillTextVi { get; set; } = "{boss} đã bị hạ gục ở {map}! Đòn cuối: {killer}, sát thương cao nhất: {top}.";
    [StringLength(200)] public string EscapeTextEn { get; set; } = "{boss} has left {map}.";
    [StringLength(200)] public string EscapeTextVi { get; set; } = "{boss} đã rời khỏi {map}.";

    // ---- rewards ----

    /// <summary>How the contributors are ranked.</summary>
    public WorldBossRankBy RankBy { get; set; }

    /// <summary>Ranks 1-3 get their rank reward AND the participation one when this is on.</summary>
    public bool TopAlsoGetParticipation { get; set; }

    /// <summary>
    /// Every reward defaults to an empty instance rather than null. The board writer reads these
    /// rewards without null checks.
    /// </summary>
    public MissionReward Top1 { get; set; } = new();
    public MissionReward Top2 { get; set; } = new();
    public MissionReward Top3 { get; set; } = new();
    public MissionReward Top10 { get; set; } = new();
    /// <summary>
    /// Ranks 1-3 receive this as well only when TopAlsoGetParticipation is on.
    /// </summary>
    public MissionReward Participation { get; set; } = new();
    public MissionReward LastHit { get; set; } = new();

    /// <summary>Minimum share of the boss's maximum health, in percent, a contribution
    /// needs to qualify for participation. 0 = no floor.</summary>
    [Range(0, 100)]
    public double ParticipationMinimumPercent { get; set; } = 1.0;

    /// <summary>Absolute damage floor — 0 = no floor.</summary>
    [Range(0, long.MaxValue)]
    public long ParticipationMinimumDamage { get; set; }

    /// <summary>Points to the weekly Boss Hunt ranking.</summary>
    [Range(0, 100_000)] public int HuntPoints { get; set; } = 10;
}
