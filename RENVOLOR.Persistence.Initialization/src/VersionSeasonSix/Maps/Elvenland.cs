namespace RENVOLOR.Persistence.Initialization.VersionSeasonSix.Maps;

/// <summary>
/// The map Elvenland of the Season 6 data, see <see cref="DataInitialization"/>.
/// </summary>
internal static class Elvenland
{
    /// <summary>The number of the map.</summary>
    public const byte Number = 51;
}
