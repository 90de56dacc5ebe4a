using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;

namespace RENVOLOR.GameLogic.Views.PlayerShop;

/// <summary>
/// The view which shows the currencies allowed as shop prices.
/// </summary>
public interface IShowShopCurrenciesPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the currencies.
    /// </summary>
    /// <param name="priceItems">The items allowed as price.</param>
    /// <param name="coinTypes">The coin types allowed as price.</param>
    ValueTask ShowShopCurrenciesAsync(IReadOnlyList<ItemDefinition> priceItems, IReadOnlyList<CashShopCoinType> coinTypes);
}
