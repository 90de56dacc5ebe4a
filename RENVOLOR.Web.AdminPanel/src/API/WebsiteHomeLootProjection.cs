/*
 * Builds an anonymous summary of the gear a game world offers and the chance ranges of its drop
 * groups, with English and Vietnamese text side by side. Build walks the automatically spawned,
 * active monsters on every active map: monsters and traps feed their configured field drops
 * through AddFieldSources, and other NPCs with a merchant store feed their stock. Cash shop
 * products are added last as catalog sources. AddGear keeps one source per item, the highest-level
 * one, while drop groups accumulate a minimum and maximum chance per roll. Project keeps each
 * slot's top-level items, sorts both lists and caps each at MaximumRows, flagging whether rows
 * were cut.
 */
using System.Globalization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.GameLogic;

namespace RENVOLOR.Web.AdminPanel.API;

public static class WebsiteHomeLootProjection
{
    private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en");
    private static readonly CultureInfo Vietnamese = CultureInfo.GetCultureInfo("vi");
    /// <summary>
    /// Cap on rows per list; Project fetches one extra row to tell whether anything was cut.
    /// </summary>
    private const int MaximumRows = 32;
    /// <summary>
    /// Where an item can be obtained: its item level, a kind tag ("field", "merchant" or
    /// "catalog"), the monster's designation and the map name.
    /// </summary>
    private readonly record struct GearSource(byte Level, string Kind, LocalizedString Name, LocalizedString Map);

    /// <summary>
    /// Lowest and highest chance per roll seen for one drop group across all monsters.
    /// </summary>
    private readonly record struct DropSummary(double Minimum, double Maximum);

    public static object Build(GameConfiguration configuration, IEnumerable<GameMapDefinition> maps, IEnumerable<CashShopProduct> availableShopProducts)
    {
        var drops = new DefaultDropGenerator(configuration, Rand.GetRandomizer());
        var gear = new Dictionary<ItemDefinition, GearSource>();
        var summaries = new Dictionary<DropItemGroup, DropSummary>();
        var seenMerchantStores = new HashSet<MonsterDefinition>();

        foreach (var map in maps.Where(m => m.IsActive))
        {
            // Only spawns that actually place monsters without a special trigger count; Distinct
            // stops a monster spawned several times on one map from being processed twice for that
            // map.
            var monsters = map.MonsterSpawns
                .Where(spawn => spawn is { Quantity: > 0, SpawnTrigger: SpawnTrigger.Automatic or SpawnTrigger.NotSpecified })
                .Select(spawn => spawn.MonsterDefinition)
                .OfType<MonsterDefinition>()
                .Where(monster => monster.IsActive)
                .Distinct();

            foreach (var monster in monsters)
            {
                switch (monster.ObjectKind)
                {
                    case NpcObjectKind.Monster:
                    case NpcObjectKind.Trap:
                        AddFieldSources(gear, summaries, drops.DescribeConfiguredFieldDrops(monster, map), map, monster);
                        break;
                    // seenMerchantStores.Add returns false for a merchant already handled on an
                    // earlier map, so its stock is recorded once, tagged with the first map it
                    // appears on. Monsters and traps never reach this case, even if they have a
                    // store.
                    case var _ when monster.MerchantStore is { } storage && seenMerchantStores.Add(monster):
                        foreach (var item in storage.Items)
                        {
                            AddGear(gear, item.Definition, new(item.Level, "merchant", monster.Designation, map.Name));
                        }
                        break;
                    // NPCs without a store, or whose store was already recorded, add nothing.
                    default:
                        continue;
                }
            }
        }

        foreach (var product in availableShopProducts)
        {
            // Shop products run after the world walk, so they replace a world source only when
            // their item level is strictly higher.
            AddGear(gear, product.ItemDefinition, new(product.ItemLevel, "catalog", default, default));
        }

        return Project(gear, summaries);
    }

