/*
 * Records for a trade-credit ledger and escrow webhooks: nonce entries, per-account balances,
 * cash-out requests, ledger entries, proceed lots and reconciliation reports.
 * TradeCreditAccountState derives its spendable and cash-out amounts from its general balance and
 * its proceed lots. The reconciliation report derives its variance from actual against expected
 * circulating units. Identifier properties default to fresh random values, so each new instance
 * gets one unless it is set.
 */
namespace RENVOLOR.GameLogic.PlugIns.Escrow;

public sealed class EscrowWebhookNonceEntry
{
    public string ContractId { get; set; } = string.Empty;

    public string Nonce { get; set; } = string.Empty;

    public long TimestampUnix { get; set; }

    public DateTime RecordedAtUtc { get; set; }
}

public sealed class TradeCreditAccountState
{
    public string LoginName { get; set; } = string.Empty;

    public long GeneralUnits { get; set; }

    public long LockedCashOutUnits { get; set; }

    public bool BankLocked { get; set; }

    public DateTime? BankVerifiedAtUtc { get; set; }

    public List<TradeCreditProceedLot> ProceedLots { get; set; } = [];

    // Bank account captured at bank-verification time.

    public string VerifiedBankBin { get; set; } = string.Empty;

    public string VerifiedBankName { get; set; } = string.Empty;

    public string VerifiedBankAccountNumber { get; set; } = string.Empty;

    public string VerifiedBankAccountName { get; set; } = string.Empty;

    /// <summary>
    /// Negative amounts count as zero: GeneralUnits of -5 with lots holding 30 and -2 remaining
    /// give 30 spendable units.
    /// </summary>
    public long SpendableUnits => Math.Max(0, GeneralUnits)
        + ProceedLots.Sum(l => Math.Max(0, l.RemainingUnits));

    /// <summary>
    /// Only lots that still have units and whose eligibility time has passed count; general units
    /// and LockedCashOutUnits are not included.
    /// </summary>
    public long EligibleCashOutUnits(DateTime utcNow) => ProceedLots
        .Where(l => l.RemainingUnits > 0 && utcNow >= l.EligibleAtUtc)
        .Sum(l => l.RemainingUnits);
}

public sealed class TradeCreditCashOutRequest
{
    /// <summary>
    /// A TC- prefix followed by the first 8 hex digits of a new Guid, upper-cased, so ids are short
    /// and not guaranteed unique.
    /// </summary>
    public string RequestId { get; set; } =
        "TC-" + Guid.NewGuid().ToString("N")[..8].ToUpperInvariant();

    public string AccountLogin { get; set; } = string.Empty;

    public long GrossUnits { get; set; }

    public long FeeUnits { get; set; }

    public long NetUnits { get; set; }

    public long NetVnd { get; set; }

    public string BankBin { get; set; } = string.Empty;

    public string BankName { get; set; } = string.Empty;

    public string BankAccountNumber { get; set; } = string.Empty;

    public string BankAccountName { get; set; } = string.Empty;

    /// <summary>
    /// Status is free text that starts as Queued; nothing here restricts its values.
    /// </summary>
    public string Status { get; set; } = "Queued";

    public DateTime CreatedAtUtc { get; set; }

    public string CreatedAtSydney { get; set; } = string.Empty;

    public DateTime? PaidAtUtc { get; set; }

    public string PayoutReference { get; set; } = string.Empty;
}

public sealed class TradeCreditLedgerEntry
{
    /// <summary>
    /// The first 12 hex digits of a new Guid, lower-case, with no prefix.
    /// </summary>
    public string EntryId { get; set; } = Guid.NewGuid().ToString("N")[..12];

    public string AccountLogin { get; set; } = string.Empty;

    public string Kind { get; set; } = string.Empty;

    public string Reference { get; set; } = string.Empty;

    public long Units { get; set; }

    public long VndAmount { get; set; }

    public DateTime TimestampUtc { get; set; }

    public string TimestampSydney { get; set; } = string.Empty;

    public string Note { get; set; } = string.Empty;
}

public sealed class TradeCreditProceedLot
{
    public string LotId { get; set; } = Guid.NewGuid().ToString("N")[..12];

    public string ContractId { get; set; } = string.Empty;

    public long OriginalUnits { get; set; }

    public long RemainingUnits { get; set; }

    public DateTime EarnedAtUtc { get; set; }

    public DateTime EligibleAtUtc { get; set; }
}

public sealed class TradeCreditReconciliationReport
{
    public DateTime CheckedAtUtc { get; set; }

    public string CheckedAtSydney { get; set; } = string.Empty;

    public long ActualCirculatingUnits { get; set; }

    public long ExpectedCirculatingUnits { get; set; }

    /// <summary>
    /// Positive when more units circulate than expected; IsBalanced is true only when this is
    /// exactly zero.
    /// </summary>
    public long VarianceUnits => ActualCirculatingUnits - ExpectedCirculatingUnits;

    public long TotalTopUpUnits { get; set; }

    public long TotalConvertedToCoinsUnits { get; set; }

    public long TotalCashOutPaidUnits { get; set; }

    public long TotalFeeUnits { get; set; }

    public long PendingCashOutUnits { get; set; }

    public bool IsBalanced => VarianceUnits == 0;
}
