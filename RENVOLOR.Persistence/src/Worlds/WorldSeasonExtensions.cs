namespace RENVOLOR.Persistence.Worlds;

/// <summary>
/// Display helpers for <see cref="WorldSeason"/>.
/// </summary>
public static class WorldSeasonExtensions
{
    /// <summary>
    /// Gets the short badge text of the season, as the public world summary shows it ("S9" or "S6.3").
    /// </summary>
    /// <param name="season">The season.</param>
    /// <returns>The badge text.</returns>
    public static string ToBadge(this WorldSeason season) => season == WorldSeason.Season9 ? "S9" : "S6.3";
}
