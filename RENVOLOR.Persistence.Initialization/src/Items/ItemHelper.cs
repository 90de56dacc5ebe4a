using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.Persistence.Initialization.Items;

/// <summary>
/// Creates the items of a storage (e.g. a merchant's store) from the item definitions of a game configuration.
/// </summary>
internal sealed class ItemHelper
{
    private readonly IContext _context;
    private readonly GameConfiguration _gameConfiguration;

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemHelper"/> class.
    /// </summary>
    /// <param name="context">The context which creates the items.</param>
    /// <param name="gameConfiguration">The game configuration which holds the item definitions.</param>
    public ItemHelper(IContext context, GameConfiguration gameConfiguration)
    {
        this._context = context;
        this._gameConfiguration = gameConfiguration;
    }

    /// <summary>
    /// Creates an item of the definition with the given group and number.
    /// </summary>
    /// <param name="slot">The slot of the item in its storage.</param>
    /// <param name="number">The number of the item definition.</param>
    /// <param name="group">The group of the item definition.</param>
    /// <param name="count">The durability, which is the count of stacked items like potions and arrows.</param>
    /// <param name="level">The item level.</param>
    /// <returns>The created item.</returns>
    public Item CreateItem(byte slot, byte number, byte group, byte count, byte level)
    {
        var item = this._context.CreateNew<Item>();
        item.Definition = this._gameConfiguration.Items.First(definition => definition.Group == group && definition.Number == number);
        item.ItemSlot = slot;
        item.Durability = count;
        item.Level = level;
        return item;
    }
}