    private static void AddFieldSources(
        Dictionary<ItemDefinition, GearSource> gear,
        Dictionary<DropItemGroup, DropSummary> summaries,
        IEnumerable<ConfiguredMonsterDrop> drops,
        GameMapDefinition map,
        MonsterDefinition monster)
    {
        foreach (var drop in drops)
        {
            var hasItem = false;
            foreach (var (item, level) in drop.Items)
            {
                hasItem = true;
                AddGear(gear, item, new(level, "field", monster.Designation, map.Name));
            }
            // A group contributes a chance only if it yielded at least one item and isn't of the
            // special type. Example: chances 0.02 then 0.05 for the same group give Minimum 0.02
            // and Maximum 0.05.
            if (hasItem && drop.Group.ItemType != SpecialItemType.Special)
            {
                summaries[drop.Group] = summaries.TryGetValue(drop.Group, out var summary)
                    ? new(Math.Min(summary.Minimum, drop.ChancePerRoll), Math.Max(summary.Maximum, drop.ChancePerRoll))
                    : new(drop.ChancePerRoll, drop.ChancePerRoll);
            }
        }
    }

    private static void AddGear(Dictionary<ItemDefinition, GearSource> gear, ItemDefinition? item, GearSource source)
    {
        // Inactive items and items without a slot are ignored. The strict comparison keeps the
        // first source on equal levels: an existing level 9 entry survives another level 9 but is
        // replaced by level 11.
        if (item is { IsActive: true, ItemSlot: not null } && (!gear.TryGetValue(item, out var existing) || existing.Level < source.Level))
        {
            gear[item] = source;
        }
    }

    private static object Project(
        Dictionary<ItemDefinition, GearSource> gear,
        Dictionary<DropItemGroup, DropSummary> groups)
    {
        // Within each slot only items at that slot's highest recorded level survive, and ties are
        // all kept. Rows are ordered by level, then drop level, both descending, then by group and
        // number ascending.
        var peakGearOrder = gear
            .GroupBy(pair => pair.Key.ItemSlot!)
            .SelectMany(slot =>
            {
                var highest = slot.Max(pair => pair.Value.Level);
                return slot.Where(pair => pair.Value.Level == highest);
            })
            .OrderByDescending(pair => pair.Value.Level)
            .ThenByDescending(pair => pair.Key.DropLevel)
            .ThenBy(pair => pair.Key.Group)
            .ThenBy(pair => pair.Key.Number);
        // Taking one row beyond the cap lets GearOmitted report truncation without counting the
        // whole sequence; 33 fetched rows mean 32 are shown and the flag is true.
        var gearRows = peakGearOrder
            .Take(MaximumRows + 1)
            .ToArray();
        // The ordinal comparison makes groups that tie on Maximum sort the same way regardless of
        // the current culture.
        var dropOrder = groups
            .OrderByDescending(pair => pair.Value.Maximum)
            .ThenBy(pair => pair.Key.Description.Value, StringComparer.Ordinal);
        var dropRows = dropOrder
            .Take(MaximumRows + 1)
            .ToArray();

        return new
        {
            Gear = gearRows.Take(MaximumRows).Select(pair => new
            {
                Item = pair.Key.Name.GetTranslation(English, true),
                ItemVi = pair.Key.Name.GetTranslation(Vietnamese, true),
                Slot = pair.Key.ItemSlot!.Description.GetTranslation(English, true),
                SlotVi = pair.Key.ItemSlot.Description.GetTranslation(Vietnamese, true),
                Level = pair.Value.Level,
                Kind = pair.Value.Kind,
                Source = pair.Value.Name.GetTranslation(English, true),
                SourceVi = pair.Value.Name.GetTranslation(Vietnamese, true),
                Map = pair.Value.Map.GetTranslation(English, true),
                MapVi = pair.Value.Map.GetTranslation(Vietnamese, true)
            }).ToArray(),
            GearOmitted = gearRows.Length > MaximumRows,
            Drops = dropRows.Take(MaximumRows).Select(pair => new
            {
                Group = pair.Key.Description.GetTranslation(English, true),
                GroupVi = pair.Key.Description.GetTranslation(Vietnamese, true),
                Minimum = pair.Value.Minimum,
                Maximum = pair.Value.Maximum
            }).ToArray(),
            DropsOmitted = dropRows.Length > MaximumRows
        };
    }
}
