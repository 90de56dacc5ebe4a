using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.GameLogic;

/// <summary>
/// A configured drop of a monster: the group, its chance per roll and the items it can give.
/// </summary>
/// <param name="Group">The drop item group.</param>
/// <param name="ChancePerRoll">The chance of the group per roll.</param>
/// <param name="Items">The items of the group which can drop, with their item level.</param>
public sealed record ConfiguredMonsterDrop(DropItemGroup Group, double ChancePerRoll, IReadOnlyList<(ItemDefinition Item, byte Level)> Items);

/// <summary>
/// The drop generator which rolls the drop item groups of the monster, of the map and of the game configuration.
/// Each of the <see cref="MonsterDefinition.NumberOfMaximumItemDrops"/> rolls picks at most one group by its chance.
/// </summary>
public class DefaultDropGenerator : IDropGenerator
{
    private readonly GameConfiguration configuration;

    private readonly IRandomizer randomizer;

    /// <summary>
    /// Initializes a new instance of the <see cref="DefaultDropGenerator"/> class.
    /// </summary>
    /// <param name="configuration">The game configuration.</param>
    /// <param name="randomizer">The randomizer.</param>
    public DefaultDropGenerator(GameConfiguration configuration, IRandomizer randomizer)
    {
        this.configuration = configuration;
        this.randomizer = randomizer;
    }

    /// <summary>
    /// Determines whether an item may drop from a monster of the given level.
    /// </summary>
    /// <param name="item">The item definition.</param>
    /// <param name="monsterLevel">The level of the monster.</param>
    /// <returns><c>true</c> if it may drop.</returns>
    public static bool CanDropAtMonsterLevel(ItemDefinition item, int monsterLevel) =>
        item.DropsFromMonsters
        && item.DropLevel <= monsterLevel
        && (item.MaximumDropLevel is not { } maximum || monsterLevel <= maximum);

    /// <summary>
    /// Determines whether a drop item group applies to a monster: its monster, if it names one, and its monster levels.
    /// </summary>
    /// <param name="monster">The monster definition.</param>
    /// <param name="group">The group.</param>
    /// <returns><c>true</c> if the group applies.</returns>
    public static bool IsGroupRelevant(MonsterDefinition monster, DropItemGroup group)
    {
        if (group.Monster is { } groupMonster && groupMonster != monster)
        {
            return false;
        }

        var level = GetMonsterLevel(monster);
        return (group.MinimumMonsterLevel is not { } min || level >= min)
            && (group.MaximumMonsterLevel is not { } max || level <= max);
    }

    /// <summary>
    /// Gets the level of a monster from its attributes.
    /// </summary>
    /// <param name="monster">The monster definition.</param>
    /// <returns>The level.</returns>
    public static int GetMonsterLevel(MonsterDefinition monster) =>
        (int)(monster.Attributes?.FirstOrDefault(a => Stats.Level.Equals(a.AttributeDefinition))?.Value ?? 0);

    /// <summary>
    /// Describes the configured drops of a monster on a map, e.g. for a drop list.
    /// </summary>
    /// <param name="monster">The monster.</param>
    /// <param name="map">The map.</param>
    /// <returns>The groups which apply, with their items.</returns>
    public IEnumerable<ConfiguredMonsterDrop> DescribeConfiguredFieldDrops(MonsterDefinition monster, GameMapDefinition? map)
    {
        var level = GetMonsterLevel(monster);
        foreach (var group in this.GetRelevantGroups(monster, map))
        {
            var items = this.GetPossibleItems(group, level).Select(item => (item, this.GetItemLevel(group, item, level))).ToList();
            yield return new ConfiguredMonsterDrop(group, group.Chance, items);
        }
    }

