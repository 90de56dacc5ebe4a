/*
 * Runs Trade Credit accounts over a shared EscrowStore. Balances come from top-ups and escrow
 * sales; they can be spent on Trade Credit contracts or converted one way to coins, and sale
 * proceeds can be cashed out to a bank after a hold. Every change happens inside a _store.Mutate
 * callback, and the private Locked helpers are called only from inside those callbacks with the
 * data they receive. Each balance change also writes a ledger entry, and Reconcile rebuilds the
 * expected circulation from four ledger kinds, so ledger trimming must keep those kinds' totals. A
 * cash-out is reserved by RequestCashOut and later released by MarkCashOutPaid.
 */
using System.Globalization;
using System.Text;

namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// Trade Credit escrow payments, cash-out accounting, and Sydney-time reconciliation.
/// </summary>
public sealed class EscrowTradeCreditEngine
{
    /// <summary>
    /// The ledger cap. TrimLedgerKeepingTotals keeps the newest entries plus one carried-forward
    /// row per reconciled kind, so the list never grows past this count.
    /// </summary>
    private const int MaxLedgerEntries = 5000;

    private readonly EscrowConfiguration _cfg;
    private readonly EscrowStore _store;

    /// <summary>
    /// A null configuration falls back to a default EscrowConfiguration, which fails
    /// IsCompliantAndEnabled unless its defaults set all three flags. A null store throws at once
    /// instead of failing on first use.
    /// </summary>
    public EscrowTradeCreditEngine(EscrowConfiguration configuration, EscrowStore store)
    {
        _cfg = configuration ?? new EscrowConfiguration();
        _store = store ?? throw new ArgumentNullException(nameof(store));
    }

    /// <summary>
    /// All three flags must be set, as well as the general escrow switch. Most public operations
    /// return "TradeCreditDisabledOrUnacknowledged" before touching the store when this is false.
    /// </summary>
    public static bool IsCompliantAndEnabled(EscrowConfiguration cfg) =>
        cfg != null
        && cfg.Enabled
        && cfg.TradeCreditEnabled
        && cfg.TradeCreditComplianceAcknowledged;

    /// <summary>
    /// The result is (fee, units left after the fee, those units times the VND rate). For example,
    /// 2.5% with a 30-unit minimum on 1000 gross gives 25, which is raised to 30, so net is 970 and
    /// at 1000 VND per unit netVnd is 970000.
    /// </summary>
    public static (long Fee, long Net, long NetVnd) ComputeCashOutFee(EscrowConfiguration cfg, long grossUnits)
    {
        ArgumentNullException.ThrowIfNull(cfg);
        // Zero or negative gross returns all zeros, so callers see net 0.
        if (grossUnits <= 0) return (0, 0, 0);

        long fee = 0;
        // With both the percentage and the minimum at zero or below, no fee is charged.
        if (cfg.TradeCreditCashOutFeePercent > 0 || cfg.TradeCreditCashOutMinFeeUnits > 0)
        {
            // Percentages above 25 are capped; for example, 40% is applied as 25%.
            var pct = Math.Clamp(cfg.TradeCreditCashOutFeePercent, 0, 25);
            fee = (long)Math.Round(grossUnits * (pct / 100.0), MidpointRounding.AwayFromZero);
            if (fee < cfg.TradeCreditCashOutMinFeeUnits)
                fee = cfg.TradeCreditCashOutMinFeeUnits;
            // The minimum fee can exceed a small gross; for example, gross 10 with a 30 minimum
            // gives fee 10 and net 0, which RequestCashOut rejects as AmountBelowMinFee.
            fee = Math.Clamp(fee, 0, grossUnits);
        }

        var net = grossUnits - fee;
        // A VND rate of zero or below is treated as 1, so the VND figure is never zero for
        // positive net units.
        var netVnd = net * Math.Max(1, cfg.TradeCreditVndPerUnit);
        return (fee, net, netVnd);
    }

