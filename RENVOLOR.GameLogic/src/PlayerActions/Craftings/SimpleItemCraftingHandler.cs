using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Views.NPC;

namespace RENVOLOR.GameLogic.PlayerActions.Craftings;

/// <summary>
/// A crafting after its <see cref="SimpleCraftingSettings"/>: the items of the temporary storage must fulfill the
/// required items; the success rate and the price follow from the settings. On success the result items are created,
/// or the referenced required items are upgraded; the other required items are consumed. On failure the required
/// items are consumed. Every mix fires the <see cref="IItemCraftedPlugIn"/>s.
/// </summary>
public class SimpleItemCraftingHandler : IItemCraftingHandler
{
    private readonly SimpleCraftingSettings settings;

    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleItemCraftingHandler"/> class.
    /// </summary>
    /// <param name="settings">The settings.</param>
    public SimpleItemCraftingHandler(SimpleCraftingSettings settings)
    {
        this.settings = settings;
    }

    /// <inheritdoc />
    public async ValueTask<(CraftingResult Result, Item? Item)> DoMixAsync(Player player, byte socketSlot)
    {
        if (this.TryGetRequiredItems(player, out var requiredItems, out var successRate) is { } error)
        {
            return (error, null);
        }

        var price = this.GetPrice(successRate, requiredItems);
        if (!player.TryRemoveMoney(price))
        {
            return (CraftingResult.NotEnoughMoney, null);
        }

        CraftingResult result;
        Item? resultItem = null;
        if (Rand.NextInt(0, 100) < successRate)
        {
            var resultItems = await this.CreateOrModifyResultItemsAsync(requiredItems, player, socketSlot, successRate).ConfigureAwait(false);
            await ConsumeAsync(player, requiredItems.Where(link => !resultItems.Intersect(link.Items).Any()), link => link.ItemRequirement.SuccessResult).ConfigureAwait(false);
            resultItem = resultItems.FirstOrDefault();
            result = CraftingResult.Success;
        }
        else
        {
            await ConsumeAsync(player, requiredItems, link => link.ItemRequirement.FailResult).ConfigureAwait(false);
            result = CraftingResult.Failed;
        }

        if (player.GameContext.PlugInManager.GetPlugInPoint<IItemCraftedPlugIn>() is { } plugIn)
        {
            await plugIn.ItemCraftedAsync(player, result).ConfigureAwait(false);
        }

        return (result, resultItem);
    }

    /// <summary>
    /// Finds the items of the temporary storage which fulfill the required items, and the success rate.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="items">The found items, per requirement.</param>
    /// <param name="successRate">The success rate in percent.</param>
    /// <returns><c>null</c> if the items fulfill the requirements; else the result which tells why not.</returns>
    public virtual CraftingResult? TryGetRequiredItems(Player player, out IList<CraftingRequiredItemLink> items, out byte successRate)
    {
        items = new List<CraftingRequiredItemLink>();
        successRate = 0;
        var storageItems = player.TemporaryStorage.Items.ToList();
        var usedItems = new HashSet<Item>();
        var rate = (int)this.settings.SuccessPercent;
        foreach (var requirement in this.settings.RequiredItems)
        {
            var found = storageItems.Where(item => !usedItems.Contains(item) && Fulfills(item, requirement)).ToList();
            var amount = found.Sum(item => item.IsStackable() ? (int)item.Durability : 1);
            if (amount < requirement.MinimumAmount)
            {
                return CraftingResult.LackingMixItems;
            }

            if (requirement.MaximumAmount > 0 && amount > requirement.MaximumAmount)
            {
                return CraftingResult.TooManyItems;
            }

            usedItems.UnionWith(found);
            rate += requirement.AddPercentage * amount;
            items.Add(new CraftingRequiredItemLink(found, requirement));
        }

        if (storageItems.Any(item => !usedItems.Contains(item)))
        {
            return CraftingResult.IncorrectMixItems;
        }

        var maximum = this.settings.MaximumSuccessPercent > 0 ? this.settings.MaximumSuccessPercent : 100;
        successRate = (byte)Math.Clamp(rate, 0, maximum);
        return null;
    }

