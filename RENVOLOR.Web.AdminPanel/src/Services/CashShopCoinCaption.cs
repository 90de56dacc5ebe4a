using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Coin type names must match Account property names, or the caption lookup fails.
/// </summary>
public static class CashShopCoinCaption
{
    /// <summary>
    /// Returns the caption of the <see cref="Account"/> property that holds
    /// the given <see cref="CashShopCoinType"/>.
    /// </summary>
    public static string Get(CashShopCoinType coinType) =>
        ModelResourceProvider.GetPropertyCaption(typeof(Account), coinType.ToString(), null);
}
