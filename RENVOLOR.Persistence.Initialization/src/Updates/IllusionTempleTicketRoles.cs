using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Puts the Illusion Temple covenant ticket back where the game client expects it, and makes the state of
/// the configuration readable before the update decides what to do.
/// </summary>
/// <remarks>
/// The Illusion Sorcerer Covenant is item 13-50 (1x2) and the Scroll of Blood is item 13-51 (2x2).
/// Older data has the two numbers the other way round.
/// </remarks>
internal static partial class IllusionTempleTicketRoles
{
    internal const short CovenantNumber = 50;
    internal const short ScrollOfBloodNumber = 51;

    // Number of the NPC "Lumen", the vendor which sells the covenant ticket.
    internal const short LumenNpcNumber = 255;

    internal const string CovenantName = "Illusion Sorcerer Covenant";
    internal const string ScrollOfBloodName = "Scroll of Blood";

    internal static void Classify(GameConfiguration gameConfiguration, TicketRolesAnalysis analysis)
    {
        var grouped = gameConfiguration.Items
            .Where((ItemDefinition item) => item.Group == 13)
            .ToList();

        var covenants = grouped
            .Where((ItemDefinition item) => item.Name.ValueInNeutralLanguage == CovenantName)
            .ToList();
        var scrolls = grouped
            .Where((ItemDefinition item) => item.Name.ValueInNeutralLanguage == ScrollOfBloodName)
            .ToList();

        if (covenants.Count != 1 || scrolls.Count != 1)
        {
            // Missing when either name is absent, so 0 and 2 give Missing. Ambiguous when both
            // exist but one is duplicated, so 2 and 1 give Ambiguous.
            analysis.State = covenants.Count == 0 || scrolls.Count == 0
                ? TicketRoleState.Missing
                : TicketRoleState.Ambiguous;

            analysis.BlockReasons.Add(
                $"Found {covenants.Count} item(s) named '{CovenantName}' and {scrolls.Count} named '{ScrollOfBloodName}' in group 13; " +
                "exactly one of each is needed to tell which is which.");
            return;
        }

        var covenant = covenants[0];
        var scroll = scrolls[0];
        // These are set before the state is decided, so a Custom result still carries both items.
        analysis.Covenant = covenant;
        analysis.ScrollOfBlood = scroll;

        // Numbers and sizes must agree together. In the swapped case the item named as the
        // covenant carries number 51 but is still 1x2, so the sizes follow the names and only the
        // numbers are exchanged.
        if (covenant.Number == CovenantNumber && covenant.Width == 1 && covenant.Height == 2 &&
            scroll.Number == ScrollOfBloodNumber && scroll.Width == 2 && scroll.Height == 2)
        {
            analysis.State = TicketRoleState.Canonical;
        }
        else if (covenant.Number == ScrollOfBloodNumber && covenant.Width == 1 && covenant.Height == 2 &&
                 scroll.Number == CovenantNumber && scroll.Width == 2 && scroll.Height == 2)
        {
            analysis.State = TicketRoleState.LegacySwapped;
        }
        else
        {
            // Names and dimensions do not agree anywhere: the items were changed by hand, and guessing
            // which one was meant to be the licence would change someone's items, so refuse.
            analysis.State = TicketRoleState.Custom;
            analysis.BlockReasons.Add(
                $"'{CovenantName}' is 13-{covenant.Number} {covenant.Width}x{covenant.Height} and '{ScrollOfBloodName}' is 13-{scroll.Number} {scroll.Width}x{scroll.Height}; " +
                $"expected 13-{CovenantNumber} 1x2 and 13-{ScrollOfBloodNumber} 2x2 (or the two swapped). " +
                "The items were changed by hand, so they are left as they are.");
        }
    }

    /// <summary>
    /// The minimum monster levels of the six seeded covenant drop groups, by item level 1 to 6.
    /// </summary>
    private static readonly byte[] SeededCovenantDropLevels = { 70, 76, 82, 88, 94, 100 };

    internal static bool IsSeededCovenantDropGroup(DropItemGroup group, ItemDefinition? oldTicket)
    {
        // The level is range-checked before it indexes SeededCovenantDropLevels. Item level 3
        // needs minimum monster level 82, and a null minimum never matches.
        return group.PossibleItems.Count == 1 &&
            ReferenceEquals(group.PossibleItems.First(), oldTicket) &&
            group.ItemLevel is byte level && level is >= 1 and <= 6 &&
            (int?)group.MinimumMonsterLevel == SeededCovenantDropLevels[level - 1];
    }

