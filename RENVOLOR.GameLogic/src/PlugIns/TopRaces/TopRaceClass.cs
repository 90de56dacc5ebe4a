namespace RENVOLOR.GameLogic.PlugIns.TopRaces;

/// <summary>
/// Names a character class. The numbers match the class index the game client
/// uses for byte coded class data.
/// </summary>
public enum TopRaceClass
{
    /// <summary>
    /// Declaration order gives the client index, from DarkWizard at 0 to RageFighter at 6.
    /// </summary>
    DarkWizard,
    DarkKnight,
    FairyElf,
    MagicGladiator,
    DarkLord,
    Summoner,
    RageFighter
}