    /// <summary>
    /// Creates the result items in the temporary storage, or upgrades the required items which a result item references.
    /// </summary>
    /// <param name="requiredItems">The required items.</param>
    /// <param name="player">The player.</param>
    /// <param name="socketSlot">The socket slot.</param>
    /// <param name="successRate">The success rate.</param>
    /// <returns>The created or upgraded items.</returns>
    protected virtual async ValueTask<List<Item>> CreateOrModifyResultItemsAsync(IList<CraftingRequiredItemLink> requiredItems, Player player, byte socketSlot, byte successRate)
    {
        var results = new List<Item>();
        var resultDefinitions = this.settings.ResultItems.ToList();
        if (this.settings.ResultItemSelect == ResultItemSelection.Any && resultDefinitions.Count > 1)
        {
            resultDefinitions = [resultDefinitions[Rand.NextInt(0, resultDefinitions.Count)]];
        }

        foreach (var resultItem in resultDefinitions)
        {
            var referenced = resultItem.Reference > 0
                ? requiredItems.FirstOrDefault(link => link.ItemRequirement.Reference == resultItem.Reference)
                : null;
            if (referenced is not null)
            {
                foreach (var item in referenced.Items)
                {
                    var maximumLevel = item.Definition?.MaximumItemLevel ?? byte.MaxValue;
                    item.Level = (byte)Math.Min(item.Level + resultItem.AddLevel, maximumLevel);
                    results.Add(item);
                }

                continue;
            }

            if (resultItem.ItemDefinition is not { } definition)
            {
                continue;
            }

            var newItem = player.PersistenceContext.CreateNew<Item>();
            newItem.Definition = definition;
            newItem.Level = (byte)Rand.NextInt(resultItem.RandomMinimumLevel, Math.Max(resultItem.RandomMinimumLevel, resultItem.RandomMaximumLevel) + 1);
            newItem.Durability = resultItem.Durability ?? (newItem.IsStackable() ? 1 : definition.Durability);
            this.AddRandomExcellentOptions(newItem, player);
            if (await player.TemporaryStorage.AddItemAsync(newItem).ConfigureAwait(false))
            {
                results.Add(newItem);
            }
            else
            {
                await player.PersistenceContext.DeleteAsync(newItem).ConfigureAwait(false);
            }
        }

        return results;
    }

    /// <summary>
    /// Gets the price of the mix: the money of the settings, plus the money per percent of the final success rate.
    /// </summary>
    /// <param name="successRate">The final success rate in percent.</param>
    /// <param name="requiredItems">The required items.</param>
    /// <returns>The price in zen.</returns>
    protected virtual int GetPrice(byte successRate, IList<CraftingRequiredItemLink> requiredItems)
        => this.settings.Money + (this.settings.MoneyPerFinalSuccessPercentage * successRate);

    /// <summary>
    /// Gives a created result item excellent options by chance: with the excellent option chance of the settings,
    /// one up to the maximum excellent option count of the settings, drawn from the options its definition offers.
    /// </summary>
    /// <param name="item">The created item.</param>
    /// <param name="player">The player.</param>
    protected virtual void AddRandomExcellentOptions(Item item, Player player)
    {
        if (this.settings.ResultItemExcellentOptionChance <= 0 || Rand.NextInt(0, 100) >= this.settings.ResultItemExcellentOptionChance)
        {
            return;
        }

        var options = item.Definition!.PossibleItemOptions.SelectMany(o => o.PossibleOptions)
            .Where(o => o.OptionType == ItemOptionTypes.Excellent).ToList();
        var count = Math.Min(options.Count, Rand.NextInt(1, Math.Max(1, (int)this.settings.ResultItemMaxExcOptionCount) + 1));
        for (var i = 0; i < count; i++)
        {
            var option = options[Rand.NextInt(0, options.Count)];
            options.Remove(option);
            var link = player.PersistenceContext.CreateNew<ItemOptionLink>();
            link.ItemOption = option;
            item.ItemOptions.Add(link);
        }
    }

    private static bool Fulfills(Item item, ItemCraftingRequiredItem requirement) =>
        (requirement.PossibleItems.Count == 0 || requirement.PossibleItems.Contains(item.Definition!))
        && item.Level >= requirement.MinimumItemLevel
        && item.Level <= requirement.MaximumItemLevel
        && requirement.RequiredItemOptions.All(optionType => item.ItemOptions.Any(option => option.ItemOption?.OptionType == optionType));

    private static async ValueTask ConsumeAsync(Player player, IEnumerable<CraftingRequiredItemLink> links, Func<CraftingRequiredItemLink, MixResult> mixResult)
    {
        foreach (var link in links.Where(link => mixResult(link) == MixResult.Delete).ToList())
        {
            foreach (var item in link.Items.ToList())
            {
                await player.TemporaryStorage.RemoveItemAsync(item).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
            }
        }
    }
}
