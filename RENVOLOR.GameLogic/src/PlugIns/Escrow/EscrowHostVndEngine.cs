/*
 * Runs the operator-hosted VND escrow flow on a shared EscrowStore, with every state change made
 * inside a _store.Mutate lambda over the stored data. A seller creates an Open contract holding
 * goods and a VND price, and a buyer reserves it, which starts a short payment window. The
 * operator then confirms the bank transfer by its reference, which completes the contract,
 * delivers the goods and queues a seller payout behind a dispute window. Disputes, admin rulings,
 * payout and refund marking, and a periodic timeout sweep move the contract and its PayoutStatus
 * string between Queued, Disputed, Paid, RefundOwed, Refunded and None.
 */
using System.Collections.Concurrent;
using System.Text.RegularExpressions;

namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// Host VND mode: fixed fee run by the game operator. Buyer pays via QR with
/// a structured reference; operator confirms payment, the escrowed goods are
/// released to the buyer, then the host payout is queued for manual bank
/// transfer. Late payments and paid disputes that go against the seller are
/// flagged as a VND refund owed to the buyer for an admin to settle.
/// </summary>
public sealed partial class EscrowHostVndEngine
{
    /// <summary>
    /// Stamped on each contract this engine creates and on each fee ledger entry it writes.
    /// </summary>
    public const string ModeName = "HostVnd";

    /// Upper bound on the number of contract-closed fee ledger entries kept
    /// in durable storage. The ledger is append-only audit data; once more
    /// than this many entries accumulate across all modes, the oldest entries
    /// are dropped so storage can't grow unbounded over a server's lifetime.
    private const int MaxFeeLedgerEntries = 500;

    /// <summary>
    /// Falls back to a freshly constructed configuration when null, so every check below reads
    /// whatever defaults that type carries.
    /// </summary>
    private readonly EscrowConfiguration _cfg;
    /// <summary>
    /// All contract, ledger, delivery and reputation data lives here; unlike the configuration, a
    /// null store is rejected at construction.
    /// </summary>
    private readonly EscrowStore _store;

    public EscrowHostVndEngine(EscrowConfiguration configuration, EscrowStore store)
    {
        _cfg = configuration ?? new EscrowConfiguration();
        _store = store ?? throw new ArgumentNullException(nameof(store));
    }

    /// <summary>
    /// All three flags must be true. The null pattern also fails a null configuration, so every
    /// public entry point that calls this turns away a null config rather than throwing.
    /// </summary>
    public static bool IsCompliantAndEnabled(EscrowConfiguration cfg)
        => cfg is { Enabled: true, HostVndEnabled: true, HostVndComplianceAcknowledged: true };

    /// <summary>
    /// Returns the fee taken from the seller and the remainder paid out; the two always sum to
    /// priceVnd when the price is positive. A zero or negative price, or a non-positive percent,
    /// gives no fee and a net of the price floored at zero.
    /// </summary>
    public static (long Fee, long NetSeller) ComputeHostFeeVnd(EscrowConfiguration cfg, long priceVnd)
    {
        ArgumentNullException.ThrowIfNull(cfg);
        if (priceVnd <= 0 || cfg.HostVndFeePercent <= 0)
            return (0, Math.Max(0, priceVnd));

        // The fee percentage can't exceed 25% — a hard guard in addition to the
        // configured cap.
        var pct = Math.Clamp(cfg.HostVndFeePercent, 0, 25);
        // The fee is rounded half away from zero, so 5% of 12,345 (617.25) becomes 617, while 5%
        // of 12,350 (617.5) becomes 618.
        var fee = (long)Math.Round(priceVnd * (pct / 100d), MidpointRounding.AwayFromZero);
        // The minimum fee is applied before the maximum, so a configured maximum below the minimum
        // wins. Example: price 200,000 at 5% gives 10,000; with a 15,000 minimum the fee rises to
        // 15,000 and the net is 185,000.
        if (fee < cfg.HostVndMinFeeVnd) fee = cfg.HostVndMinFeeVnd;
        if (cfg.HostVndMaxFeeVnd > 0 && fee > cfg.HostVndMaxFeeVnd) fee = cfg.HostVndMaxFeeVnd;
        // Keeps the fee within the price, so a small price with a large minimum fee gives fee
        // equal to price and a seller net of zero.
        fee = Math.Clamp(fee, 0, priceVnd);
        return (fee, priceVnd - fee);
    }

