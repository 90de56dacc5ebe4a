using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.GameEvents;

/// <summary>
/// Configuration of the game event publisher: which events of the game are posted to the host's Discord channels.
/// </summary>
public class GameEventPublisherConfiguration
{
    /// <summary>Gets or sets a value indicating whether starts and ends of mini games are posted.</summary>
    [Display(Name = "Mini game events")]
    public bool PublishMiniGameEvents { get; set; }

    /// <summary>Gets or sets a value indicating whether invasions are posted.</summary>
    [Display(Name = "Invasion events")]
    public bool PublishInvasionEvents { get; set; }

    /// <summary>Gets or sets a value indicating whether castle siege events are posted.</summary>
    [Display(Name = "Castle siege events")]
    public bool PublishCastleSiegeEvents { get; set; }

    /// <summary>Gets or sets a value indicating whether global notices are posted.</summary>
    [Display(Name = "Global notices")]
    public bool PublishGlobalNotices { get; set; }

    /// <summary>Gets or sets a value indicating whether drops of excellent items are posted.</summary>
    [Display(Name = "Excellent item drops")]
    public bool PublishExcellentItemDrops { get; set; }

    /// <summary>Gets or sets a value indicating whether drops of ancient items are posted.</summary>
    [Display(Name = "Ancient item drops")]
    public bool PublishAncientItemDrops { get; set; }

    /// <summary>Gets or sets a value indicating whether kills of boss monsters are posted.</summary>
    [Display(Name = "Boss kills")]
    public bool PublishBossKills { get; set; }

    /// <summary>Gets or sets a value indicating whether characters reaching a level milestone are posted.</summary>
    [Display(Name = "Level milestones")]
    public bool PublishLevelMilestones { get; set; }

    /// <summary>Gets or sets a value indicating whether the players' normal chat messages are posted.</summary>
    [Display(Name = "Chat messages")]
    public bool PublishChatMessages { get; set; }

    /// <summary>Gets or sets the numbers of the monsters whose kills are posted as boss kills.</summary>
    [Display(Name = "Boss monster numbers")]
    public List<short> BossMonsterNumbers { get; set; } = new();

    /// <summary>Gets or sets the levels whose reaching is posted.</summary>
    [Display(Name = "Levels posted")]
    public List<int> LevelMilestones { get; set; } = new();

    /// <summary>Gets or sets the master levels whose reaching is posted.</summary>
    [Display(Name = "Master levels posted")]
    public List<int> MasterLevelMilestones { get; set; } = new();
}
