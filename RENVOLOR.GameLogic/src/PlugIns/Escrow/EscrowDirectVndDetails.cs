/*
 * Mutable record of a bank-transfer escrow deal with no logic of its own; strings default to empty
 * rather than null, and timestamps stay null until set.
 */
using System;

namespace RENVOLOR.GameLogic.PlugIns.Escrow;

public sealed class EscrowDirectVndDetails
{
    public string BankBin { get; set; } = string.Empty;

    public string BankName { get; set; } = string.Empty;

    public string BankAccountNumber { get; set; } = string.Empty;

    public string BankAccountName { get; set; } = string.Empty;

    public string PaymentReference { get; set; } = string.Empty;

    public bool WebhookVerified { get; set; }

    public string WebhookSecret { get; set; } = string.Empty;

    public string WebhookNote { get; set; } = string.Empty;

    public long SellerBondCoins { get; set; }

    /// <summary>
    /// The bond and fee currencies each default to WCoinC on their own, so changing one leaves the
    /// other as it is.
    /// </summary>
    public EscrowCurrency SellerBondCurrency { get; set; } = EscrowCurrency.WCoinC;

    public bool BondReleased { get; set; }

    public bool BondForfeited { get; set; }

    public long ServiceFeeCoins { get; set; }

    public EscrowCurrency ServiceFeeCurrency { get; set; } = EscrowCurrency.WCoinC;

    /// <summary>
    /// An unset step is null, so callers can check HasValue.
    /// </summary>
    public DateTime? ReservedAtUtc { get; set; }

    public DateTime? PaymentDeadlineUtc { get; set; }

    /// <summary>
    /// Stored as separate text, not computed from PaymentDeadlineUtc; callers keep both in step.
    /// </summary>
    public string PaymentDeadlineSydney { get; set; } = string.Empty;

    public bool ExtendedOnce { get; set; }

    public DateTime? BuyerMarkedPaidAtUtc { get; set; }

    public string BuyerNote { get; set; } = string.Empty;

    public string ReceiptMime { get; set; } = string.Empty;

    /// <summary>
    /// Receipt content is Base64 text, with its type held in ReceiptMime.
    /// </summary>
    public string ReceiptBase64 { get; set; } = string.Empty;

    public DateTime? DisputeOpenedAtUtc { get; set; }

    public string DisputeOpenedBy { get; set; } = string.Empty;

    public string DisputeReason { get; set; } = string.Empty;

    public string DisputeResolution { get; set; } = string.Empty;
}
