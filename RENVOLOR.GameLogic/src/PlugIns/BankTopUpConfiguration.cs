using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Properties;

namespace RENVOLOR.GameLogic.PlugIns;

public class BankTopUpConfiguration
{
    [Display(Name = nameof(PlugInResources.BankTopUpConfiguration_CoinType_Caption), Description = nameof(PlugInResources.BankTopUpConfiguration_CoinType_Description), ResourceType = typeof(PlugInResources))]
    public CashShopCoinType CoinType { get; set; }

    [Display(Name = nameof(PlugInResources.BankTopUpConfiguration_AccountName_Caption), Description = nameof(PlugInResources.BankTopUpConfiguration_AccountName_Description), ResourceType = typeof(PlugInResources))]
    [StringLength(80)]
    public string AccountName { get; set; } = string.Empty;

    /// <summary>The accounts the top-up page offers, as many as needed, mixing banks freely.</summary>
    [Display(Name = "Bank accounts", Description = "The accounts players see on the top-up page (any VietQR bank).")]
    public List<BankTopUpAccount> Accounts { get; set; } = new();

    /// <summary>The accounts players can actually see: complete ones the admin left active.</summary>
    public List<BankTopUpAccount> UsableAccounts()
    {
        // Once the list holds any entry, the legacy fields are ignored, even if no entry is usable
        // and the result is empty.
        if (Accounts.Count > 0) return Accounts.Where(a => a.IsUsable).ToList();

        // No list yet, so old configs keep working without anyone doing anything.
        var legacy = new List<BankTopUpAccount>();
        // Each non-blank legacy field becomes an account with the fixed BIN paired with that
        // field; its Holder stays empty, so HolderOf uses AccountName.
        if (TechcombankAccount.Trim().Length > 0) legacy.Add(new BankTopUpAccount { Bin = "970407", Number = TechcombankAccount.Trim() });
        if (VietcombankAccount.Trim().Length > 0) legacy.Add(new BankTopUpAccount { Bin = "970436", Number = VietcombankAccount.Trim() });
        return legacy;
    }

    /// <summary>Moves the legacy two-account settings into the list and clears them, once.</summary>
    public void MigrateLegacyAccounts()
    {
        // The list is filled only when empty; the legacy fields are cleared either way, so a
        // second call changes nothing.
        if (Accounts.Count == 0) Accounts = UsableAccounts();
        TechcombankAccount = string.Empty;
        VietcombankAccount = string.Empty;
    }

    /// <summary>The account name, with the account's own holder winning when it has one.</summary>
    public string HolderOf(BankTopUpAccount account)
    {
        // A blank holder counts as none; the result can still be empty when AccountName is blank
        // too.
        return account.Holder.Trim().Length > 0 ? account.Holder.Trim() : AccountName.Trim();
    }

    /// <summary>No longer shown, kept so a config file that still has it does not fail to load.</summary>
    [ScaffoldColumn(false)]
    [Display(Name = nameof(PlugInResources.BankTopUpConfiguration_TechcombankAccount_Caption), Description = nameof(PlugInResources.BankTopUpConfiguration_TechcombankAccount_Description), ResourceType = typeof(PlugInResources))]
    [StringLength(30)]
    public string TechcombankAccount { get; set; } = string.Empty;

    /// <summary>No longer shown, kept so a config file that still has it does not fail to load.</summary>
    [ScaffoldColumn(false)]
    [Display(Name = nameof(PlugInResources.BankTopUpConfiguration_VietcombankAccount_Caption), Description = nameof(PlugInResources.BankTopUpConfiguration_VietcombankAccount_Description), ResourceType = typeof(PlugInResources))]
    [StringLength(30)]
    public string VietcombankAccount { get; set; } = string.Empty;

    [Display(Name = nameof(PlugInResources.BankTopUpConfiguration_VndPerCoin_Caption), Description = nameof(PlugInResources.BankTopUpConfiguration_VndPerCoin_Description), ResourceType = typeof(PlugInResources))]
    [Range(1, 10000000)]
    public int VndPerCoin { get; set; } = 100;

    /// <summary>
    /// With the defaults, the 10000 minimum at 100 per coin comes to 100 coins.
    /// </summary>
    [Display(Name = nameof(PlugInResources.BankTopUpConfiguration_MinimumVnd_Caption), Description = nameof(PlugInResources.BankTopUpConfiguration_MinimumVnd_Description), ResourceType = typeof(PlugInResources))]
    [Range(1000, 100000000)]
    public int MinimumVnd { get; set; } = 10000;

    /// <summary>
    /// Letters and digits only, 2 to 10 characters; the default is 8.
    /// </summary>
    [Display(Name = nameof(PlugInResources.BankTopUpConfiguration_TransferPrefix_Caption), Description = nameof(PlugInResources.BankTopUpConfiguration_TransferPrefix_Description), ResourceType = typeof(PlugInResources))]
    [StringLength(10, MinimumLength = 2)]
    [RegularExpression("^[A-Za-z0-9]+$")]
    public string TransferPrefix { get; set; } = "RENVOLOR";

    [Display(Name = nameof(PlugInResources.BankTopUpConfiguration_CassoSecureToken_Caption), Description = nameof(PlugInResources.BankTopUpConfiguration_CassoSecureToken_Description), ResourceType = typeof(PlugInResources))]
    [StringLength(200)]
    public string CassoSecureToken { get; set; } = string.Empty;

    [Display(Name = nameof(PlugInResources.BankTopUpConfiguration_SepayApiKey_Caption), Description = nameof(PlugInResources.BankTopUpConfiguration_SepayApiKey_Description), ResourceType = typeof(PlugInResources))]
    [StringLength(200)]
    public string SepayApiKey { get; set; } = string.Empty;
}
