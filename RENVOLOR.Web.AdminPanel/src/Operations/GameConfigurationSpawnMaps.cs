using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Finds the town a character is sent to.</summary>
internal static class GameConfigurationSpawnMaps
{
    /// <summary>
    /// Gets the home map, when it is active and has a spawn gate; else the active map of the lowest number which has one.
    /// </summary>
    /// <param name="configuration">The game configuration.</param>
    /// <param name="homeMap">The home map of the character's class; <c>null</c> for a character without a class.</param>
    /// <returns>The spawn map; <c>null</c> when no active map has a spawn gate.</returns>
    internal static GameMapDefinition? GetActiveSpawnMap(this GameConfiguration configuration, GameMapDefinition? homeMap)
    {
        static bool IsSpawnMap(GameMapDefinition map) => map.IsActive && map.ExitGates.Any(gate => gate.IsSpawnGate);

        return homeMap is not null && IsSpawnMap(homeMap)
            ? homeMap
            : configuration.Maps.Where(IsSpawnMap).OrderBy(map => map.Number).FirstOrDefault();
    }
}
