namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// The indices of the maps invasions spawn on.
/// </summary>
internal static class InvasionMaps
{
    /// <summary>
    /// The map indices are not consecutive, and indices not listed have no constant here.
    /// </summary>
    public const ushort Lorencia = 0;
    public const ushort Devias = 2;
    public const ushort Noria = 3;
    public const ushort Atlans = 7;
    public const ushort Tarkan = 8;
}
