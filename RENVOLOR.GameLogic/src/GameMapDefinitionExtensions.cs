using System.Diagnostics.CodeAnalysis;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Extensions for <see cref="GameMapDefinition"/>.
/// </summary>
public static class GameMapDefinitionExtensions
{
    /// <summary>
    /// Checks the requirements of the map for the player.
    /// </summary>
    /// <param name="map">The map.</param>
    /// <param name="player">The player who wants to enter the map.</param>
    /// <param name="errorMessage">The message for the player, if a requirement isn't met.</param>
    /// <returns><c>true</c> if a requirement isn't met.</returns>
    public static bool TryGetRequirementError(this GameMapDefinition map, Player player, [NotNullWhen(true)] out string? errorMessage)
    {
        errorMessage = null;
        foreach (var requirement in map.MapRequirements ?? Enumerable.Empty<DataModel.Configuration.Items.AttributeRequirement>())
        {
            if (requirement.Attribute is { } attribute && (player.Attributes?[attribute] ?? 0) < requirement.MinimumValue)
            {
                errorMessage = player.GetLocalizedMessage("MissingMapRequirement");
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gets the spawn gate of the map which lies in its safe zone (the town), or <c>null</c> when it has none.
    /// </summary>
    /// <param name="map">The map.</param>
    /// <param name="terrain">The terrain of the map.</param>
    /// <returns>The first spawn gate whose corner is a safe zone cell.</returns>
    public static ExitGate? GetSafezoneGate(this GameMapDefinition map, GameMapTerrain terrain)
        => map.ExitGates.FirstOrDefault(gate => gate.IsSpawnGate && terrain.SafezoneMap[gate.X1, gate.Y1]);
}
