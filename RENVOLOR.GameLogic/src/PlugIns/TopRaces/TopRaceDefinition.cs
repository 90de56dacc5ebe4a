/*
 * Holds one data-driven ranking race: what it ranks (Kind), its period and Start/End strings, its
 * event, scope and class filters, the minimum score, and its prizes. The validation attributes
 * bound the configured values. The two JsonIgnore properties are computed from the rest and are
 * not serialized.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

public enum TopRaceKind
{
    ResetsGained,
    LevelsGained,
    LevelReached,
    BossHuntPoints,
    PkKills,
    EventWins,
    GuildPoints,
    MonsterKills,
    OnlineMinutes,
}

/// <summary>
/// One configurable race, data-driven.
/// </summary>
public class TopRaceDefinition
{
    /// <summary>
    /// Id must be 1 to 40 characters made only of ASCII letters, digits, underscore or hyphen.
    /// </summary>
    [Required]
    [StringLength(40, MinimumLength = 1)]
    [RegularExpression("^[A-Za-z0-9_-]+$")]
    public string Id { get; set; } = string.Empty;

    public bool Enabled { get; set; } = true;

    [StringLength(80)]
    public string TitleEn { get; set; } = string.Empty;

    [StringLength(80)]
    public string TitleVi { get; set; } = string.Empty;

    public TopRacePeriod Period { get; set; } = TopRacePeriod.Weekly;

    [StringLength(20)]
    public string Start { get; set; } = string.Empty;

    [StringLength(20)]
    public string End { get; set; } = string.Empty;

    public TopRaceKind Kind { get; set; }

    public TopRaceEvent Event { get; set; }
    public TopRaceScope Scope { get; set; }
    public TopRaceClass Class { get; set; }

    [Range(1, long.MaxValue)]
    public long Minimum { get; set; } = 1;

    public ICollection<TopRacePrize> Prizes { get; set; } = new List<TopRacePrize>();

    /// <summary>
    /// Falls back to TitleEn when TitleVi is null, empty or whitespace.
    /// </summary>
    [JsonIgnore]
    public string TitleViOrEn => string.IsNullOrWhiteSpace(TitleVi) ? TitleEn : TitleVi;

    [JsonIgnore]
    public bool IsGuildRace => Kind == TopRaceKind.GuildPoints;
}
