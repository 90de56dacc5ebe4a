/*
 * Holds the multi-vault settings: how many vaults an account starts with, the cap per account, the
 * extra vaults for VIP, the price and coin type of buying one more vault, and the name of a state
 * file.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

/// <summary>
/// Multi-vault and vault-expansion definitions.
/// </summary>
public sealed class MultiVaultConfiguration
{
    public bool Enabled { get; set; } = true;

    [Range(1, 20)]
    public int DefaultVaultCount { get; set; } = 2;

    [Range(1, 30)]
    public int MaxVaultsPerAccount { get; set; } = 5;

    [Range(0, 20)]
    public int VipExtraVaults { get; set; } = 1;

    [Range(0, 1000000)]
    public int PurchaseExtraVaultCost { get; set; } = 200;

    public CashShopCoinType PurchaseCoinType { get; set; }

    [StringLength(260)]
    public string FileName { get; set; } = "renvolor-state.json";
}
