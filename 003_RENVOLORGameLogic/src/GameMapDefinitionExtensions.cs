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
}
