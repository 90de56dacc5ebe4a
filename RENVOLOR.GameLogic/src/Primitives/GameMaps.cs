namespace RENVOLOR.Primitives;

/// <summary>
/// The numbers of the game maps which the configurations name by default.
/// </summary>
public enum GameMaps : short
{
    /// <summary>
    /// Noria.
    /// </summary>
    Noria = 3,

    /// <summary>
    /// Atlans.
    /// </summary>
    Atlans = 7,

    /// <summary>
    /// Devil Square.
    /// </summary>
    DevilSquare = 9,
}
