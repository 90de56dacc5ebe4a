using System.Collections.Generic;
using RENVOLOR.DataModel.Configuration.Items;

namespace RENVOLOR.GameLogic.PlayerShopCurrencies;

/// <summary>
/// Represents the specific configuration of the player shop currencies feature.
/// </summary>
public class PlayerShopCurrenciesConfiguration
{
    /// <summary>
    /// Represents the default maximum amount allowed for an item in the player shop.
    /// </summary>
    internal const int DefaultMaximumItemAmount = 1000;

    /// <summary>
    /// Represents the default maximum amount of coins allowed in a player's shop currency balance.
    /// </summary>
    internal const int DefaultMaximumCoinAmount = 1000000;

    /// <summary>
    /// Gets or sets a value indicating whether WCoinC purchases are allowed in the shop.
    /// </summary>
    public bool IsWCoinCAllowed { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether WCoinP purchases are allowed in the shop.
    /// </summary>
    public bool IsWCoinPAllowed { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether Goblin Points are allowed for purchases.
    /// </summary>
    public bool IsGoblinPointsAllowed { get; set; }

    /// <summary>
    /// Gets or sets the collection of items that can be used as price currency by the player shop.
    /// </summary>
    public ICollection<ItemDefinition> PriceItems { get; set; } = new List<ItemDefinition>();

    /// <summary>
    /// Gets or sets the maximum allowed amount per item in the player shop.
    /// </summary>
    /// <remarks>The default value is 1000.</remarks>
    public int MaximumItemAmount { get; set; } = DefaultMaximumItemAmount;

    /// <summary>
    /// Gets or sets the maximum allowed coin amount for a player shop's currency balance.
    /// </summary>
    /// <remarks>The default value is 1000000.</remarks>
    public int MaximumCoinAmount { get; set; } = DefaultMaximumCoinAmount;
}
