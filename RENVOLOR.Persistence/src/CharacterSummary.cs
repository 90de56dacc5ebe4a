namespace RENVOLOR.Persistence;

/// <summary>
/// A character with its class and its level values, as read for rankings.
/// </summary>
/// <param name="Name">The name of the character.</param>
/// <param name="CharacterClassName">The name of the character class.</param>
/// <param name="Level">The level.</param>
/// <param name="MasterLevel">The master level.</param>
/// <param name="Resets">The number of resets.</param>
public sealed record CharacterSummary(string Name, string CharacterClassName, int Level, int MasterLevel, int Resets);