    /// <summary>
    /// The hyphen is optional and case is ignored. "renvolorab12" and "RENVOLOR-ab12" both become
    /// "RENVOLOR-AB12". Only the first match counts, and at most 16 code characters are taken.
    /// Returns "" when nothing matches.
    /// </summary>
    public static string ExtractRenvolorReference(string description)
    {
        // Null, empty and whitespace-only descriptions short-circuit here without running the
        // regex.
        if (string.IsNullOrWhiteSpace(description)) return string.Empty;
        // The pattern has no word boundaries, so the prefix can sit inside longer text, and fewer
        // than four code characters after it gives no match.
        var match = RenvolorRefRegex().Match(description);
        if (!match.Success) return string.Empty;
        // Upper-casing plus the fixed prefix gives one canonical form, so a reference typed
        // without the hyphen or in lower case compares equal to the stored PaymentReference.
        var raw = match.Groups["code"].Value.ToUpperInvariant();
        return "RENVOLOR-" + raw;
    }

    /// <summary>
    /// Redact seller bank + host payout reference for non-participants and non-admins.
    /// </summary>
    public static EscrowContract ProjectForViewer(EscrowContract contract, string? viewerLogin, bool isAdmin = false)
    {
        // Contracts without host VND details come back as the same instance, unredacted.
        if (contract.HostVnd == null) return contract;

        // A null or blank viewer is neither seller nor buyer, so without isAdmin it sees none of
        // the redacted fields.
        var isSeller = !string.IsNullOrWhiteSpace(viewerLogin)
                       && string.Equals(contract.SellerLogin, viewerLogin, StringComparison.OrdinalIgnoreCase);
        var isBuyer = !string.IsNullOrWhiteSpace(viewerLogin)
                      && string.Equals(contract.AcceptedByLogin, viewerLogin, StringComparison.OrdinalIgnoreCase);
        var canSeeSeller = isAdmin || isSeller;
        // The buyer may see the host account and payment reference it must pay into, but not the
        // seller's account; bank names stay visible to all viewers.
        var canSeePayment = isAdmin || isSeller || isBuyer;

        // The copy is a new object, but Items and EscrowedJewels are assigned by reference and so
        // share the original lists. Details not listed here, such as superseded references and
        // refund data, take the defaults of a new EscrowHostVndDetails.
        return new EscrowContract
        {
            ContractId = contract.ContractId,
            Mode = contract.Mode,
            Status = contract.Status,
            CreatedAtUtc = contract.CreatedAtUtc,
            CreatedAtSydney = contract.CreatedAtSydney,
            ExpiresAtUtc = contract.ExpiresAtUtc,
            ExpiresAtSydney = contract.ExpiresAtSydney,
            ClosedAtUtc = contract.ClosedAtUtc,
            SellerLogin = contract.SellerLogin,
            SellerCharacter = contract.SellerCharacter,
            TargetBuyer = contract.TargetBuyer,
            AcceptedByLogin = contract.AcceptedByLogin,
            AcceptedByCharacter = contract.AcceptedByCharacter,
            Items = contract.Items,
            EscrowedZen = contract.EscrowedZen,
            EscrowedJewels = contract.EscrowedJewels,
            PriceCurrency = contract.PriceCurrency,
            PriceAmount = contract.PriceAmount,
            FeePayer = contract.FeePayer,
            FeeAmount = contract.FeeAmount,
            BuyerTotalDebit = contract.BuyerTotalDebit,
            NetSellerProceeds = contract.NetSellerProceeds,
            Note = contract.Note,
            FrozenByAdmin = contract.FrozenByAdmin,
            AdminReason = contract.AdminReason,
            HostVnd = new EscrowHostVndDetails
            {
                SellerBankBin = canSeeSeller ? contract.HostVnd.SellerBankBin : string.Empty,
                SellerBankName = contract.HostVnd.SellerBankName,
                SellerBankAccountNumber = canSeeSeller ? contract.HostVnd.SellerBankAccountNumber : string.Empty,
                SellerBankAccountName = canSeeSeller ? contract.HostVnd.SellerBankAccountName : string.Empty,
                HostBankBin = canSeePayment ? contract.HostVnd.HostBankBin : string.Empty,
                HostBankName = contract.HostVnd.HostBankName,
                HostBankAccountNumber = canSeePayment ? contract.HostVnd.HostBankAccountNumber : string.Empty,
                HostBankAccountName = canSeePayment ? contract.HostVnd.HostBankAccountName : string.Empty,
                PaymentReference = canSeePayment ? contract.HostVnd.PaymentReference : string.Empty,
                ReservedAtUtc = contract.HostVnd.ReservedAtUtc,
                PaymentDeadlineUtc = contract.HostVnd.PaymentDeadlineUtc,
                PaymentDeadlineSydney = contract.HostVnd.PaymentDeadlineSydney,
                PaymentTxId = contract.HostVnd.PaymentTxId,
                PaidAtUtc = contract.HostVnd.PaidAtUtc,
                DisputeWindowEndsUtc = contract.HostVnd.DisputeWindowEndsUtc,
                PayoutDueAtUtc = contract.HostVnd.PayoutDueAtUtc,
                PayoutDueAtSydney = contract.HostVnd.PayoutDueAtSydney,
                PayoutStatus = contract.HostVnd.PayoutStatus,
                HostFeeVnd = contract.HostVnd.HostFeeVnd,
                NetSellerPayoutVnd = contract.HostVnd.NetSellerPayoutVnd,
                PayoutPaidAtUtc = contract.HostVnd.PayoutPaidAtUtc,
                PayoutReference = contract.HostVnd.PayoutReference,
                DisputeReason = contract.HostVnd.DisputeReason,
                DisputeResolution = contract.HostVnd.DisputeResolution,
            },
        };
    }

