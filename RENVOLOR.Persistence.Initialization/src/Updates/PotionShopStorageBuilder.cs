using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence.Initialization.Items;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Builds the stock of a potion shop's item storage from a fixed list of consumables and ammunition.
/// </summary>
internal static class PotionShopStorageBuilder
{
    /// <summary>Items every potion shop sells, as (slot, group, number, level, count).</summary>
    private static readonly (byte Slot, byte Group, byte Number, byte Level, byte Count)[] ShopEntries =
    [
        (0, 14, 0, 0, 1),
        (8, 14, 0, 0, 3),
        (16, 14, 0, 1, 1),
        (20, 14, 0, 1, 3),
        (1, 14, 1, 0, 1),
        (9, 14, 1, 0, 3),
        (17, 14, 1, 1, 1),
        (21, 14, 1, 1, 3),
        (2, 14, 2, 0, 1),
        (10, 14, 2, 0, 3),
        (18, 14, 2, 1, 1),
        (22, 14, 2, 1, 3),
        (3, 14, 3, 0, 1),
        (11, 14, 3, 0, 3),
        (19, 14, 3, 1, 1),
        (23, 14, 3, 1, 3),
        (4, 14, 4, 0, 1),
        (12, 14, 4, 0, 3),
        (5, 14, 5, 0, 1),
        (13, 14, 5, 0, 3),
        (6, 14, 6, 0, 1),
        (14, 14, 6, 0, 3),
        (7, 14, 8, 0, 1),
        (15, 14, 8, 0, 3),
        (24, 4, 7, 0, 255),
        (25, 4, 7, 1, 255),
        (26, 4, 7, 2, 255),
        (27, 4, 15, 0, 255),
        (28, 4, 15, 1, 255),
        (29, 4, 15, 2, 255),
        (32, 14, 10, 0, 1),
        (33, 13, 29, 0, 1),
    ];

    /// <summary>Builds the stock of a potion shop storage.</summary>
    /// <param name="context">Database context.</param>
    /// <param name="gameConfiguration">Game configuration providing the item definitions.</param>
    /// <param name="npcNumber">NPC number the storage belongs to and is identified by.</param>
    public static ItemStorage Build(IContext context, GameConfiguration gameConfiguration, short npcNumber)
    {
        var storage = context.CreateNew<ItemStorage>();
        storage.SetGuid(checked(npcNumber));

        var helper = new ItemHelper(context, gameConfiguration);
        // Every entry has its own slot. Items 0-3 each fill four slots (n, n+8, 16+n, 20+n), so
        // group 14 number 2 fills 2, 10, 18 and 22. Slots 30 and 31 stay empty. A skipped entry
        // leaves its slot free and the others keep theirs. A count of 255 is the largest a byte
        // holds.
        foreach (var (slot, group, number, level, count) in ShopEntries)
        {
            // Keeps the initializer tolerant of differences in the item definitions of the target client:
            // an item whose definition doesn't exist in these configurations is simply left out.
            if (!gameConfiguration.Items.Any(def => def.Group == group && def.Number == number))
                continue;

            // The arguments go in as slot, number, group, count, level, an order different from
            // that of ShopEntries.
            var item = helper.CreateItem(slot, number, group, count, level);
            storage.Items.Add(item);
        }

        return storage;
    }
}
