namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// The weekly rankings: world boss hunt points and the wins of the three event mini games. The
/// names are the keys of the stored points and of the board JSON.
/// </summary>
public enum WeeklyCategory
{
    BossHunt,
    BloodCastle,
    DevilSquare,
    ChaosCastle,
}
