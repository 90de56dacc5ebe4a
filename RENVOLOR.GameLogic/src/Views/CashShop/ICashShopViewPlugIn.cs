using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.Views.CashShop;

/// <summary>
/// The view of the cash shop.
/// </summary>
public interface ICashShopViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the coin balances.
    /// </summary>
    /// <param name="account">The account whose points are shown.</param>
    ValueTask ShowPointsAsync(Account account);

    /// <summary>
    /// Shows the versions of the shop data.
    /// </summary>
    /// <param name="configuration">The cash shop configuration.</param>
    ValueTask ShowVersionsAsync(CashShopConfiguration configuration);
}
