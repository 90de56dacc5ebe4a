namespace RENVOLOR.GameLogic.PlugIns.CustomRanks;

/// <summary>
/// Per-character achievement list and optional manual rank pick.
/// </summary>
public sealed class CustomRankCharacterRecord
{
    /// <summary>Character name this state belongs to.</summary>
    public string CharacterName { get; set; } = string.Empty;

    /// <summary>
    /// Manually selected tier id, or empty for the highest unlocked by priority.
    /// </summary>
    public string SelectedRankId { get; set; } = string.Empty;

    /// <summary>Achievement keys granted to this character.</summary>
    public List<string> AchievementKeys { get; set; } = [];
}
