using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.Attributes;

/// <summary>
/// Extensions for <see cref="AttributeDefinition"/>.
/// </summary>
public static class AttributeDefinitionExtensions
{
    /// <summary>
    /// Gets the instance of the attribute definition which the game configuration holds, found by its id.
    /// </summary>
    /// <param name="definition">The attribute definition, e.g. of <see cref="Stats"/>.</param>
    /// <param name="gameConfiguration">The game configuration.</param>
    /// <returns>The definition of the configuration; the given one if the configuration doesn't hold it.</returns>
    public static AttributeDefinition GetPersistent(this AttributeDefinition definition, GameConfiguration gameConfiguration)
    {
        return gameConfiguration.Attributes?.FirstOrDefault(a => a.Id == definition.Id) ?? definition;
    }
}