    /// <summary>
    /// Validates the listing and, if it passes, inserts a new Open contract; the first element of
    /// the result is "Ok" or an error code, and the contract is null on every error. Cheap argument
    /// checks run first, and only the open-contract limit is checked inside the store mutation
    /// against current data.
    /// </summary>
    public (string Error, EscrowContract? Contract) CreateHostVndContract(
        string sellerLogin,
        string sellerCharacter,
        string targetBuyer,
        IReadOnlyList<EscrowItemSnapshot> items,
        long escrowedZen,
        IReadOnlyList<EscrowJewelLine>? escrowedJewels,
        long priceVnd,
        string sellerBankBin,
        string sellerBankName,
        string sellerBankAccountNumber,
        string sellerBankAccountName,
        int deadlineHours,
        bool confirmHighValue,
        DateTime utcNow)
    {
        if (!IsCompliantAndEnabled(_cfg))
            return ("HostVndDisabledOrUnacknowledged", null);
        if (string.IsNullOrWhiteSpace(sellerLogin))
            return ("NotAuthenticated", null);
        // Prices under 1,000 VND are rejected outright, before the fee is computed.
        if (priceVnd < 1_000)
            return ("InvalidVndPrice", null);
        if (string.IsNullOrWhiteSpace(sellerBankBin)
            || string.IsNullOrWhiteSpace(sellerBankAccountNumber)
            || string.IsNullOrWhiteSpace(sellerBankAccountName))
            return ("MissingBankDetails", null);
        // Without a configured host account number the buyer would have nowhere to pay, so
        // creation is refused.
        if (string.IsNullOrWhiteSpace(_cfg.HostVndBankAccountNumber))
            return ("HostBankNotConfigured", null);

        var itemList = items?.ToList() ?? new List<EscrowItemSnapshot>();
        // Jewel lines with zero or negative quantity are dropped before the empty-goods check, so
        // a listing made only of such lines counts as empty.
        var jewelList = escrowedJewels?.Where(j => j.Quantity > 0).ToList() ?? new List<EscrowJewelLine>();
        if (itemList.Count == 0 && escrowedZen <= 0 && jewelList.Count == 0)
            return ("EmptyGoods", null);
        foreach (var snapshot in itemList)
        {
            // A single banned item rejects the whole listing.
            if (EscrowEngine.IsBannedItem(_cfg, snapshot.Group, snapshot.Number, snapshot.NameEn))
                return ("BannedItem", null);
        }

        var trimmedBuyer = (targetBuyer ?? string.Empty).Trim();
        // The target is compared against both the seller's login and character name,
        // case-insensitively; a blank target matches neither unless the seller values are blank
        // too.
        if (string.Equals(trimmedBuyer, sellerLogin, StringComparison.OrdinalIgnoreCase)
            || string.Equals(trimmedBuyer, sellerCharacter, StringComparison.OrdinalIgnoreCase))
            return ("SelfTargetNotAllowed", null);

        // Second high-value confirmation at 1,000,000 VND.
        if (priceVnd >= 1_000_000 && !confirmHighValue)
            return ("NeedsHighValueConfirmation", null);

        var (fee, netPayout) = ComputeHostFeeVnd(_cfg, priceVnd);
        // A zero or negative request uses the configured default, and the result is clamped to
        // between 1 and the configured maximum (at least 1). Example: a request of 500 hours with
        // a maximum of 72 becomes 72.
        var normalizedDeadlineHours = Math.Clamp(
            deadlineHours <= 0 ? _cfg.DefaultDeadlineHours : deadlineHours,
            1,
            Math.Max(1, _cfg.MaxDeadlineHours));
        var expiresAt = utcNow.AddHours(normalizedDeadlineHours);

        return _store.Mutate(data =>
        {
            // Both Open and ReservedForPayment contracts count toward the seller's limit, which is
            // treated as at least 1.
            var openCount = data.Contracts.Count(c =>
                c.Status is EscrowContractStatus.Open or EscrowContractStatus.ReservedForPayment
                && string.Equals(c.SellerLogin, sellerLogin, StringComparison.OrdinalIgnoreCase));
            if (openCount >= Math.Max(1, _cfg.MaxOpenContractsPerAccount))
                return (false, ("TooManyOpenContracts", (EscrowContract?)null));

            var contract = new EscrowContract
            {
                ContractId = "HV-" + Guid.NewGuid().ToString("N")[..8].ToUpperInvariant(),
                Mode = ModeName,
                Status = EscrowContractStatus.Open,
                CreatedAtUtc = utcNow,
                CreatedAtSydney = EscrowEngine.ToSydneyText(utcNow),
                ExpiresAtUtc = expiresAt,
                ExpiresAtSydney = EscrowEngine.ToSydneyText(expiresAt),
                SellerLogin = sellerLogin,
                SellerCharacter = sellerCharacter,
                TargetBuyer = trimmedBuyer,
                Items = itemList,
                EscrowedZen = Math.Max(0, escrowedZen),
                EscrowedJewels = jewelList,
                PriceCurrency = EscrowCurrency.Zen,
                PriceAmount = priceVnd,
                FeePayer = EscrowFeePayer.Seller,
                FeeAmount = fee,
                BuyerTotalDebit = priceVnd,
                NetSellerProceeds = netPayout,
                HostVnd = new EscrowHostVndDetails
                {
                    SellerBankBin = sellerBankBin.Trim(),
                    SellerBankName = string.IsNullOrWhiteSpace(sellerBankName) ? "Bank" : sellerBankName.Trim(),
                    SellerBankAccountNumber = sellerBankAccountNumber.Trim(),
                    SellerBankAccountName = sellerBankAccountName.Trim(),
                    HostBankBin = _cfg.HostVndBankBin.Trim(),
                    HostBankName = _cfg.HostVndBankName.Trim(),
                    HostBankAccountNumber = _cfg.HostVndBankAccountNumber.Trim(),
                    HostBankAccountName = _cfg.HostVndBankAccountName.Trim(),
                    PaymentReference = EscrowDirectVndEngine.GeneratePaymentReference(),
                    HostFeeVnd = fee,
                    NetSellerPayoutVnd = netPayout,
                },
            };
            // Inserting at index 0 keeps the contract list ordered newest first.
            data.Contracts.Insert(0, contract);
            return (true, ("Ok", contract));
        });
    }

