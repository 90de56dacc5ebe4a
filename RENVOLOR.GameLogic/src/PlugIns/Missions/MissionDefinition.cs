/*
 * Describes one configured mission, with data-annotation limits on its fields. The id must be 1–40
 * letters, digits, underscores or hyphens; the target runs from 1 to 2,000,000,000, the monster
 * number from 0 to 10,000 and the map number from -1 to 255; titles are limited to 120 characters.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

public class MissionDefinition
{
    [Required, StringLength(40, MinimumLength = 1), RegularExpression("^[A-Za-z0-9_-]+$")]
    public string Id { get; set; } = string.Empty;
    public bool Enabled { get; set; } = true;
    public MissionPeriod Period { get; set; }
    public MissionKind Kind { get; set; }
    /// <summary>
    /// The board writers also floor Target at 1 on output, whatever value this attribute lets
    /// through.
    /// </summary>
    [Range(1, 2_000_000_000)]
    public int Target { get; set; } = 1;
    /// <summary>The monster number a kill mission counts.</summary>
    [Range(0, 10_000)]
    public short MonsterNumber { get; set; }
    [Range(-1, 255)]
    public short MapNumber { get; set; } = -1;
    public MissionEventType EventType { get; set; }
    [StringLength(120)]
    public string TitleEn { get; set; } = string.Empty;
    [StringLength(120)]
    public string TitleVi { get; set; } = string.Empty;
    public MissionReward Reward { get; set; } = new();
}
