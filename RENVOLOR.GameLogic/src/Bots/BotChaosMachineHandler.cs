using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlayerActions.Items;
using RENVOLOR.Pathfinding;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.Bots;

/// <summary>Puts upgradable pieces into the chaos machine.</summary>
internal static partial class BotChaosMachineHandler
{
    private static readonly TalkNpcAction TalkAction = new();
    private static readonly MoveItemAction MoveAction = new();
    private static readonly ItemCraftAction CraftAction = new();
    private static readonly CloseNpcDialogAction CloseAction = new();

    // Reference of the piece that is upgraded by a crafting.
    private const byte UpgradedItemReference = 1;

    /// <summary>
    /// One queued chaos mix: the piece to upgrade, the crafting which upgrades
    /// it, the ingredients it needs and the highest price it may cost.
    /// </summary>
    internal sealed record MixPlan(
        Item Item,
        ItemCrafting Crafting,
        IReadOnlyList<Item> Ingredients,
        long Price);

    public static bool IsChaosMachine(MonsterDefinition? definition)
        => definition is { NpcWindow: NpcWindow.ChaosMachine, ItemCraftings.Count: > 0 };

    /// <summary>
    /// Plans the next mix a goblin can both afford and build, starting with the
    /// lowest leveled piece and making sure the piece fits back into the inventory.
    /// </summary>
    public static MixPlan? PlanNextMix(Player player, MonsterDefinition goblin)
    {
        var inventory = player.Inventory;

        if (inventory == null)
            return null;

        // Only items past the equippable slots count as backpack, so worn pieces are never taken
        // as ingredients.
        var backpack = inventory.Items.Where(i => i.ItemSlot >= InventoryConstants.EquippableSlotsCount).ToList();

        // The lowest-level piece goes first, but a piece that cannot be planned falls through to
        // the next level rather than ending the search.
        return GetMixablePieces(player)
            .OrderBy(i => i.Level)
            .Select(item => TryPlan(player, inventory, goblin, item, backpack))
            .FirstOrDefault(plan => plan != null);
    }

    public static bool HasMixablePiece(Player player)
        => GetMixablePieces(player).Any();

    public static MonsterDefinition? GetChaosMachine(GameConfiguration configuration)
        => configuration.Monsters.FirstOrDefault(IsChaosMachine);

    /// <summary>
    /// A radius of 256 around the centre covers the whole 256 by 256 map.
    /// </summary>
    public static Point? FindChaosMachinePosition(GameMap map)
        => map.GetNpcsInRange(new Point(128, 128), 256)
            .FirstOrDefault(npc => IsChaosMachine(npc.Definition))?.Position;

    /// <summary>
    /// A free tile the goblin can talk from, as close to the machine's own
    /// tile as possible.
    /// </summary>
    public static Point? FindStandingPoint(GameMapTerrain terrain, Point npcPosition, int talkRange)
    {
        Point? bestPosition = null;
        var bestDistance = double.MaxValue;

        // The bounds are clamped to 0..255 so the byte casts below stay in range.
        for (var x = Math.Max(0, npcPosition.X - talkRange); x <= Math.Min(255, npcPosition.X + talkRange); x++)
        {
            for (var y = Math.Max(0, npcPosition.Y - talkRange); y <= Math.Min(255, npcPosition.Y + talkRange); y++)
            {
                var candidate = new Point((byte)x, (byte)y);
                var distance = npcPosition.EuclideanDistanceTo(candidate);

                // The distance check turns the square into a circle, and the strict less-than
                // keeps the first tile found among equal distances. The result is null when no
                // tile in range is walkable.
                if (distance <= talkRange && distance < bestDistance && terrain.WalkMap[x, y])
                {
                    bestPosition = candidate;
                    bestDistance = distance;
                }
            }
        }

        return bestPosition;
    }

    /// <summary>
    /// Mixes the next affordable piece with the machine the goblin is standing
    /// by. Returns false as soon as the goblin cannot mix anything anymore.
    /// </summary>
    public static async ValueTask<bool> TryMixAsync(
        OfflinePlayer player,
        GameMap map,
        Point npcPosition)
    {
        var machine = map.GetNpcsInRange(npcPosition, 4)
            .FirstOrDefault(npc => IsChaosMachine(npc.Definition));

        // MixAtAsync is only called when a machine stands within 4 tiles.
        return machine is not null && await MixAtAsync(player, machine).ConfigureAwait(false);
    }

