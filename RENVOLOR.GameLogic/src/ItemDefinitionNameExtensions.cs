using System.Globalization;
using RENVOLOR.DataModel.Configuration.Items;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Names item definitions.
/// </summary>
public static class ItemDefinitionNameExtensions
{
    /// <summary>
    /// Gets the name of an item of the definition and level, in the current UI culture; a level above zero is
    /// appended, e.g. "Short Sword +3".
    /// </summary>
    /// <param name="definition">The item definition.</param>
    /// <param name="level">The item level.</param>
    /// <returns>The name.</returns>
    public static string GetNameForLevel(this ItemDefinition definition, byte level)
    {
        var name = definition.Name.GetTranslation(CultureInfo.CurrentUICulture, true) ?? $"{definition.Group}/{definition.Number}";
        return level > 0 ? $"{name} +{level}" : name;
    }
}
