using Microsoft.Extensions.Logging;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Creates the power-ups which worn items give to the attribute system of their wearer: the base power-ups of an item
/// with the bonus of its level, the power-ups of its options, and the options of the item sets which are complete.
/// </summary>
public class ItemPowerUpFactory
{
    private readonly ILogger<ItemPowerUpFactory> logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemPowerUpFactory"/> class.
    /// </summary>
    /// <param name="logger">The logger.</param>
    /// <param name="gameConfiguration">The game configuration of the items; the sets come with <see cref="GetSetPowerUps"/>.</param>
    public ItemPowerUpFactory(ILogger<ItemPowerUpFactory> logger, GameConfiguration gameConfiguration)
    {
        this.logger = logger;
    }

    /// <summary>
    /// Gets the power-ups of one item, added to the attribute system: each base power-up of its definition plus the bonus of
    /// the item's level, and the power-up of each of its options at the option's level.
    /// </summary>
    /// <param name="item">The worn item.</param>
    /// <param name="attributeSystem">The attribute system of the wearer.</param>
    /// <returns>The power-ups, which remove themselves from the attribute system when disposed.</returns>
    public IEnumerable<PowerUpWrapper> GetPowerUps(Item item, ItemAwareAttributeSystem attributeSystem)
    {
        if (item.Definition is not { } definition)
        {
            this.logger.LogWarning("The item {Item} has no definition, so it gives no power-ups.", item);
            yield break;
        }

        foreach (var basePowerUp in definition.BasePowerUpAttributes.Where(p => p.TargetAttribute is not null))
        {
            var levelBonus = basePowerUp.BonusPerLevelTable?.BonusPerLevel.FirstOrDefault(b => b.Level == item.Level)?.AdditionalValue ?? 0;
            yield return new PowerUpWrapper(new ConstantElement(basePowerUp.BaseValue + levelBonus, basePowerUp.AggregateType), basePowerUp.TargetAttribute!, attributeSystem);
        }

        foreach (var link in item.ItemOptions)
        {
            if (link.ItemOption is not { } option)
            {
                continue;
            }

            var powerUp = option.LevelDependentOptions.FirstOrDefault(o => o.Level == link.Level)?.PowerUpDefinition ?? option.PowerUpDefinition;
            if (this.CreatePowerUp(powerUp, attributeSystem) is { } wrapper)
            {
                yield return wrapper;
            }
        }
    }

    /// <summary>
    /// Gets the power-ups of the item sets which the worn items complete: a set counts the worn items which belong to it
    /// (of at least its set level; each definition once if it counts distinct ones) and gives its options when they reach its
    /// minimum item count. An item belongs to a set by its own set links, or by its definition when the set always applies.
    /// </summary>
    /// <param name="equippedItems">The worn items.</param>
    /// <param name="attributeSystem">The attribute system of the wearer.</param>
    /// <param name="gameConfiguration">The game configuration with the sets which always apply.</param>
    /// <returns>The power-ups, which remove themselves from the attribute system when disposed.</returns>
    public IEnumerable<PowerUpWrapper> GetSetPowerUps(IEnumerable<Item> equippedItems, ItemAwareAttributeSystem attributeSystem, GameConfiguration gameConfiguration)
    {
        var items = equippedItems.Where(i => i.Definition is not null).ToList();
        var sets = items.SelectMany(i => i.ItemSetGroups).Select(s => s.ItemSetGroup)
            .Concat(gameConfiguration.ItemSetGroups.Where(g => g.AlwaysApplies))
            .OfType<ItemSetGroup>()
            .Distinct();
        foreach (var set in sets)
        {
            var members = items.Where(i => i.Level >= set.SetLevel
                                           && (i.ItemSetGroups.Any(s => s.ItemSetGroup == set)
                                               || (set.AlwaysApplies && set.Items.Any(s => s.ItemDefinition == i.Definition))))
                .ToList();
            var count = set.CountDistinct ? members.Select(i => i.Definition).Distinct().Count() : members.Count;
            if (count == 0 || count < set.MinimumItemCount)
            {
                continue;
            }

            foreach (var option in set.Options?.PossibleOptions ?? [])
            {
                if (this.CreatePowerUp(option.PowerUpDefinition, attributeSystem) is { } wrapper)
                {
                    yield return wrapper;
                }
            }
        }
    }

    private PowerUpWrapper? CreatePowerUp(PowerUpDefinition? powerUp, ItemAwareAttributeSystem attributeSystem)
    {
        if (powerUp is not { TargetAttribute: { } target, Boost: not null })
        {
            return null;
        }

        return new PowerUpWrapper(attributeSystem.CreateElement(powerUp), target, attributeSystem);
    }
}
