using System.Text;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;

namespace RENVOLOR.GameLogic.PlayerShopCurrencies;

/// <summary>
/// Represents the price of a shop product using either an item or Account coins.
/// </summary>
public readonly record struct ShopPrice(int Amount, ItemDefinition? PriceItem = null, CashShopCoinType? CoinType = null)
{
    /// <summary>
    /// Gets the canonical kind of this price.
    /// </summary>
    public ShopPriceKind Kind
    {
        get
        {
            // The item is checked first, so a price with both an item and a coin type counts as
            // Item. With neither set, it is Zen.
            if (PriceItem is not null)
            {
                return ShopPriceKind.Item;
            }

            if (CoinType is not null)
            {
                return ShopPriceKind.AccountCoin;
            }

            return ShopPriceKind.Zen;
        }
    }
    
    /// <summary>
    /// Determines whether both prices use the same currency.
    /// </summary>
    /// <remarks>
    /// Price items are compared by their group and number.
    /// </remarks>
    public bool HasSameCurrency(ShopPrice other)
        => Kind == other.Kind
           && CoinType == other.CoinType
           && HasSamePriceItem(PriceItem, other.PriceItem);
    
    internal static bool HasSamePriceItem(ItemDefinition? left, ItemDefinition? right)
    {
        // Two missing items match. One missing and one present never do.
        if (left is null || right is null)
        {
            return left is null && right is null;
        }

        // Items are compared by group and number, not by reference, so separate definition
        // instances of the same item count as one currency.
        return left.Group == right.Group
               && left.Number == right.Number;
    }
    
    /// <inheritdoc/>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();

        builder.Append(nameof(ShopPrice));
        builder.Append(" { ");

        // PrintMembers always returns true. Amount 5 with no item or coin prints "ShopPrice {
        // Amount = 5, PriceItem = , CoinType = , Kind = Zen }".
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }
    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append($"{nameof(Amount)} = ");
        builder.Append(Amount.ToString());
        builder.Append(", ");
        builder.Append($"{nameof(PriceItem)} = ");
        builder.Append(PriceItem);
        builder.Append(", ");
        builder.Append($"{nameof(CoinType)} = ");
        builder.Append(CoinType.ToString());
        builder.Append(", ");
        builder.Append($"{nameof(Kind)} = ");
        builder.Append(Kind.ToString());
        return true;
    }
} 