    /// <summary>
    /// Checks that nothing would have to be lost when the two items trade grids.
    /// </summary>
    /// <remarks>
    /// The two items are not the same size (the licence is 1x2 and the ingredient is 2x2), so an item
    /// can end up overlapping another one or outside its grid.
    /// </remarks>
    internal static async ValueTask CheckGridsAsync(
        IContext                 context,
        GameConfiguration        gameConfiguration,
        TicketRolesAnalysis      analysis,
        bool                     allowRelocation)
    {
        // This holds only after Classify found exactly one of each item; otherwise both are null.
        var oldTicket = analysis.Covenant!;
        var oldIngredient = analysis.ScrollOfBlood!;

        bool IsTicketOrIngredient(Item item)
        {
            var definition = item.Definition;
            return definition is not null &&
                (ReferenceEquals(definition, oldTicket) || ReferenceEquals(definition, oldIngredient));
        }

        // The two items trade sizes. An item of the old ticket takes the ingredient's size (1x2
        // becomes 2x2) and the other way round, while every other item keeps its own size.
        Func<Item, (int Width, int Height)> sizeAfterSwap = (Item item) =>
        {
            var definition = item.Definition!;
            if (ReferenceEquals(definition, oldTicket))
            {
                return (oldIngredient.Width, oldIngredient.Height);
            }

            if (ReferenceEquals(definition, oldIngredient))
            {
                return (oldTicket.Width, oldTicket.Height);
            }

            return (definition.Width, definition.Height);
        };

        // The ticket in the shop which sells it keeps its current size.
        Func<Item, (int Width, int Height)> sizeAfterSwapInLumenShop = (Item item) =>
            ReferenceEquals(item.Definition, oldTicket)
                ? (oldTicket.Width, oldTicket.Height)
                : sizeAfterSwap(item);

        // The vendor which hands out the covenant.
        var lumenStore = gameConfiguration.Monsters
            .FirstOrDefault((MonsterDefinition monster) => monster.Number == LumenNpcNumber)?.MerchantStore;

        // Uses reference equality, so two storages with equal contents still count as different
        // objects.
        var handled = new HashSet<ItemStorage>(ReferenceEqualityComparer.Instance);

        // Character-bound grids: main inventory with every extension, and personal store.
        foreach (var account in await context.GetAsync<Account>().ConfigureAwait(false))
        {
            var accountName = account.LoginName;

            foreach (var character in account.Characters)
            {
                var inventory = character.Inventory;
                // The storage is added to handled before its items are looked at. One without a
                // ticket or ingredient is still marked as owned, so the pass over unowned storages
                // skips it, and a storage shared by several characters is checked only once.
                if (inventory is null || !handled.Add(inventory) ||
                    !inventory.Items.Any((Item item) => IsTicketOrIngredient(item)))
                {
                    continue;
                }

                var where = $"account '{accountName}', character '{character.Name}'";
                var grids = new List<GridSpec>
                {
                    new("main inventory",
                        SlotOffset: 0,
                        BoxOffset:  (int)InventoryConstants.EquippableSlotsCount,
                        NumberOfSlots: (int)InventoryConstants.GetInventorySize(0),
                        IsOpen: true)
                };

                for (var extensionId = 0; extensionId < InventoryConstants.MaximumNumberOfExtensions; extensionId++)
                {
                    var numberOfSlots = InventoryConstants.RowsOfOneExtension * InventoryConstants.RowSize;
                    // Extension n starts numberOfSlots slots after extension n-1, counting from
                    // FirstExtensionItemSlotIndex.
                    grids.Add(new($"extension {extensionId + 1}",
                                  SlotOffset: InventoryConstants.FirstExtensionItemSlotIndex +
                                              extensionId * numberOfSlots,
                                  BoxOffset:  0,
                                  NumberOfSlots: numberOfSlots,
                                  IsOpen: extensionId < character.InventoryExtensions));
                }

                grids.Add(new("personal store",
                              SlotOffset: (int)InventoryConstants.FirstStoreItemSlotIndex,
                              BoxOffset:  0,
                              NumberOfSlots: (int)InventoryConstants.StoreSize,
                              IsOpen: true));

                CheckStorage(analysis, inventory, where, grids,
                             sizeAfterSwap, allowRelocation, reportClampIsExpected: false);
            }

            // The vault belongs to the account; an extended vault has twice the size.
            ItemStorage? vault = account.Vault;
            if (vault is not null && handled.Add(vault) &&
                vault.Items.Any((Item item) => IsTicketOrIngredient(item)))
            {
                var numberOfSlots = (int)(account.IsVaultExtended
                    ? InventoryConstants.WarehouseSize * 2
                    : InventoryConstants.WarehouseSize);

                CheckStorage(analysis, vault, $"account '{accountName}'",
                             [new GridSpec("vault", 0, 0, numberOfSlots, IsOpen: true)],
                             sizeAfterSwap, allowRelocation, reportClampIsExpected: false);
            }
        }

        // Merchant stores are checked further below, so they are not treated as unowned storages.
        foreach (ItemStorage store in gameConfiguration.Monsters
                     .Select((MonsterDefinition monster) => monster.MerchantStore)
                     .OfType<ItemStorage>())
        {
            // This runs before the unowned pass, so merchant stores are skipped there even when
            // they hold neither item.
            handled.Add(store);
        }

        // Storages which belong to neither a character, an account nor a merchant.
        foreach (var store in await context.GetAsync<ItemStorage>().ConfigureAwait(false))
        {
            if (handled.Contains(store) ||
                !store.Items.Any((Item item) => IsTicketOrIngredient(item)))
            {
                continue;
            }

            // An item beyond the size of a simple vault means the storage is an extended one.
            var isExtended = store.Items
                .Any((Item item) => item.ItemSlot >= InventoryConstants.WarehouseSize);
            // The size is guessed from the items, so a storage whose items all lie below
            // WarehouseSize is checked as a simple vault.
            var numberOfSlots = isExtended
                ? (int)InventoryConstants.WarehouseSize * 2
                : (int)InventoryConstants.WarehouseSize;

            CheckStorage(analysis, store,
                         "unowned storage (vault page, market or escrow)",
                         [new GridSpec("vault", 0, 0, numberOfSlots, IsOpen: true)],
                         sizeAfterSwap, allowRelocation, reportClampIsExpected: false);
        }

        // The merchant stores. Several monsters can share one of them.
        var merchantsByStore = new List<(ItemStorage Store, List<string> Monsters)>();

        foreach (var monster in gameConfiguration.Monsters
                     .Where((MonsterDefinition monster) => monster.MerchantStore is not null))
        {
            var group = merchantsByStore
                .FirstOrDefault((shop) => ReferenceEquals(shop.Store, monster.MerchantStore));

            // A default tuple with a null Store comes back when no entry uses this store yet.
            if (group.Store is null)
            {
                merchantsByStore.Add((monster.MerchantStore!,
                                      new List<string>(1) { $"{monster.Designation.ValueInNeutralLanguage} ({monster.Number})" }));
            }
            else
            {
                // The tuple is a copy, but its list is the same object as the one held in
                // merchantsByStore, so the name lands in the stored entry.
                group.Monsters.Add($"{monster.Designation.ValueInNeutralLanguage} ({monster.Number})");
            }
        }

        foreach (var (store, monsters) in merchantsByStore)
        {
            if (!store.Items.Any((Item item) => IsTicketOrIngredient(item)))
            {
                continue;
            }

            if (monsters.Count > 1)
            {
                analysis.Notes.Add(
                    $"The shop store used by {string.Join(", ", monsters)} is shared; a change of one is a change of all of them.");
            }

            // This is false for every store when no monster has number 255.
            var sellsTheTicket = ReferenceEquals(store, lumenStore);
            Func<Item, (int Width, int Height)> newSize = sellsTheTicket ? sizeAfterSwapInLumenShop : sizeAfterSwap;

            CheckStorage(analysis, store,
                         $"shop {string.Join(" / ", monsters)}",
                         [new GridSpec("shop", 0, 0,
                             (int)(InventoryConstants.WarehouseRows * InventoryConstants.RowSize), IsOpen: true)],
                         newSize, allowRelocation, reportClampIsExpected: true);
        }
    }

