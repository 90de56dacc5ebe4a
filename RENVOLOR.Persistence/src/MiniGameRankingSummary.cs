namespace RENVOLOR.Persistence;

/// <summary>
///     One row of the mini-game scoreboard: a character's total and best
///     score over the queried games, plus the character's class Id.
/// </summary>
public sealed record MiniGameRankingSummary(
    Guid CharacterId,
    string CharacterName,
    Guid? CharacterClassId,
    long TotalScore,
    int BestScore,
    int GameCount);
