namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

using RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>A per-participant portion of a race prize that is owed and still has to be
/// delivered to the player.</summary>
public sealed class TopRaceOwedReward
{
    /// <summary>
    /// RaceId, PeriodKey and Rank tie this reward back to one line of a TopRaceResult.
    /// </summary>
    public string Reference { get; set; } = string.Empty;
    public string RaceId { get; set; } = string.Empty;
    /// <summary>
    /// Both titles are kept so the delivery text can be shown in English or Vietnamese.
    /// </summary>
    public string TitleEn { get; set; } = string.Empty;
    public string TitleVi { get; set; } = string.Empty;
    public int Rank { get; set; }
    public string PeriodKey { get; set; } = string.Empty;
    public MissionReward Reward { get; set; } = new();
}