    /// <inheritdoc />
    public (IReadOnlyList<Item> Items, uint? Money) GenerateItemDrops(MonsterDefinition monster, int gainedExperience, Player player)
    {
        var groups = this.GetRelevantGroups(monster, player.CurrentMap?.Definition)
            .OrderBy(g => g.Chance)
            .ToList();
        var level = GetMonsterLevel(monster);
        var items = new List<Item>();
        uint? money = null;
        var (itemMultiplier, moneyMultiplier) = GetDropMultipliers(player);
        for (var roll = 0; roll < monster.NumberOfMaximumItemDrops; roll++)
        {
            var group = this.SelectGroup(groups, itemMultiplier);
            if (group is null)
            {
                continue;
            }

            if (group.ItemType == SpecialItemType.Money)
            {
                money = (money ?? 0) + this.GetMoneyAmount(level, gainedExperience, player);
                continue;
            }

            var possible = this.GetPossibleItems(group, level).ToList();
            if (possible.Count == 0)
            {
                continue;
            }

            var definition = possible[this.randomizer.NextInt(0, possible.Count)];
            items.Add(new TemporaryItem
            {
                Definition = definition,
                Level = this.GetItemLevel(group, definition, level),
                Durability = definition.Durability,
            });
        }

        if (money is null && items.Count == 0 && this.configuration.ShouldDropMoney && monster.NumberOfMaximumItemDrops > 0)
        {
            money = this.GetMoneyAmount(level, gainedExperience, player);
        }

        if (money is { } amount)
        {
            money = (uint)Math.Max(1, amount * moneyMultiplier);
        }

        PlugIns.FixedItemOptions.FixedItemOptionsPlugIn.ApplyToItems(player.GameContext, items, "drop", player.CurrentMap?.Definition.Number, this.randomizer);
        return (items, money);
    }

    private IEnumerable<DropItemGroup> GetRelevantGroups(MonsterDefinition monster, GameMapDefinition? map) =>
        (monster.DropItemGroups ?? [])
            .Concat(map?.DropItemGroups ?? [])
            .Concat(this.configuration.DropItemGroups ?? [])
            .Distinct()
            .Where(g => IsGroupRelevant(monster, g));

    /// <summary>
    /// Gets the multipliers of the item drop chances and of the dropped money for the player: the happy hour, the
    /// running bonus events (the part above the happy hour) and the rules of the player's map; for money also the
    /// zen rate of the rate tuning.
    /// </summary>
    private static (double Item, double Money) GetDropMultipliers(Player player)
    {
        var happyHour = PlugIns.PeriodicTasks.HappyHourPlugIn.GetMultiplier(player.GameContext);
        var (_, eventItem, eventMoney) = PlugIns.GameplayRules.BonusEventsPlugIn.GetDropModifiers(player, DateTime.UtcNow);
        var (mapItem, mapMoney) = PlugIns.GameplayRules.MapRulesPlugIn.GetDropModifiers(player);
        return (happyHour * PlugIns.GameplayRules.BonusEventsPlugIn.GetFactorBesideHappyHour(eventItem, happyHour) * mapItem,
            eventMoney * mapMoney * PlugIns.GameplayRules.RateTuningPlugIn.GetZenDropMultiplier(player));
    }

    private DropItemGroup? SelectGroup(IReadOnlyList<DropItemGroup> groups, double itemMultiplier)
    {
        var value = this.randomizer.NextDouble();
        foreach (var group in groups)
        {
            var chance = group.ItemType == SpecialItemType.Money ? group.Chance : group.Chance * itemMultiplier;
            if (value < chance)
            {
                return group;
            }

            value -= chance;
        }

        return null;
    }

    private IEnumerable<ItemDefinition> GetPossibleItems(DropItemGroup group, int monsterLevel) =>
        group.PossibleItems is { Count: > 0 } possible
            ? possible.Where(i => i.IsActive)
            : this.configuration.Items.Where(i => i.IsActive && CanDropAtMonsterLevel(i, monsterLevel));

    private byte GetItemLevel(DropItemGroup group, ItemDefinition item, int monsterLevel)
    {
        if (group.ItemLevel is { } fixedLevel)
        {
            return Math.Min(fixedLevel, item.MaximumItemLevel);
        }

        // Every three monster levels above the drop level of the item give one item level.
        var level = Math.Max(0, (monsterLevel - item.DropLevel) / 3);
        return (byte)Math.Min(level, item.MaximumItemLevel);
    }

    private uint GetMoneyAmount(int monsterLevel, int gainedExperience, Player player)
    {
        var baseAmount = gainedExperience > 0 ? gainedExperience : monsterLevel * monsterLevel;
        var rate = player.Attributes?[Stats.MoneyAmountRate] is > 0 and var r ? r : 1f;
        return (uint)Math.Max(1, baseAmount * rate);
    }
}
