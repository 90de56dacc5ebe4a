namespace RENVOLOR.GameLogic.PlugIns.CustomRanks;

/// <summary>
/// Immutable snapshot of every variable a custom-rank tier condition can reference.
/// Built by the host PlugIn from the player and the live mission store.
/// </summary>
/// <param name="CharacterName">Display name of the character.</param>
/// <param name="Level">Character level.</param>
/// <param name="MasterLevel">Current Master Level (Stats.MasterLevel).</param>
/// <param name="Resets">Current reset count (Stats.Resets).</param>
/// <param name="VipLevel">Account or character VIP level (Stats.IsVip).</param>
/// <param name="MissionsClaimed">
/// Character Mission Achievement count from the Missions PlugIn.
/// </param>
/// <param name="ArenaRating">
/// Arena rating of the account; 0 when none is available.
/// </param>
public sealed record CustomRankSubject(
    string CharacterName,
    int Level,
    int MasterLevel,
    int Resets,
    int VipLevel,
    int MissionsClaimed,
    int ArenaRating = 0);