    /// <summary>
    /// Moves an Open contract to ReservedForPayment for one buyer and starts the payment window
    /// that ProcessHostTimeouts later enforces.
    /// </summary>
    public (string Error, EscrowContract? Contract) ReserveForHostPayment(
        string buyerLogin, string buyerCharacter, string contractId, DateTime utcNow)
    {
        if (!IsCompliantAndEnabled(_cfg))
            return ("HostVndDisabledOrUnacknowledged", null);

        return _store.Mutate(data =>
        {
            var contract = data.Contracts.FirstOrDefault(c =>
                string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract?.HostVnd == null)
                return (false, ("NotFound", (EscrowContract?)null));
            // Either the admin freeze flag or a Frozen status blocks reservation.
            if (contract.FrozenByAdmin || contract.Status == EscrowContractStatus.Frozen)
                return (false, ("Frozen", (EscrowContract?)null));
            if (contract.Status != EscrowContractStatus.Open)
                return (false, ("AlreadyClosed", (EscrowContract?)null));
            // An Open contract found past its expiry is expired here and its goods are queued back
            // to the seller. The result is marked as changed even though the call reports
            // "Expired" with no contract.
            if (utcNow >= contract.ExpiresAtUtc)
            {
                contract.Status = EscrowContractStatus.Expired;
                contract.ClosedAtUtc = utcNow;
                QueueSellerReturnLocked(data, contract, utcNow,
                    "Expired Host VND escrow return", "Hoàn trả hợp đồng VND hệ thống hết hạn");
                return (true, ("Expired", (EscrowContract?)null));
            }
            // Expiry is handled before the buyer checks, so even the seller or a non-target buyer
            // triggers the expiry of a stale contract.
            if (string.Equals(contract.SellerLogin, buyerLogin, StringComparison.OrdinalIgnoreCase))
                return (false, ("OwnContract", (EscrowContract?)null));
            // A blank TargetBuyer means any buyer; otherwise the buyer's login or character must
            // match it, case-insensitively.
            if (!string.IsNullOrWhiteSpace(contract.TargetBuyer)
                && !string.Equals(contract.TargetBuyer, buyerLogin, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(contract.TargetBuyer, buyerCharacter, StringComparison.OrdinalIgnoreCase))
                return (false, ("WrongBuyer", (EscrowContract?)null));

            // The payment window is never shorter than five minutes, whatever the configuration
            // says.
            var windowEnd = utcNow.AddMinutes(Math.Max(5, _cfg.HostVndPaymentWindowMinutes));
            contract.Status = EscrowContractStatus.ReservedForPayment;
            contract.AcceptedByLogin = buyerLogin;
            contract.AcceptedByCharacter = buyerCharacter;
            // HostVnd was null-checked at the lookup above, hence the null-forgiving operator.
            contract.HostVnd!.ReservedAtUtc = utcNow;
            contract.HostVnd.PaymentDeadlineUtc = windowEnd;
            contract.HostVnd.PaymentDeadlineSydney = EscrowEngine.ToSydneyText(windowEnd);
            return (true, ("Ok", contract));
        });
    }

    /// <summary>
    /// Operator confirms the inbound transfer. Late payments against a retired
    /// reference are NOT released to the buyer; they are flagged as a refund owed instead.
    /// </summary>
    public (string Error, EscrowContract? Contract) ConfirmHostPaymentReceived(
        string descriptionOrReference,
        long amountVnd,
        string externalTxId,
        DateTime utcNow)
    {
        // Matches an incoming bank transfer to a contract by the reference extracted from its
        // description, then completes the sale. Results are "Ok", "LatePaymentRefundOwed",
        // "NoMatch", "AlreadyProcessed", "InvalidState" or "Underpaid".
        if (!IsCompliantAndEnabled(_cfg))
            return ("HostVndDisabledOrUnacknowledged", null);

        var reference = ExtractRenvolorReference(descriptionOrReference);
        if (string.IsNullOrEmpty(reference))
            return ("NoMatch", null);

        return _store.Mutate(data =>
        {
            // Only current references are searched first; a reference retired by
            // ProcessHostTimeouts is found only in the fallback below.
            var contract = data.Contracts.FirstOrDefault(c =>
                c.HostVnd != null
                && string.Equals(c.HostVnd.PaymentReference, reference, StringComparison.OrdinalIgnoreCase));

            if (contract?.HostVnd == null)
            {
                // A late transfer references a *superseded* reference. Match it explicitly
                // and flag the payout as RefundOwed so an admin refunds it instead of
                // crediting the seller.
                var superseded = data.Contracts.FirstOrDefault(c =>
                    c.HostVnd != null
                    && c.HostVnd.SupersededPaymentReferences.Any(r =>
                        string.Equals(r, reference, StringComparison.OrdinalIgnoreCase)));
                if (superseded?.HostVnd != null)
                {
                    superseded.HostVnd.PayoutStatus = "RefundOwed";
                    // The late path neither checks the amount nor changes the contract status; it
                    // keeps any earlier paid time and records the trimmed transaction id for the
                    // admin refund.
                    superseded.HostVnd.PaidAtUtc ??= utcNow;
                    if (!string.IsNullOrWhiteSpace(externalTxId))
                        superseded.HostVnd.PaymentTxId = externalTxId.Trim();
                    return (true, ("LatePaymentRefundOwed", (EscrowContract?)superseded));
                }
                return (false, ("NoMatch", (EscrowContract?)null));
            }
            // A repeat confirmation for a completed, paid contract reports AlreadyProcessed and
            // still returns the contract, without changing data.
            if (contract.Status == EscrowContractStatus.Completed && contract.HostVnd.PaidAtUtc != null)
                return (false, ("AlreadyProcessed", contract));
            if (contract.Status != EscrowContractStatus.ReservedForPayment
                || string.IsNullOrWhiteSpace(contract.AcceptedByLogin))
                return (false, ("InvalidState", contract));
            // Overpayment is accepted, and any excess is not recorded here; only an amount below
            // the price is rejected.
            if (amountVnd < contract.PriceAmount)
                return (false, ("Underpaid", contract));

            // The duplicate check scans every contract, so a statement line already applied to any
            // contract cannot complete a second one; an empty normalised id skips the check.
            var normalizedTxId = NormalizeExternalTxId(externalTxId);
            if (!string.IsNullOrEmpty(normalizedTxId)
                && data.Contracts.Any(other =>
                    string.Equals(other.HostVnd?.PaymentTxId, normalizedTxId, StringComparison.OrdinalIgnoreCase)))
            {
                return (false, ("AlreadyProcessed", contract));
            }

            var host = contract.HostVnd;
            contract.Status = EscrowContractStatus.Completed;
            contract.ClosedAtUtc = utcNow;
            host.PaidAtUtc = utcNow;
            // Without a usable bank id a synthetic one is minted: "HOST-" plus 32 hex digits, cut
            // to 16 characters, which keeps 11 of them.
            host.PaymentTxId = string.IsNullOrEmpty(normalizedTxId)
                ? $"HOST-{Guid.NewGuid():N}"[..16]
                : normalizedTxId;
            // The dispute window is at least one hour, while payout days may be zero, which makes
            // the payout due at confirmation time; MarkPayoutPaid still waits for the window to
            // end.
            host.DisputeWindowEndsUtc = utcNow.AddHours(Math.Max(1, _cfg.HostVndDisputeWindowHours));
            var payoutDue = utcNow.AddDays(Math.Max(0, _cfg.HostVndPayoutDays));
            host.PayoutDueAtUtc = payoutDue;
            host.PayoutDueAtSydney = EscrowEngine.ToSydneyText(payoutDue);
            host.PayoutStatus = "Queued";

            // Goods go to the buyer recorded at reservation, inside the same mutation that
            // completes the contract.
            EscrowEngine.RecordCooldownAndDeliverToBuyerLocked(_cfg, data, contract, contract.AcceptedByLogin!, utcNow);
            // A zero fee writes no ledger entry.
            if (host.HostFeeVnd > 0)
            {
                data.FeeLedger.Insert(0, new EscrowFeeLedgerEntry
                {
                    TimestampUtc = utcNow,
                    TimestampSydney = EscrowEngine.ToSydneyText(utcNow),
                    ContractId = contract.ContractId,
                    Mode = ModeName,
                    Currency = "VND",
                    FeeAmount = host.HostFeeVnd,
                });
                // The ledger is kept newest first, so taking the first 500 drops the oldest
                // entries.
                if (data.FeeLedger.Count > MaxFeeLedgerEntries)
                    data.FeeLedger = data.FeeLedger.Take(MaxFeeLedgerEntries).ToList();
            }
            // Both parties get one point in the first reputation counter for a completed sale.
            EscrowEngine.ApplyReputationLocked(data, contract.SellerLogin, 1, 0, 0);
            EscrowEngine.ApplyReputationLocked(data, contract.AcceptedByLogin!, 1, 0, 0);
            return (true, ("Ok", contract));
        });
    }

    /// <summary>
    /// Lets the seller or the reserved buyer dispute a contract; unlike the other public methods,
    /// it does not check the compliance flags.
    /// </summary>
    public (string Error, EscrowContract? Contract) OpenHostDispute(
        string actorLogin, string contractId, string reason, DateTime utcNow)
    {
        return _store.Mutate(data =>
        {
            var contract = data.Contracts.FirstOrDefault(c =>
                string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract?.HostVnd == null)
                return (false, ("NotFound", (EscrowContract?)null));
            var isSeller = string.Equals(contract.SellerLogin, actorLogin, StringComparison.OrdinalIgnoreCase);
            var isBuyer = string.Equals(contract.AcceptedByLogin, actorLogin, StringComparison.OrdinalIgnoreCase);
            if (!isSeller && !isBuyer)
                return (false, ("NotParticipant", (EscrowContract?)null));

            var host = contract.HostVnd;
            // Disputes are allowed while awaiting payment, or after completion while the payout is
            // still Queued and the dispute window has not passed. A Completed contract with no
            // window recorded stays disputable while its payout is Queued.
            var disputableNow =
                contract.Status == EscrowContractStatus.ReservedForPayment
                || (contract.Status == EscrowContractStatus.Completed
                    && host.PayoutStatus == "Queued"
                    && (!host.DisputeWindowEndsUtc.HasValue
                        || utcNow <= host.DisputeWindowEndsUtc.Value));
            if (!disputableNow)
                return (false, ("DisputeWindowClosed", (EscrowContract?)null));

            // The Disputed status and PayoutStatus both block MarkPayoutPaid until
            // ResolveHostDispute rules.
            contract.Status = EscrowContractStatus.Disputed;
            host.PayoutStatus = "Disputed";
            host.DisputeReason = string.IsNullOrWhiteSpace(reason) ? "Participant opened dispute" : reason.Trim();
            return (true, ("Ok", contract));
        });
    }

    /// <summary>
    /// Records the manual bank transfer to the seller. It requires a Queued, non-disputed, paid
    /// contract whose dispute window has ended, plus a non-blank bank reference.
    /// </summary>
    public (string Error, EscrowContract? Contract) MarkPayoutPaid(string contractId, string? payoutRef, DateTime utcNow)
    {
        return _store.Mutate(data =>
        {
            var contract = data.Contracts.FirstOrDefault(c =>
                string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract?.HostVnd == null)
                return (false, ("NotFound", (EscrowContract?)null));
            if (contract.HostVnd.PayoutStatus != "Queued"
                || contract.Status == EscrowContractStatus.Disputed)
                return (false, ("NotQueuedForPayout", (EscrowContract?)null));
            if (!contract.HostVnd.PaidAtUtc.HasValue)
                return (false, ("NotPaid", (EscrowContract?)null));
            // A payout exactly at the window end is allowed, since only times before it are
            // rejected.
            if (contract.HostVnd.DisputeWindowEndsUtc is { } window && utcNow < window)
                return (false, ("DisputeWindowOpen", (EscrowContract?)null));
            if (string.IsNullOrWhiteSpace(payoutRef))
                return (false, ("BankReferenceRequired", (EscrowContract?)null));

            contract.HostVnd.PayoutStatus = "Paid";
            contract.HostVnd.PayoutPaidAtUtc = utcNow;
            contract.HostVnd.PayoutReference = payoutRef.Trim();
            return (true, ("Ok", contract));
        });
    }

    /// <summary>
    /// The blank-reference check runs before the store is touched. A refund can only be marked from
    /// RefundOwed, which a late payment or a dispute ruled against a paid seller sets.
    /// </summary>
    public (string Error, EscrowContract? Contract) MarkRefunded(string contractId, string refundRef, DateTime utcNow)
    {
        if (string.IsNullOrWhiteSpace(refundRef))
            return ("BankReferenceRequired", null);

        return _store.Mutate(data =>
        {
            var contract = data.Contracts.FirstOrDefault(c =>
                string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract?.HostVnd == null)
                return (false, ("NotFound", (EscrowContract?)null));
            if (contract.HostVnd.PayoutStatus != "RefundOwed")
                return (false, ("RefundNotOwed", (EscrowContract?)null));
            contract.HostVnd.PayoutStatus = "Refunded";
            contract.HostVnd.RefundReference = refundRef.Trim();
            contract.HostVnd.RefundedAtUtc = utcNow;
            return (true, ("Ok", contract));
        });
    }

    /// <summary>
    /// Admin ruling on a host VND dispute. When <paramref name="releasePayoutToSeller"/>
    /// is true and the buyer has paid, goods stay with the buyer and the payout is queued.
    /// If the buyer has not paid yet, goods return to the seller; otherwise a paid
    /// contract ruled against the seller is flagged as a VND refund owed to the buyer.
    /// </summary>
    public (string Error, EscrowContract? Contract, string? PartyLogin) ResolveHostDispute(
        string contractId, bool releasePayoutToSeller, string? adminNote, DateTime utcNow)
    {
        // A contract must be Disputed to be ruled on. The third result is the login that gains
        // reputation, or null when none does.
        return _store.Mutate(data =>
        {
            var contract = data.Contracts.FirstOrDefault(c =>
                string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract?.HostVnd == null || contract.Status != EscrowContractStatus.Disputed)
                return (false, ("NotDisputed", (EscrowContract?)null, (string?)string.Empty));

            var host = contract.HostVnd;
            // The admin note is stored untrimmed as AdminReason, while the resolution text is
            // trimmed or filled with a default that depends on the ruling.
            contract.AdminReason = adminNote;
            host.DisputeResolution = string.IsNullOrWhiteSpace(adminNote)
                ? (releasePayoutToSeller ? "Payout cleared for seller" : "Cancelled payout — refund VND to buyer")
                : adminNote.Trim();

            string? benefitLogin;
            if (releasePayoutToSeller)
            {
                // A dispute opened during the payment window has no paid time, so even a ruling
                // for the seller cancels the contract and returns the goods.
                if (!host.PaidAtUtc.HasValue)
                {
                    // Dispute before buyer settled — just return goods, no VND move.
                    contract.Status = EscrowContractStatus.Cancelled;
                    host.PayoutStatus = "None";
                    QueueSellerReturnLocked(data, contract, utcNow,
                        "Host VND dispute closed before payment", "Hoàn hàng tranh chấp VND hệ thống");
                    benefitLogin = contract.AcceptedByLogin;
                }
                else
                {
                    // A paid contract ruled for the seller goes back to Completed with a Queued
                    // payout; its original dispute window end is kept, so MarkPayoutPaid can
                    // proceed once that time has passed.
                    contract.Status = EscrowContractStatus.Completed;
                    host.PayoutStatus = "Queued";
                    benefitLogin = contract.AcceptedByLogin;
                }
            }
            else
            {
                contract.Status = EscrowContractStatus.Cancelled;
                if (!host.PaidAtUtc.HasValue)
                {
                    host.PayoutStatus = "None";
                    QueueSellerReturnLocked(data, contract, utcNow,
                        "Host VND dispute closed before payment", "Hoàn hàng tranh chấp VND hệ thống");
                }
                else
                {
                    // The goods were already delivered at confirmation and are not pulled back
                    // here; only the VND refund to the buyer is flagged.
                    host.PayoutStatus = "RefundOwed";
                }

                benefitLogin = contract.SellerLogin;
            }

            // The chosen party gets one point in the third reputation counter; a blank login skips
            // the update.
            if (!string.IsNullOrWhiteSpace(benefitLogin))
                EscrowEngine.ApplyReputationLocked(data, benefitLogin!, 0, 0, 1);
            return (true, ("Ok", contract, benefitLogin));
        });
    }

    /// <summary>
    /// Periodic sweep over reserved host contracts whose payment deadline has passed; it returns
    /// how many it changed and marks the data changed only when that count is positive.
    /// </summary>
    public int ProcessHostTimeouts(DateTime utcNow)
    {
        return _store.Mutate(data =>
        {
            var changes = 0;
            foreach (var contract in data.Contracts.Where(c =>
                c.HostVnd != null && c.Status == EscrowContractStatus.ReservedForPayment))
            {
                // A reservation without a deadline, or with one still in the future, is left
                // alone.
                if (contract.HostVnd!.PaymentDeadlineUtc is not { } dl || utcNow < dl)
                    continue;

                // If the contract itself has also expired, it is closed and the goods are returned
                // rather than reopened.
                if (utcNow >= contract.ExpiresAtUtc)
                {
                    contract.Status = EscrowContractStatus.Expired;
                    contract.ClosedAtUtc = utcNow;
                    QueueSellerReturnLocked(data, contract, utcNow,
                        "Expired Host VND escrow return", "Hoàn trả hợp đồng VND hệ thống hết hạn");
                }
                else
                {
                    // Keep the contract Open for another buyer.
                    contract.Status = EscrowContractStatus.Open;
                    // Clearing the buyer and the window lets ReserveForHostPayment accept a new
                    // buyer, since it only accepts Open contracts.
                    contract.AcceptedByLogin = string.Empty;
                    contract.AcceptedByCharacter = string.Empty;
                    contract.HostVnd!.ReservedAtUtc = null;
                    contract.HostVnd.PaymentDeadlineUtc = null;
                    contract.HostVnd.PaymentDeadlineSydney = string.Empty;
                    // The reference embedded in the QR may already be on the buyer's
                    // device/in their bank — retire it and mint a fresh one before this
                    // listing is bought again, so a late payment against the old reference
                    // is recognised as late instead of silently completing a fresh sale of
                    // the same listing.
                    if (!string.IsNullOrWhiteSpace(contract.HostVnd.PaymentReference)
                        && !contract.HostVnd.SupersededPaymentReferences.Contains(
                            contract.HostVnd.PaymentReference, StringComparer.OrdinalIgnoreCase))
                    {
                        // Each retired reference is stored once, compared case-insensitively, so
                        // repeated timeouts build a list of distinct old references for
                        // ConfirmHostPaymentReceived to match late transfers against.
                        contract.HostVnd.SupersededPaymentReferences.Add(contract.HostVnd.PaymentReference);
                    }
                    contract.HostVnd.PaymentReference = EscrowDirectVndEngine.GeneratePaymentReference();
                }
                changes++;
            }
            return (changes > 0, changes);
        });
    }

    /// <summary>
    /// Queues the contract's goods for delivery back to the seller, with English and Vietnamese
    /// reasons. The item and jewel lists are copied into new lists, and it must run inside a store
    /// mutation, since it edits the shared data directly.
    /// </summary>
    private static void QueueSellerReturnLocked(EscrowStoreData data, EscrowContract contract, DateTime utcNow, string en, string vi)
    {
        data.OwedDeliveries.Add(new EscrowOwedDelivery
        {
            ContractId = contract.ContractId,
            RecipientLogin = contract.SellerLogin,
            ReasonEn = en,
            ReasonVi = vi,
            Items = contract.Items.ToList(),
            Zen = contract.EscrowedZen,
            Jewels = contract.EscrowedJewels.ToList(),
            CreatedAtUtc = utcNow,
        });
    }

    /// <summary>
    /// Normalize a bank-statement transaction ID. An empty value — or one in the
    /// "sender:content" format where nothing follows the colon — maps to "" so the
    /// duplicate-ID guard is skipped and statement polling is not permanently blocked.
    /// </summary>
    private static string NormalizeExternalTxId(string? externalTxId)
    {
        // Example: "  12345:  " trims to "12345:" and becomes "" because only whitespace follows
        // the colon, while "12345:abc" is kept as is.
        var trimmed = externalTxId?.Trim();
        if (string.IsNullOrEmpty(trimmed))
            return string.Empty;
        // Only the first colon is considered, so text after a later colon does not affect the
        // result.
        var index = trimmed.IndexOf(':');
        return index >= 0 && string.IsNullOrWhiteSpace(trimmed[(index + 1)..])
            ? string.Empty
            : trimmed;
    }

    /// <summary>
    /// The pattern matches case-insensitively with culture-invariant rules, so the [A-Z0-9] class
    /// also accepts lower-case letters; the named group "code" is what ExtractRenvolorReference
    /// reads.
    /// </summary>
    [GeneratedRegex(@"RENVOLOR-?(?<code>[A-Z0-9]{4,16})", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant)]
    private static partial Regex RenvolorRefRegex();
}
