namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

/// <summary>
/// A player that took part in a race (a candidate for one of the prizes).
/// </summary>
/// <param name="Key">The accounting key – character name or login.</param>
/// <param name="Name">The character name (empty for account level standings).</param>
/// <param name="Login">The account the character belongs to.</param>
/// <param name="Class">The character class (for the per class label).</param>
public sealed record TopRaceParticipant(string Key, string Name, string Login, int Class);
