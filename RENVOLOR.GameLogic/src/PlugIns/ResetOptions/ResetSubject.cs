using RENVOLOR.DataModel.Configuration;
using System;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

/// <summary>
/// Whoever is resetting: a player, an offline character, or a delegated character the
/// server resets for. The caller reads the character's level and the wallet; the engine
/// gates and applies, without knowing how the values were obtained, so the same code
/// serves all three paths.
/// </summary>
public sealed class ResetSubject
{
    /// <summary>
    /// Used to fetch the stored record and matched ordinally against ranking entries, so it must be
    /// the id the store and rankings use.
    /// </summary>
    public string CharacterId { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public string Login { get; set; } = string.Empty;

    public int Class { get; set; }

    public int Level { get; set; }

    public int Resets { get; set; }

    public long Zen { get; set; }

    /// <summary>The shop currencies, already split by coin type.</summary>
    public IReadOnlyDictionary<CashShopCoinType, int> Coins { get; set; } = new Dictionary<CashShopCoinType, int>();

    /// <summary>
    /// Raw level; the engine's IsVip decides whether it counts.
    /// </summary>
    public int VipLevel { get; set; }

    /// <summary>Returns how many of an item the inventory already holds.</summary>
    public Func<ResetItemCost, int>? CountItems { get; set; }
}
