using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Calculates the zen price for which a merchant sells an item, from the price definition of its item definition:
/// the price of the item level in the level table, else the base price formula for the item level, else the
/// definition's value; a price scaled by quantity is multiplied by the item's amount (its durability), a price scaled
/// by durability by the share of the full durability which is left.
/// </summary>
public class ItemPriceCalculator
{
    /// <summary>
    /// Calculates the price a player pays a merchant for the item.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>The price in zen.</returns>
    /// <exception cref="ArgumentException">The item has no definition.</exception>
    /// <exception cref="InvalidOperationException">The base price formula can't be evaluated.</exception>
    /// <exception cref="OverflowException">The price doesn't fit into a <see cref="long"/>.</exception>
    public long CalculateFinalBuyingPrice(Item item)
    {
        var definition = item.Definition ?? throw new ArgumentException("The item has no definition.", nameof(item));
        var priceDefinition = definition.PriceDefinition;
        double price = definition.Value;
        if (priceDefinition?.PricePerLevel?.FirstOrDefault(p => p.Level == item.Level) is { } levelPrice)
        {
            price = levelPrice.Price;
        }
        else if (!string.IsNullOrWhiteSpace(priceDefinition?.BasePriceFormula))
        {
            try
            {
                price = FormulaEvaluator.Evaluate(priceDefinition.BasePriceFormula, item.Level);
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException($"The price formula '{priceDefinition.BasePriceFormula}' can't be evaluated.", exception);
            }
        }

        price = priceDefinition?.QuantityScaling switch
        {
            ItemPriceQuantityScaling.Quantity => price * Math.Max(1, item.Durability),
            ItemPriceQuantityScaling.Durability when definition.Durability > 0 => price * item.Durability / definition.Durability,
            _ => price,
        };

        return checked((long)Math.Round(price));
    }
}
