using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The inventory of a player: the equipped items and the bag.
/// </summary>
public interface IInventoryStorage : IStorage
{
    /// <summary>
    /// Gets the equipped items.
    /// </summary>
    IEnumerable<Item> EquippedItems { get; }
}