    /// <summary>
    /// Describes how items which do not fit any more after the swap are handled.
    /// </summary>
    internal static string DescribeConflictPolicy(TicketRolesAnalysis analysis, bool allowRelocation)
    {
        if (!allowRelocation)
        {
            return "Free some space (or set RENVOLOR_ILLUSION_TICKET_ALLOW_RELOCATION=1 to let the server move items which have a free slot); nothing was deleted or changed.";
        }

        return "Items which the server moves to a free slot by itself are allowed " +
               "(RENVOLOR_ILLUSION_TICKET_ALLOW_RELOCATION=1); items without room are not.";
    }

    private static Guid Id(Item item)
    {
        // Items which do not expose an id are reported with Guid.Empty.
        return (item as IIdentifiable)?.Id ?? Guid.Empty;
    }

    private sealed record GridSpec(
        string Name,
        int    SlotOffset,
        int    BoxOffset,
        int    NumberOfSlots,
        bool   IsOpen);

    /// <summary>
    /// Places the items at their slots with their new sizes, and moves each one which does not fit
    /// to the first free place of the grid, if there is one.
    /// </summary>
    private static List<Displaced> Simulate(GridSpec grid, IReadOnlyList<Item> items,
                                            Func<Item, (int Width, int Height)> sizeOf)
    {
        var rowSize = InventoryConstants.RowSize;
        // Rows cover only the slots after BoxOffset, because the slots before it are single
        // equipment slots and not grid cells. With 76 slots, BoxOffset 12 and a row size of 8,
        // this gives (76-12)/8 = 8 rows.
        var rows = (grid.NumberOfSlots - grid.BoxOffset) / rowSize;
        var cells = new Item[rows, rowSize];
        var bySlot = new Item[grid.NumberOfSlots];
        var failures = new List<(Item Item, string Reason)>();

        foreach (var existing in items)
        {
            // The index is relative to the grid, so an item at FirstStoreItemSlotIndex + 5 has
            // index 5 in the personal store.
            var index = existing.ItemSlot - grid.SlotOffset;
            var occupant = bySlot[index];

            // This runs before the BoxOffset test, so two items claiming the same equipment slot
            // are reported as well.
            if (occupant is not null)
            {
                failures.Add((existing, $"the slot is used by item {Id(occupant)}"));
                continue;
            }

            if (index < grid.BoxOffset)
            {
                // A slot of this section which holds an equipment item; kept as it is.
                bySlot[index] = existing;
                continue;
            }

            var (width, height) = sizeOf(existing);
            // With a row size of 8 and BoxOffset 12, index 31 becomes column 3 and row 2.
            var column = (index - grid.BoxOffset) % rowSize;
            var row = (index - grid.BoxOffset) / rowSize;
            var placementProblem = PlacementProblem(row, column, width, height, cells, rows, rowSize);

            if (placementProblem is not null)
            {
                failures.Add((existing, placementProblem));
                continue;
            }

            bySlot[index] = existing;
            Mark(existing, row, column, width, height, cells, rows, rowSize);
        }

        var deleted = new List<Displaced>();

        // Handled from the last failure to the first, and reversed afterwards, so that the list keeps
        // the order of the items.
        for (var i = failures.Count - 1; i >= 0; i--)
        {
            // Failures are placed from last to first, so a later item takes the first free place
            // before an earlier one can.
            var entry = failures[i];
            var (width, height) = sizeOf(entry.Item);
            int? found = null;

            for (var row = 0; row < rows && found is null; row++)
            {
                for (var column = 0; column < rowSize && found is null; column++)
                {
                    if (PlacementProblem(row, column, width, height, cells, rows, rowSize) is null)
                    {
                        // Turns the cell back into a storage slot. With a row size of 8, BoxOffset
                        // 12 and SlotOffset 0, row 2 column 3 becomes slot 2*8+3+12+0 = 31.
                        found = row * rowSize + column + grid.BoxOffset + grid.SlotOffset;
                        bySlot[found.Value - grid.SlotOffset] = entry.Item;
                        Mark(entry.Item, row, column, width, height, cells, rows, rowSize);
                    }
                }
            }

            deleted.Add(new Displaced(entry.Item, entry.Reason, found is null
                ? "no free place in the grid: the server could not build the storage and the player could not open it"
                : $"the server would move it to slot {found} when the storage is built", found));
        }

        // The result follows the order of the failures, and MovedTo is null where no place was
        // found.
        deleted.Reverse();
        return deleted;
    }

    private static string? PlacementProblem(int row, int column, int width, int height,
                                            Item[,] cells, int rows, int rowSize)
    {
        // Bounds are checked first, so the cell loop below never indexes outside cells.
        if (row + height > rows || column + width > rowSize)
        {
            return "extends over the edge of the grid";
        }

        for (var r = row; r < row + height; r++)
        {
            for (var c = column; c < column + width; c++)
            {
                var occupant = cells[r, c];

                if (occupant is not null)
                {
                    return
                        $"overlaps item {Id(occupant)} ({occupant.Definition.Name.ValueInNeutralLanguage} +{occupant.Level}, slot {occupant.ItemSlot})";
                }
            }
        }

        return null;
    }

    private static void Mark(Item item, int row, int column, int width, int height,
                             Item[,] cells, int rows, int rowSize)
    {
        for (var r = row; r < row + height && r < rows; r++)
        {
            for (var c = column; c < column + width && c < rowSize; c++)
            {
                cells[r, c] = item;
            }
        }
    }

    private sealed record Displaced(
        Item    Item,
        string  Reason,
        string  Outcome,
        int?    MovedTo);
}
