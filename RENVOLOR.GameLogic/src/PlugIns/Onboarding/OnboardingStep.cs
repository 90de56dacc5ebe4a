using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.Onboarding;

/// <summary>
/// One onboarding milestone: an ordered step the character completes by
/// doing the thing it describes.
///
/// Rewards ride on <see cref="MissionReward"/> (Zen, coins, items), the
/// same type the final reward uses, so a gift reads identically everywhere.
/// </summary>
public class OnboardingStep
{
    /// <summary>
    /// One to forty letters, digits, underscores or hyphens; the completed and skipped sets and the
    /// client JSON refer to a step by this value.
    /// </summary>
    [Required, StringLength(40, MinimumLength = 1), RegularExpression("^[A-Za-z0-9_-]+$")]
    public string Id { get; set; } = string.Empty;

    /// <summary>
    /// Off leaves the step out of the enabled step list, so the client
    /// renders exactly the slimmed list.
    /// </summary>
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// The kind decides which of the number and position fields below are read; the others keep
    /// their defaults.
    /// </summary>
    public OnboardingStepKind Kind { get; set; }

    /// <summary>
    /// Optional steps may be skipped; compulsory steps may not. Off by default.
    /// </summary>
    public bool Optional { get; set; }

    /// <summary>
    /// Target count: items / stat points / levels gained / reset count /
    /// map reached — whatever the kind measures.
    /// </summary>
    [Range(1, 2_000_000_000)]
    public int Target { get; set; } = 1;

    /// <summary>TalkNpc: the NPC to speak to.</summary>
    [Range(0, 10000)]
    public short NpcNumber { get; set; }

    /// <summary>ReachMap: the map to reach. -1 = ignore.</summary>
    [Range(-1, 255)]
    public short MapNumber { get; set; } = -1;

    /// <summary>ReachMap: optional landing tile. 0,0 = anywhere on the map.</summary>
    [Range(0, 255)]
    public byte X { get; set; }

    /// <summary>
    /// Pairs with X: both 0 means anywhere on the map, and Radius sets how near counts.
    /// </summary>
    [Range(0, 255)]
    public byte Y { get; set; }

    /// <summary>ReachMap: how close (in tiles) counts as arrived.</summary>
    [Range(0, 50)]
    public byte Radius { get; set; } = 4;

    /// <summary>
    /// ItemGroup / ItemNumber: the item that counts. -1 = ignore.
    /// </summary>
    [Range(-1, 15)]
    public short ItemGroup { get; set; } = -1;
    /// <summary>
    /// Together with ItemGroup; -1 in either means that part is not checked.
    /// </summary>
    [Range(-1, 511)]
    public short ItemNumber { get; set; } = -1;

    /// <summary>KillMonster: monster template number.</summary>
    [Range(0, 10000)]
    public short MonsterNumber { get; set; }

    /// <summary>UseSkill: skill number that counts.</summary>
    [Range(0, 1000)]
    public short SkillNumber { get; set; }

    /// <summary>
    /// The reward paid when this step completes.
    /// A <see cref="MissionItemReward"/> is a static item slot:
    /// Group/Number, Count copies of it, and for equipment the Level.
    /// </summary>
    public MissionReward Reward { get; set; } = new MissionReward();

    // English and Vietnamese texts. The client shows these verbatim.
    [StringLength(120)]
    public string TitleEn { get; set; } = string.Empty;

    [StringLength(120)]
    public string TitleVi { get; set; } = string.Empty;

    /// <summary>
    /// Hints allow 300 characters against 120 for titles.
    /// </summary>
    [StringLength(300)]
    public string HintEn { get; set; } = string.Empty;

    [StringLength(300)]
    public string HintVi { get; set; } = string.Empty;
}