    /// <summary>
    /// Read-only lookup. An unknown login gets a fresh empty state that is not added to the store,
    /// unlike GetOrCreateAccountLocked.
    /// </summary>
    public TradeCreditAccountState GetAccount(string login) =>
        _store.Read(d => d.TradeCreditAccounts.TryGetValue(login, out var account)
            ? account
            : new TradeCreditAccountState { LoginName = login });

    /// <summary>
    /// Stores the bank details once per account. After the first success, BankLocked blocks further
    /// changes unless adminOverride is passed. The bank name is optional, but the other fields are
    /// required.
    /// </summary>
    public string RegisterVerifiedBankOnce(
        string login,
        string bankBin,
        string bankName,
        string bankAccountNumber,
        string bankAccountName,
        DateTime utcNow,
        bool adminOverride = false)
    {
        if (!IsCompliantAndEnabled(_cfg)) return "TradeCreditDisabledOrUnacknowledged";
        if (string.IsNullOrWhiteSpace(login)
            || string.IsNullOrWhiteSpace(bankBin)
            || string.IsNullOrWhiteSpace(bankAccountNumber)
            || string.IsNullOrWhiteSpace(bankAccountName))
            return "MissingBankDetails";

        return _store.Mutate(data =>
        {
            var account = GetOrCreateAccountLocked(data, login);
            // Rejections return false as the first element of the Mutate tuple. Paths that changed
            // the account return true.
            if (account.BankLocked && !adminOverride)
                return (false, "BankAlreadyLocked");

            account.VerifiedBankBin = bankBin.Trim();
            // A blank bank name is stored as the literal "Bank"; all other fields are trimmed.
            account.VerifiedBankName = string.IsNullOrWhiteSpace(bankName) ? "Bank" : bankName.Trim();
            account.VerifiedBankAccountNumber = bankAccountNumber.Trim();
            account.VerifiedBankAccountName = bankAccountName.Trim();
            account.BankLocked = true;
            account.BankVerifiedAtUtc = utcNow;
            return (true, "Ok");
        });
    }

    /// <summary>
    /// Adds units to GeneralUnits rather than to proceed lots. Cash-out only draws from matured
    /// proceed lots, so topped-up credit can be spent or converted but not cashed out. It returns
    /// the account's spendable balance after the top-up.
    /// </summary>
    public (string Result, long BalanceUnits) TopUpCredit(string login, long units, string reference, DateTime utcNow)
    {
        if (!IsCompliantAndEnabled(_cfg)) return ("TradeCreditDisabledOrUnacknowledged", 0);
        if (string.IsNullOrWhiteSpace(login) || units <= 0) return ("InvalidAmount", 0);

        return _store.Mutate(data =>
        {
            var account = GetOrCreateAccountLocked(data, login);
            account.GeneralUnits += units;
            AddLedgerLocked(
                data,
                login,
                "TopUp",
                units,
                units * Math.Max(1, _cfg.TradeCreditVndPerUnit),
                reference,
                "Fixed-rate VND top-up to Trade Credit (non-cashoutable)",
                utcNow);
            return (true, ("Ok", account.SpendableUnits));
        });
    }

