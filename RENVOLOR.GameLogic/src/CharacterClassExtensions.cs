using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Extensions for the <see cref="CharacterClass"/>.
/// </summary>
public static class CharacterClassExtensions
{
    /// <summary>
    /// Gets the definition of a stat attribute of the class, e.g. whether the player may raise it.
    /// </summary>
    /// <param name="characterClass">The character class.</param>
    /// <param name="attribute">The attribute.</param>
    /// <returns>The stat attribute definition; null when the class has no such stat.</returns>
    public static StatAttributeDefinition? GetStatAttribute(this CharacterClass characterClass, AttributeDefinition attribute)
        => characterClass.StatAttributes?.FirstOrDefault(stat => attribute.Equals(stat.Attribute));
}
