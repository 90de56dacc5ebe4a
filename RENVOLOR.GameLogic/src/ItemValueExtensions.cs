using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Copies the values of items.
/// </summary>
public static class ItemValueExtensions
{
    /// <summary>
    /// Assigns the values of the source item to the target item: definition, level, durability, options and the
    /// other values; the options are copied, the set groups are shared.
    /// </summary>
    /// <param name="target">The target item.</param>
    /// <param name="source">The source item.</param>
    public static void AssignValues(this Item target, Item source)
    {
        // The configuration is only handed to the clones of the option links, which don't read it.
        target.AssignValuesOf(source, null!);
    }
}
