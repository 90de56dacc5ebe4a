using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Gives a newly created character what its class starts with.
/// </summary>
public static class CharacterInitialization
{
    /// <summary>
    /// Sets the class, the creation date and the home map of a new character, creates its stat
    /// attributes (created by the context) with the base values of the class and an empty inventory.
    /// </summary>
    /// <param name="context">The persistence context which creates the inventory.</param>
    /// <param name="character">The new character.</param>
    /// <param name="characterClass">The class of the character.</param>
    public static void InitializeNewCharacter(IContext context, Character character, CharacterClass characterClass)
    {
        character.CharacterClass = characterClass;
        character.CreateDate = DateTime.UtcNow;
        character.CurrentMap ??= characterClass.HomeMap;
        foreach (var stat in characterClass.StatAttributes.Where(stat => stat.Attribute is not null))
        {
            if (character.Attributes.All(attribute => attribute.Definition != stat.Attribute))
            {
                character.Attributes.Add(context.CreateNew<StatAttribute>(stat.Attribute!, stat.BaseValue));
            }
        }

        character.Inventory ??= context.CreateNew<ItemStorage>();
    }
}
