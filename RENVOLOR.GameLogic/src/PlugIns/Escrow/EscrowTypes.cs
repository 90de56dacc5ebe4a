/*
 * Holds the escrow settings object and the stored contract record. The configuration groups
 * settings for in-game escrow, direct VND, host VND and trade credit. A contract carries the
 * parties, the escrowed items, zen and jewels, the price and fee figures, and optional VND
 * details. WithoutOtherLogins derives a per-viewer copy of a contract that hides the other
 * parties' login names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// No property has an initializer, so a new instance has every flag false, every number zero, and
/// the strings and lists null until whatever loads the configuration sets them.
/// </summary>
public sealed class EscrowConfiguration
{
    public bool Enabled { get; set; }
    public string FileName { get; set; }
    public string JewelBankFileName { get; set; }
    public string ActivityLogFileName { get; set; }
    public double FeePercent { get; set; }
    public long MinFee { get; set; }
    public long MaxFee { get; set; }
    public EscrowFeePayer FeePayer { get; set; }
    public List<EscrowCurrency> AllowedCurrencies { get; set; }
    public int MaxOpenContractsPerAccount { get; set; }
    public int DefaultDeadlineHours { get; set; }
    public int MaxDeadlineHours { get; set; }
    public List<string> BannedItems { get; set; }
    public int MinAccountAgeDays { get; set; }
    public int PostEscrowTradeCooldownHours { get; set; }
    public bool RequireSecondPassword { get; set; }
    public long HighValueThresholdCoins { get; set; }
    public long HighValueThresholdZen { get; set; }
    public long HighValueThresholdJewels { get; set; }

    /// <summary>
    /// The DirectVnd, HostVnd and TradeCredit groups each pair an Enabled flag with a
    /// ComplianceAcknowledged flag, and both flags are false by default.
    /// </summary>
    public bool DirectVndEnabled { get; set; }
    public bool DirectVndComplianceAcknowledged { get; set; }
    public int DirectVndPaymentWindowMinutes { get; set; }
    public int DirectVndExtendMinutes { get; set; }
    public int DirectVndAutoDisputeHours { get; set; }
    public EscrowCurrency DirectVndServiceFeeCurrency { get; set; }
    public long DirectVndServiceFeeCoins { get; set; }
    public double DirectVndServiceFeePercent { get; set; }
    public EscrowFeePayer DirectVndFeePayer { get; set; }
    public int DirectVndMaxSellerBondCoins { get; set; }
    public int DirectVndMaxReceiptBytes { get; set; }

    public bool HostVndEnabled { get; set; }
    public bool HostVndComplianceAcknowledged { get; set; }
    public string HostVndBankBin { get; set; }
    public string HostVndBankName { get; set; }
    public string HostVndBankAccountNumber { get; set; }
    public string HostVndBankAccountName { get; set; }
    public double HostVndFeePercent { get; set; }
    public long HostVndMinFeeVnd { get; set; }
    public long HostVndMaxFeeVnd { get; set; }
    public int HostVndPaymentWindowMinutes { get; set; }
    public int HostVndPayoutDays { get; set; }
    public int HostVndDisputeWindowHours { get; set; }

    public bool TradeCreditEnabled { get; set; }
    public bool TradeCreditComplianceAcknowledged { get; set; }
    public long TradeCreditVndPerUnit { get; set; }
    public int TradeCreditToCoinRate { get; set; }
    public int TradeCreditCashOutHoldHours { get; set; }
    public double TradeCreditCashOutFeePercent { get; set; }
    public long TradeCreditCashOutMinFeeUnits { get; set; }
    public long TradeCreditCashOutDailyLimitUnits { get; set; }
    public long TradeCreditCashOutMonthlyLimitUnits { get; set; }
}

/// <summary>
/// String properties start empty and both lists start empty, so a fresh contract needs no null
/// checks for them. Mode starts as InGame and PriceCurrency as WCoinC, while ClosedAtUtc,
/// DirectVnd, HostVnd and both scope strings start null.
/// </summary>
public sealed class EscrowContract
{
    public string ContractId { get; set; } = string.Empty;
    public EscrowContractStatus Status { get; set; }
    public string Mode { get; set; } = "InGame";
    public DateTime CreatedAtUtc { get; set; }
    public string CreatedAtSydney { get; set; } = string.Empty;
    public DateTime ExpiresAtUtc { get; set; }
    public string ExpiresAtSydney { get; set; } = string.Empty;
    public DateTime? ClosedAtUtc { get; set; }
    public string SellerLogin { get; set; } = string.Empty;
    public string SellerCharacter { get; set; } = string.Empty;
    public string TargetBuyer { get; set; } = string.Empty;
    public string AcceptedByLogin { get; set; } = string.Empty;
    public string AcceptedByCharacter { get; set; } = string.Empty;
    public List<EscrowItemSnapshot> Items { get; set; } = new();
    public long EscrowedZen { get; set; }
    public List<EscrowJewelLine> EscrowedJewels { get; set; } = new();
    public EscrowCurrency PriceCurrency { get; set; } = EscrowCurrency.WCoinC;
    public long PriceAmount { get; set; }
    public EscrowFeePayer FeePayer { get; set; }
    public long FeeAmount { get; set; }
    public long BuyerTotalDebit { get; set; }
    public long NetSellerProceeds { get; set; }
    public string Note { get; set; } = string.Empty;
    public string AdminReason { get; set; } = string.Empty;
    public bool FrozenByAdmin { get; set; }
    public EscrowDirectVndDetails DirectVnd { get; set; }
    public EscrowHostVndDetails HostVnd { get; set; }
    public string CompletedAttemptScope { get; set; }
    public string CompletedCreateScope { get; set; }

    /// <summary>
    /// The copy is shallow: Items, EscrowedJewels, DirectVnd and HostVnd still point to the
    /// original's objects, so changing them through the copy changes the contract itself. Both
    /// scope strings are always cleared. Login names are compared without regard to case, so a
    /// seller viewing as "alice" keeps "Alice" in SellerLogin, while AcceptedByLogin is blanked
    /// unless it also matches. Character names and TargetBuyer stay visible.
    /// </summary>
    public EscrowContract WithoutOtherLogins(string viewerLogin)
    {
        EscrowContract copy = (EscrowContract)MemberwiseClone();
        copy.CompletedAttemptScope = null;
        copy.CompletedCreateScope = null;
        if (!string.Equals(SellerLogin, viewerLogin, StringComparison.OrdinalIgnoreCase))
            copy.SellerLogin = string.Empty;
        if (!string.Equals(AcceptedByLogin, viewerLogin, StringComparison.OrdinalIgnoreCase))
            copy.AcceptedByLogin = string.Empty;
        return copy;
    }
}
