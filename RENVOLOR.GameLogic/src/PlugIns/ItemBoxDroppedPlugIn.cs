using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Pathfinding;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Opens an item box which a player drops to the ground: the box is used up, and in its place falls an item of one
/// of its drop groups for the box's level (or the group's money), the group picked by the weight of its chance.
/// </summary>
[PlugIn]
[Display(Name = "Item box drop", Description = "A dropped item box opens: an item of its drop groups for its level, or their money, falls to the ground in its place.")]
[Guid("A4D2C8E1-6F3B-4B97-8C15-0E9A7D3F5B28")]
public sealed class ItemBoxDroppedPlugIn : IItemDropPlugIn
{
    /// <inheritdoc />
    public async ValueTask HandleItemDropAsync(Player player, Item item, Point target, IItemDropPlugIn.ItemDropArguments dropArgs)
    {
        var level = player.Attributes?[Stats.Level] ?? 0;
        var groups = item.Definition?.DropItems
            .Where(group => group.SourceItemLevel == item.Level && group.RequiredCharacterLevel <= level && group.Chance > 0)
            .ToList();
        if (groups is not { Count: > 0 } || player.CurrentMap is not { } map || player.Inventory is not { } inventory)
        {
            return;
        }

        dropArgs.WasHandled = true;
        var roll = Rand.NextDouble() * groups.Sum(group => group.Chance);
        var selected = groups.SkipWhile(group => (roll -= group.Chance) >= 0).FirstOrDefault() ?? groups[^1];
        await inventory.RemoveItemAsync(item).ConfigureAwait(false);
        await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
        if (selected.ItemType == SpecialItemType.Money)
        {
            await map.AddAsync(new DroppedMoney((uint)Math.Max(0, selected.MoneyAmount), target, map)).ConfigureAwait(false);
        }
        else if (selected.PossibleItems.Where(definition => definition.IsActive).ToList() is { Count: > 0 } possible)
        {
            var definition = possible[Rand.NextInt(0, possible.Count)];
            var content = new TemporaryItem
            {
                Definition = definition,
                Level = (byte)Rand.NextInt(selected.MinimumLevel, Math.Max(selected.MinimumLevel, selected.MaximumLevel) + 1),
                Durability = definition.Durability,
            };
            await map.AddAsync(new DroppedItem(content, target, map, player, [player])).ConfigureAwait(false);
        }

        dropArgs.Success = true;
    }
}