    /// <summary>
    /// Pays for an open Trade Credit contract. The check order matters: lookup, currency, freeze,
    /// status and expiry come before any buyer-specific check, so an expired contract is closed
    /// even if this buyer could not have accepted it. A successful payment debits the buyer, gives
    /// the seller a held proceeds lot, books buyer, seller and fee ledger entries, and completes
    /// the contract.
    /// </summary>
    public (string Result, EscrowContract? Contract) AcceptTradeCreditEscrow(
        string buyerLogin,
        string buyerCharacter,
        string contractId,
        bool confirmHighValue,
        DateTime utcNow)
    {
        if (!IsCompliantAndEnabled(_cfg)) return ("TradeCreditDisabledOrUnacknowledged", null);
        if (string.IsNullOrWhiteSpace(buyerLogin) || string.IsNullOrWhiteSpace(contractId))
            return ("InvalidRequest", null);

        return _store.Mutate(data =>
        {
            var contract = data.Contracts.FirstOrDefault(c =>
                string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract == null) return (false, ("NotFound", (EscrowContract?)null));
            if (contract.PriceCurrency != EscrowCurrency.TradeCredit)
                return (false, ("InvalidCurrency", null));
            if (contract.FrozenByAdmin || contract.Status == EscrowContractStatus.Frozen)
                return (false, ("Frozen", null));
            if (contract.Status != EscrowContractStatus.Open)
                return (false, ("AlreadyClosed", null));

            // An expired contract is closed here and its escrowed items, zen and jewels are queued
            // back to the seller. This path returns true, unlike the rejections, because it has
            // changed the contract.
            if (utcNow >= contract.ExpiresAtUtc)
            {
                contract.Status = EscrowContractStatus.Expired;
                contract.ClosedAtUtc = utcNow;
                data.OwedDeliveries.Add(new EscrowOwedDelivery
                {
                    ContractId = contract.ContractId,
                    RecipientLogin = contract.SellerLogin,
                    ReasonEn = $"Expired escrow {contract.ContractId} return",
                    ReasonVi = $"Hoàn trả hàng hết hạn hợp đồng {contract.ContractId}",
                    Items = contract.Items.ToList(),
                    Zen = contract.EscrowedZen,
                    Jewels = contract.EscrowedJewels.ToList(),
                    CreatedAtUtc = utcNow
                });
                return (true, ("Expired", null));
            }

            if (string.Equals(contract.SellerLogin, buyerLogin, StringComparison.OrdinalIgnoreCase))
                return (false, ("OwnContract", null));
            // A targeted contract accepts the buyer by either login or character name, compared
            // without regard to case.
            if (!string.IsNullOrWhiteSpace(contract.TargetBuyer)
                && !string.Equals(contract.TargetBuyer, buyerLogin, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(contract.TargetBuyer, buyerCharacter, StringComparison.OrdinalIgnoreCase))
                return (false, ("WrongBuyer", null));

            // A threshold of zero or below turns the confirmation off; otherwise any price at or
            // above the threshold needs confirmHighValue.
            if (_cfg.HighValueThresholdCoins > 0
                && contract.PriceAmount >= _cfg.HighValueThresholdCoins
                && !confirmHighValue)
                return (false, ("NeedsHighValueConfirmation", null));

            var buyerAccount = GetOrCreateAccountLocked(data, buyerLogin);
            // This balance check comes before DebitSpendableLocked, which does not check that
            // enough units exist.
            if (buyerAccount.SpendableUnits < contract.BuyerTotalDebit)
                return (false, ("PaymentFailed", null));

            DebitSpendableLocked(buyerAccount, contract.BuyerTotalDebit);
            var sellerAccount = GetOrCreateAccountLocked(data, contract.SellerLogin);
            // A negative hold is treated as zero, so such proceeds are eligible for cash-out
            // immediately.
            var holdHours = Math.Max(0, _cfg.TradeCreditCashOutHoldHours);
            // Only positive proceeds get a lot, so an all-fee contract leaves the seller without
            // one.
            if (contract.NetSellerProceeds > 0)
            {
                sellerAccount.ProceedLots.Add(new TradeCreditProceedLot
                {
                    ContractId = contract.ContractId,
                    OriginalUnits = contract.NetSellerProceeds,
                    RemainingUnits = contract.NetSellerProceeds,
                    EarnedAtUtc = utcNow,
                    EligibleAtUtc = utcNow.AddHours(holdHours)
                });
            }

            var vnd = Math.Max(1, _cfg.TradeCreditVndPerUnit);
            AddLedgerLocked(
                data,
                buyerLogin,
                "CashSaleSpend",
                -contract.BuyerTotalDebit,
                -contract.BuyerTotalDebit * vnd,
                contract.ContractId,
                "Paid Trade Credit escrow contract",
                utcNow);
            AddLedgerLocked(
                data,
                contract.SellerLogin,
                "CashSaleProceeds",
                contract.NetSellerProceeds,
                contract.NetSellerProceeds * vnd,
                contract.ContractId,
                $"Proceeds locked {holdHours}h before cash-out eligibility",
                utcNow);
            if (contract.FeeAmount > 0)
            {
                // The fee is booked to the pseudo-account "HOST" under kind "Fee", which Reconcile
                // subtracts from expected circulation.
                AddLedgerLocked(
                    data,
                    "HOST",
                    "Fee",
                    contract.FeeAmount,
                    contract.FeeAmount * vnd,
                    contract.ContractId,
                    "Escrow Trade Credit fee",
                    utcNow);
                // The fee ledger is kept newest first and cut back to its 500 newest entries.
                data.FeeLedger.Insert(0, new EscrowFeeLedgerEntry
                {
                    TimestampUtc = utcNow,
                    TimestampSydney = EscrowEngine.ToSydneyText(utcNow),
                    ContractId = contract.ContractId,
                    Mode = "TradeCredit",
                    Currency = EscrowCurrency.TradeCredit.ToString(),
                    FeeAmount = contract.FeeAmount
                });
                if (data.FeeLedger.Count > 500)
                    data.FeeLedger = data.FeeLedger.Take(500).ToList();
            }

            contract.Status = EscrowContractStatus.Completed;
            contract.AcceptedByLogin = buyerLogin;
            contract.AcceptedByCharacter = buyerCharacter;
            contract.ClosedAtUtc = utcNow;
            // Completion is set before delivery and reputation updates, so those calls see the
            // contract as closed and accepted by this buyer.
            EscrowEngine.RecordCooldownAndDeliverToBuyerLocked(_cfg, data, contract, buyerLogin, utcNow);
            EscrowEngine.ApplyReputationLocked(data, contract.SellerLogin, 1, 0, 0);
            EscrowEngine.ApplyReputationLocked(data, buyerLogin, 1, 0, 0);
            return (true, ("Ok", contract));
        });
    }

    /// <summary>
    /// One-way conversion. The debit draws from general units first, then proceed lots, and the
    /// coins are not credited here; they are queued as an owed delivery tagged "TC-CONV". For
    /// example, 50 units at a rate of 10 queue 500 coins.
    /// </summary>
    public (string Result, long CoinsCredited) ConvertToCoins(string login, long units, DateTime utcNow)
    {
        if (!IsCompliantAndEnabled(_cfg)) return ("TradeCreditDisabledOrUnacknowledged", 0);
        // A rate of zero or below disables conversion before any store access.
        if (_cfg.TradeCreditToCoinRate <= 0) return ("ConversionDisabled", 0);
        if (string.IsNullOrWhiteSpace(login) || units <= 0) return ("InvalidAmount", 0);

        return _store.Mutate(data =>
        {
            var account = GetOrCreateAccountLocked(data, login);
            if (account.SpendableUnits < units)
                return (false, ("InsufficientTradeCredit", 0L));

            DebitSpendableLocked(account, units);
            var coins = units * _cfg.TradeCreditToCoinRate;
            // The reference is cut to 12 characters: "CONV-" plus the first seven hex digits of a
            // new GUID. Reconcile reads the units as an absolute value, since they are booked as
            // negative.
            AddLedgerLocked(
                data,
                login,
                "ConvertToCoins",
                -units,
                -units * Math.Max(1, _cfg.TradeCreditVndPerUnit),
                $"CONV-{Guid.NewGuid():N}"[..12],
                $"1-way convert {units} TC to {coins} WCoinC",
                utcNow);
            data.OwedDeliveries.Add(new EscrowOwedDelivery
            {
                ContractId = "TC-CONV",
                RecipientLogin = login,
                ReasonEn = $"Trade Credit -> {coins} WCoinC conversion",
                ReasonVi = $"Đổi {units} Tín dụng -> {coins} WCoinC",
                CoinCurrency = EscrowCurrency.WCoinC,
                Coins = coins,
                CreatedAtUtc = utcNow
            });
            return (true, ("Ok", coins));
        });
    }

    /// <summary>
    /// Reserve matured proceeds and queue Sydney-dated, per-account/day/month-limited bank payout.
    /// </summary>
    public (string Result, TradeCreditCashOutRequest? Request) RequestCashOut(string login, long grossUnits, DateTime utcNow)
    {
        // The fee and net are computed before the store is touched, so an amount that cannot cover
        // the minimum fee fails without a write.
        if (!IsCompliantAndEnabled(_cfg)) return ("TradeCreditDisabledOrUnacknowledged", null);
        if (string.IsNullOrWhiteSpace(login) || grossUnits <= 0) return ("InvalidAmount", null);

        var (fee, net, netVnd) = ComputeCashOutFee(_cfg, grossUnits);
        if (net <= 0) return ("AmountBelowMinFee", null);

        // The time zone is resolved once per request, and "today" in that zone drives both the
        // daily and monthly limits.
        var tz = RenvolorStateStore.ResolveTimeZone(null);
        var sydneyToday = RenvolorStateStore.ToTimeZone(DateTime.SpecifyKind(utcNow, DateTimeKind.Utc), tz);

        return _store.Mutate(data =>
        {
            var account = GetOrCreateAccountLocked(data, login);
            if (!account.BankLocked || string.IsNullOrWhiteSpace(account.VerifiedBankAccountNumber))
                return (false, ("VerifiedBankRequired", null));
            // Eligibility is checked against the gross amount, because the lot loop below consumes
            // gross units, fee included.
            if (account.EligibleCashOutUnits(utcNow) < grossUnits)
                return (false, ("NoMaturedProceeds", null));

            // Past requests of any status count against the limits, matched by login without
            // regard to case.
            var previous = data.TradeCreditCashOuts
                .Where(r => string.Equals(r.AccountLogin, login, StringComparison.OrdinalIgnoreCase))
                .ToList();
            // A limit of zero or below disables the daily check. For example, with a limit of
            // 1000, 700 already requested today and 400 now, 1100 exceeds the limit and the
            // request is rejected.
            if (_cfg.TradeCreditCashOutDailyLimitUnits > 0)
            {
                var used = previous
                    .Where(r => RenvolorStateStore.ToTimeZone(DateTime.SpecifyKind(r.CreatedAtUtc, DateTimeKind.Utc), tz).Date == sydneyToday.Date)
                    .Sum(r => r.GrossUnits);
                if (used + grossUnits > _cfg.TradeCreditCashOutDailyLimitUnits)
                    return (false, ("DailyCashOutLimitExceeded", null));
            }
            // The monthly limit uses the same zone and compares year and month. It is skipped when
            // zero or below.
            if (_cfg.TradeCreditCashOutMonthlyLimitUnits > 0)
            {
                var used = previous
                    .Where(r =>
                    {
                        var x = RenvolorStateStore.ToTimeZone(DateTime.SpecifyKind(r.CreatedAtUtc, DateTimeKind.Utc), tz);
                        return x.Year == sydneyToday.Year && x.Month == sydneyToday.Month;
                    })
                    .Sum(r => r.GrossUnits);
                if (used + grossUnits > _cfg.TradeCreditCashOutMonthlyLimitUnits)
                    return (false, ("MonthlyCashOutLimitExceeded", null));
            }

            // Only matured lots are drawn, oldest added first. For example, lots of 300 and 500
            // with 600 requested leave 0 and 200.
            var remaining = grossUnits;
            foreach (var lot in account.ProceedLots
                .Where(l => l.RemainingUnits > 0 && utcNow >= l.EligibleAtUtc)
                .ToList())
            {
                var use = Math.Min(remaining, lot.RemainingUnits);
                lot.RemainingUnits -= use;
                remaining -= use;
                if (remaining == 0) break;
            }

            // The net amount is reserved here until MarkCashOutPaid releases it. Reconcile counts
            // these locked units as liabilities alongside spendable balances.
            account.LockedCashOutUnits += net;
            var req = new TradeCreditCashOutRequest
            {
                CreatedAtUtc = utcNow,
                CreatedAtSydney = EscrowEngine.ToSydneyText(utcNow),
                AccountLogin = login,
                BankBin = account.VerifiedBankBin,
                BankName = account.VerifiedBankName,
                BankAccountNumber = account.VerifiedBankAccountNumber,
                BankAccountName = account.VerifiedBankAccountName,
                GrossUnits = grossUnits,
                FeeUnits = fee,
                NetUnits = net,
                NetVnd = netVnd,
                Status = "Queued"
            };
            // Requests are inserted at the front, newest first, and FirstOrDefault lookups rely on
            // the generated RequestId.
            data.TradeCreditCashOuts.Insert(0, req);
            var vnd = Math.Max(1, _cfg.TradeCreditVndPerUnit);
            AddLedgerLocked(data, login, "CashOutRequest", -net, -net * vnd, req.RequestId, $"Queued cash-out {netVnd:N0} VND (fee {fee})", utcNow);
            if (fee > 0)
            {
                AddLedgerLocked(
                    data,
                    "HOST",
                    "Fee",
                    fee,
                    fee * vnd,
                    req.RequestId,
                    "Cash-out fee",
                    utcNow);
                data.FeeLedger.Insert(0, new EscrowFeeLedgerEntry
                {
                    TimestampUtc = utcNow,
                    TimestampSydney = EscrowEngine.ToSydneyText(utcNow),
                    ContractId = req.RequestId,
                    Mode = "TradeCreditCashOut",
                    Currency = EscrowCurrency.TradeCredit.ToString(),
                    FeeAmount = fee
                });
            }
            return (true, ("Ok", req));
        });
    }

    /// <summary>
    /// This runs without the compliance check, so queued requests can be settled even after Trade
    /// Credit is turned off. Only "Queued" requests move to "Paid"; a repeat call returns
    /// "AlreadyProcessed" with the request.
    /// </summary>
    public (string Result, TradeCreditCashOutRequest? Request) MarkCashOutPaid(string requestId, string payoutRef, DateTime utcNow) =>
        _store.Mutate(data =>
        {
            var req = data.TradeCreditCashOuts.FirstOrDefault(r =>
                string.Equals(r.RequestId, requestId, StringComparison.OrdinalIgnoreCase));
            if (req == null) return (false, ("NotFound", null));
            if (req.Status != "Queued") return (false, ("AlreadyProcessed", req));

            var account = GetOrCreateAccountLocked(data, req.AccountLogin);
            // Floored at zero, so the reservation never goes negative even if the locked total is
            // already lower than this request.
            account.LockedCashOutUnits = Math.Max(0, account.LockedCashOutUnits - req.NetUnits);
            req.Status = "Paid";
            req.PaidAtUtc = utcNow;
            // Without a payout reference, a date-stamped default is used, for example "TCPAID-"
            // followed by the yyyyMMdd date.
            req.PayoutReference = string.IsNullOrWhiteSpace(payoutRef) ? $"TCPAID-{utcNow:yyyyMMdd}" : payoutRef.Trim();
            AddLedgerLocked(data, req.AccountLogin, "CashOutPaid", req.NetUnits, req.NetVnd, req.RequestId, $"Cash-out paid ({req.PayoutReference})", utcNow);
            return (true, ("Ok", req));
        });

    /// <summary>
    /// Runs through Mutate rather than Read because it stores the report in
    /// LastTradeCreditReconciliation.
    /// </summary>
    public TradeCreditReconciliationReport Reconcile(DateTime utcNow) =>
        _store.Mutate(data =>
        {
            // Locked payouts plus spendable balances are actual liabilities.
            var spendable = data.TradeCreditAccounts.Values.Sum(a => a.SpendableUnits);
            var locked = data.TradeCreditAccounts.Values.Sum(a => Math.Max(0L, a.LockedCashOutUnits));
            var actual = spendable + locked;
            // Expected circulation is top-ups minus conversions minus paid cash-outs minus fees.
            // For example, top-ups of 1000, conversions of 100, paid cash-outs of 300 and fees of
            // 50 give 550. Carried-forward rows from trimming have these same kinds, so trimmed
            // history still counts.
            long expected =
                data.TradeCreditLedger
                    .Where(l => l.Kind == "TopUp")
                    .Sum(l => l.Units)
                - data.TradeCreditLedger
                    .Where(l => l.Kind == "ConvertToCoins")
                    .Sum(l => Math.Abs(l.Units))
                - data.TradeCreditLedger
                    .Where(l => l.Kind == "CashOutPaid")
                    .Sum(l => l.Units)
                - data.TradeCreditLedger
                    .Where(l => l.Kind == "Fee")
                    .Sum(l => l.Units);

            var report = new TradeCreditReconciliationReport
            {
                CheckedAtUtc = utcNow,
                CheckedAtSydney = EscrowEngine.ToSydneyText(utcNow),
                ActualCirculatingUnits = actual,
                ExpectedCirculatingUnits = expected,
                TotalTopUpUnits = data.TradeCreditLedger.Where(l => l.Kind == "TopUp").Sum(l => l.Units),
                TotalConvertedToCoinsUnits = data.TradeCreditLedger.Where(l => l.Kind == "ConvertToCoins").Sum(l => Math.Abs(l.Units)),
                TotalCashOutPaidUnits = data.TradeCreditLedger.Where(l => l.Kind == "CashOutPaid").Sum(l => l.Units),
                TotalFeeUnits = data.TradeCreditLedger.Where(l => l.Kind == "Fee").Sum(l => l.Units),
                PendingCashOutUnits = locked
            };
            data.LastTradeCreditReconciliation = report;
            return (true, report);
        });

    /// <summary>
    /// Reconcile runs first and stores its report, then the ledger is read in a separate store
    /// call. The rows come out newest first, and a final RECONCILIATION row follows them.
    /// </summary>
    public string ExportCsv(DateTime utcNow)
    {
        var report = Reconcile(utcNow);
        var rows = _store.Read(d => d.TradeCreditLedger.ToList());
        var sb = new StringBuilder();
        sb.AppendLine("EntryId,TimestampUtc,TimestampSydney,AccountLogin,Kind,Units,VndAmount,Reference,Note");
        foreach (var r in rows)
        {
            sb.AppendLine(string.Join(',',
                CsvCell(r.EntryId),
                CsvCell(r.TimestampUtc.ToString("O", CultureInfo.InvariantCulture)),
                CsvCell(r.TimestampSydney),
                CsvCell(r.AccountLogin),
                CsvCell(r.Kind),
                r.Units.ToString(CultureInfo.InvariantCulture),
                r.VndAmount.ToString(CultureInfo.InvariantCulture),
                CsvCell(r.Reference),
                CsvCell(r.Note)));
        }
        // Invariant formatting keeps the numbers and the round-trip timestamp independent of the
        // server culture.
        sb.AppendLine(FormattableString.Invariant(
            $"RECONCILIATION,{report.CheckedAtUtc:O},{CsvCell(report.CheckedAtSydney)},ALL,Balanced={report.IsBalanced},{report.ActualCirculatingUnits},{report.ExpectedCirculatingUnits},Variance={report.VarianceUnits},Pending={report.PendingCashOutUnits}"));
        return sb.ToString();
    }

    /// <summary>
    /// Unlike GetAccount, this adds the new state to the dictionary, so callers in a Mutate
    /// callback change the stored account in place.
    /// </summary>
    private static TradeCreditAccountState GetOrCreateAccountLocked(EscrowStoreData data, string login)
    {
        if (!data.TradeCreditAccounts.TryGetValue(login, out var account))
        {
            account = new TradeCreditAccountState { LoginName = login };
            data.TradeCreditAccounts[login] = account;
        }
        return account;
    }

    /// <summary>
    /// Spends general units first, then the remaining units of proceed lots in list order, matured
    /// or not. For example, 30 general units with lots of 50 and 40 and a debit of 70 leave 0, 10
    /// and 40. Callers must check the balance first, because any shortfall is silently left
    /// undebited.
    /// </summary>
    private static void DebitSpendableLocked(TradeCreditAccountState acct, long amount)
    {
        var left = amount;
        if (acct.GeneralUnits > 0)
        {
            var use = Math.Min(left, acct.GeneralUnits);
            acct.GeneralUnits -= use;
            left -= use;
        }
        if (left > 0)
        {
            foreach (var lot in acct.ProceedLots.Where(l => l.RemainingUnits > 0))
            {
                var use = Math.Min(left, lot.RemainingUnits);
                lot.RemainingUnits -= use;
                left -= use;
                if (left == 0) break;
            }
        }
    }

    private static void AddLedgerLocked(
        EscrowStoreData data,
        string login,
        string kind,
        long units,
        long vndAmount,
        string? reference,
        string note,
        DateTime utcNow)
    {
        // Entries go to the front, so the ledger is newest first. Trimming folds the oldest
        // entries into carried-forward totals per reconciled kind, within MaxLedgerEntries.
        data.TradeCreditLedger.Insert(0, new TradeCreditLedgerEntry
        {
            TimestampUtc = utcNow,
            TimestampSydney = EscrowEngine.ToSydneyText(utcNow),
            AccountLogin = login,
            Kind = kind,
            Units = units,
            VndAmount = vndAmount,
            Reference = reference,
            Note = note
        });
        // Trimming starts once the cap is passed, so the ledger holds at most MaxLedgerEntries
        // entries after every write.
        if (data.TradeCreditLedger.Count > MaxLedgerEntries)
            data.TradeCreditLedger = TrimLedgerKeepingTotals(data.TradeCreditLedger);
    }

    /// <summary>
    /// Keeps the 4996 newest entries and adds one carried-forward row for each of the four
    /// reconciled kinds found among the dropped ones. For example, from 5001 entries the 5 oldest
    /// are dropped; if 3 are TopUp and 2 are CashSaleSpend, only one TopUp total is added, giving
    /// 4997 entries. Other kinds are dropped without a total. A carried-forward row can itself be
    /// dropped later and folded into a new total, so the sums hold.
    /// </summary>
    private static List<TradeCreditLedgerEntry> TrimLedgerKeepingTotals(IEnumerable<TradeCreditLedgerEntry> ledger)
    {
        string[] kinds = ["TopUp", "ConvertToCoins", "CashOutPaid", "Fee"];
        var all = ledger.ToList();
        var keep = all.Take(MaxLedgerEntries - kinds.Length).ToList();
        var dropped = all.Skip(keep.Count).ToList();
        foreach (var kind in kinds)
        {
            var entries = dropped.Where(l => l.Kind == kind).ToList();
            if (entries.Count == 0) continue;
            keep.Add(new TradeCreditLedgerEntry
            {
                TimestampUtc = entries[0].TimestampUtc,
                TimestampSydney = entries[0].TimestampSydney,
                AccountLogin = "ALL",
                Kind = kind,
                Units = entries.Sum(l => l.Units),
                VndAmount = entries.Sum(l => l.VndAmount),
                Reference = null,
                Note = "Carried-forward total of older entries"
            });
        }
        return keep;
    }

    /// <summary>
    /// Null becomes empty. A value containing a comma, quote, CR or LF is wrapped in quotes with
    /// inner quotes doubled, so a"b,c becomes "a""b,c".
    /// </summary>
    private static string CsvCell(string value)
    {
        var text = value ?? string.Empty;
        if (text.IndexOfAny([',', '"', '\r', '\n']) < 0) return text;
        return $"\"{text.Replace("\"", "\"\"", StringComparison.Ordinal)}\"";
    }
}