    /// <summary>Finds the crafting of the goblin which adds one level to a piece of the given level.</summary>
    internal static ItemCrafting? FindUpgradeCrafting(MonsterDefinition goblin, byte itemLevel)
    {
        // The requirement must be exactly one piece of exactly this level with no item
        // restriction, and the result must add one level to that same piece.
        return goblin.ItemCraftings.FirstOrDefault(crafting =>
            crafting.SimpleCraftingSettings is { } settings
            && settings.RequiredItems.Any(r => r.Reference == UpgradedItemReference
                && r.MinimumAmount == 1
                && r.MinimumItemLevel == itemLevel
                && r.MaximumItemLevel == itemLevel
                && r.PossibleItems.Count == 0)
            && settings.ResultItems.Any(r => r.Reference == UpgradedItemReference && r.AddLevel == 1));
    }

    /// <summary>Equipped pieces with luck which can still gain a level.</summary>
    private static IEnumerable<Item> GetMixablePieces(Player player)
    {
        return player.Inventory?.Items.Where(i =>
                i.ItemSlot < InventoryConstants.EquippableSlotsCount
                && i.Definition is { } definition
                && definition.IsUpgradable(true)
                && i.Level < definition.MaximumItemLevel
                && BotJewelHandler.HasLuck(i))
            ?? Array.Empty<Item>();
    }

    /// <summary>
    /// Plans the mix for one piece, or returns null when it cannot be afforded,
    /// taken back or built from the backpack.
    /// </summary>
    private static MixPlan? TryPlan(
        Player player,
        IStorage inventory,
        MonsterDefinition goblin,
        Item item,
        IReadOnlyList<Item> backpack)
    {
        var crafting = FindUpgradeCrafting(goblin, item.Level);

        // The piece must fit back into the inventory and still be usable once upgraded, or the mix
        // would leave it stranded or unwearable.
        if (crafting?.SimpleCraftingSettings is not { } settings
            || player.Money < GetHighestPrice(settings)
            || inventory.CheckInvSpace(item) == null
            || !player.IsAllowedToUseItem(item.GetEquipSlotItem()))
            return null;

        var ingredients = new List<Item>();

        // The upgraded piece itself is skipped, and only the other requirements are filled from
        // the backpack.
        foreach (var requirement in settings.RequiredItems.Where(r => r.Reference != 1))
        {
            var matching = backpack
                .Where(i => i.Definition is { } definition && requirement.PossibleItems.Contains(definition))
                .Where(i => !ingredients.Contains(i))
                .Take((int)requirement.MinimumAmount)
                .ToList();

            if (matching.Count < requirement.MinimumAmount)
                return null;

            ingredients.AddRange(matching);
        }

        return new MixPlan(item, crafting, ingredients, GetHighestPrice(settings));
    }

    /// <summary>
    /// This is the cost at 100% success, for example a money of 1000 plus 50 per percent gives 1000
    /// + 5000 = 6000. The 100L keeps the product in long.
    /// </summary>
    private static long GetHighestPrice(SimpleCraftingSettings settings)
        => settings.Money + settings.MoneyPerFinalSuccessPercentage * 100L;

    private static async ValueTask<bool> TryPutIngredientsAsync(
        Player player,
        MixPlan plan,
        IStorage machine)
    {
        foreach (var ingredient in plan.Ingredients)
        {
            // Stops at the first ingredient that cannot be moved in.
            if (!await TryPutIntoMachineAsync(player, ingredient, machine).ConfigureAwait(false))
                return false;
        }

        return true;
    }

    /// <summary>Moves one item from the inventory into the machine.</summary>
    private static async ValueTask<bool> TryPutIntoMachineAsync(Player player, Item item, IStorage machine)
    {
        if (machine.CheckInvSpace(item) is not { } slot)
            return false;

        await MoveAction.MoveItemAsync(
            player,
            item.ItemSlot,
            Storages.Inventory,
            slot,
            Storages.ChaosMachine).ConfigureAwait(false);

        // The move gives no result, so success means the item is now in the machine.
        return machine.Items.Contains(item);
    }

    /// <summary>Takes all leftover ingredients and the result back to the inventory.</summary>
    private static async ValueTask TakeBackAllAsync(Player player, IStorage inventory, IStorage machine)
    {
        // The list is copied because each move changes the machine's items while they are being
        // walked.
        foreach (var item in machine.Items.ToList())
        {
            if (inventory.CheckInvSpace(item) is not { } slot)
            {
                player.Logger.LogWarning(
                    "Bot '{Name}' has no room to take '{Item}' back from the chaos machine.",
                    player.Name,
                    item);

                // An item with no room stays in the machine, and the loop still returns the
                // others.
                continue;
            }

            await MoveAction.MoveItemAsync(
                player,
                item.ItemSlot,
                Storages.ChaosMachine,
                slot,
                Storages.Inventory).ConfigureAwait(false);
        }
    }
}
