/*
 * Holds the escrow trading rules and applies them to the EscrowStoreData kept by EscrowStore.
 * Static helpers compute fees, banned-item matches and account-age checks, and instance methods
 * add policy from the injected configuration. A contract starts Open and can be accepted,
 * cancelled, expired, withdrawn or frozen by an admin. Acceptance, cancellation and expiry each
 * queue EscrowOwedDelivery records instead of moving goods directly. Those records are listed with
 * PeekOwedDeliveries, removed with TakeOwedDelivery, and put back with RestoreOwedDelivery.
 * Reputation counters and the fee ledger change inside the same Mutate callback as the status
 * change that causes them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.Escrow
{
    /// <summary>
    /// Pure in-memory escrow policy and storage operations. Every public method
    /// that mutates state performs a deterministic atomic read, mutation, and
    /// durable publication inside <see cref="EscrowStore.Mutate"/>. Callers own
    /// character locking and multi-domain compensation.
    /// </summary>
    public sealed class EscrowEngine
    {
        /// <summary>
        /// Upper bound on FeeLedger length. Acceptance inserts new entries at the front and cuts
        /// the tail once the count passes this, so only the 500 most recent fees are kept.
        /// </summary>
        private const int MaxFeeLedgerEntries = 500;

        private readonly EscrowConfiguration _cfg;
        private readonly EscrowStore _store;

        public EscrowEngine(EscrowConfiguration configuration, EscrowStore store)
        {
            // A null configuration falls back to a default EscrowConfiguration. A null store is
            // rejected because every operation reads or mutates through it.
            _cfg = configuration ?? new EscrowConfiguration();
            _store = store ?? throw new ArgumentNullException(nameof(store));
        }

        public EscrowConfiguration Configuration => _cfg;

        public EscrowStore Store => _store;

        /// <summary>
        /// Forces the input's Kind to Utc before converting, so a Local or Unspecified value is
        /// treated as UTC rather than shifted. The zone is whatever
        /// RenvolorStateStore.ResolveTimeZone returns for null, and the text uses invariant culture
        /// with a literal Sydney suffix.
        /// </summary>
        public static string ToSydneyText(DateTime utc)
        {
            var syd = RenvolorStateStore.ResolveTimeZone(null);
            var local = RenvolorStateStore.ToTimeZone(DateTime.SpecifyKind(utc, DateTimeKind.Utc), syd);
            return local.ToString("yyyy-MM-dd HH:mm 'Sydney'", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Yields, in order: total fee, the part taken from the seller's proceeds, the part added
        /// to the buyer's debit, the buyer's debit and the seller's proceeds. For example, price
        /// 1000 at 5% with no min or max gives a fee of 50. Buyer payer then gives debit 1050 and
        /// proceeds 1000. Under Split, a fee of 51 gives buyer share 25 and seller share 26.
        /// </summary>
        public static EscrowFeeBreakdown ComputeFee(EscrowConfiguration cfg, long priceAmount)
        {
            ArgumentNullException.ThrowIfNull(cfg);
            // A non-positive price or percent means no fee at all, with both totals equal to the
            // price as passed in.
            if (priceAmount <= 0 || cfg.FeePercent <= 0)
                return new EscrowFeeBreakdown(0, 0, 0, priceAmount, priceAmount);

            // The percent is capped at 25 whatever the config says, so a configured 40 charges
            // 25%.
            var pct = Math.Clamp(cfg.FeePercent, 0, 25);
            long fee = (long)Math.Round(priceAmount * (pct / 100.0), MidpointRounding.AwayFromZero);
            // MinFee only raises fees computed from a positive percent. A MaxFee of zero or less
            // means no ceiling.
            if (fee < cfg.MinFee) fee = cfg.MinFee;
            if (cfg.MaxFee > 0 && fee > cfg.MaxFee) fee = cfg.MaxFee;

            // The fee never exceeds the price. A price of 10 with MinFee 50 gives a fee of 10, so
            // seller proceeds cannot go below zero.
            fee = Math.Clamp(fee, 0, Math.Max(0, priceAmount));
            // Split gives the odd unit to the seller (fee - fee/2 is at least fee/2). Any FeePayer
            // other than Buyer or Split charges the whole fee to the seller.
            return cfg.FeePayer switch
            {
                EscrowFeePayer.Buyer => new EscrowFeeBreakdown(
                    fee,
                    0,
                    fee,
                    BuyerTotalDebit: priceAmount + fee,
                    NetSellerProceeds: priceAmount),
                EscrowFeePayer.Split => new EscrowFeeBreakdown(
                    fee,
                    fee - fee / 2,
                    fee / 2,
                    BuyerTotalDebit: priceAmount + (fee / 2),
                    NetSellerProceeds: Math.Max(0, priceAmount - (fee - fee / 2))),
                _ => new EscrowFeeBreakdown(
                    fee,
                    fee,
                    0,
                    BuyerTotalDebit: priceAmount,
                    NetSellerProceeds: Math.Max(0, priceAmount - fee)),
            };
        }

        /// <summary>
        /// Passes when the requirement is disabled (zero or less) or the registration date is
        /// unknown (DateTime.MinValue). With 7 days required and registration 6.5 days before
        /// utcNow, TotalDays is 6.5 and the check fails. utcNow is compared as given, so it is
        /// expected to be UTC.
        /// </summary>
        public static bool MeetsAccountAgeRequirement(EscrowConfiguration cfg, DateTime registrationDateUtc, DateTime utcNow)
        {
            ArgumentNullException.ThrowIfNull(cfg);
            if (cfg.MinAccountAgeDays <= 0 || registrationDateUtc == DateTime.MinValue) return true;
            return (utcNow - DateTime.SpecifyKind(registrationDateUtc, DateTimeKind.Utc)).TotalDays >= cfg.MinAccountAgeDays;
        }

        /// <summary>
        /// Each configured entry is trimmed and compared, ignoring case, with "group:number",
        /// "group/number" or the trimmed English name. Group 12 number 15 matches either "12:15" or
        /// "12/15". Null entries never match, and a blank name skips the name test.
        /// </summary>
        public static bool IsBannedItem(EscrowConfiguration cfg, byte group, short number, string? nameEn = null)
        {
            ArgumentNullException.ThrowIfNull(cfg);
            if (cfg.BannedItems == null || cfg.BannedItems.Count == 0) return false;
            string code = $"{group}:{number}";
            string slashCode = $"{group}/{number}";
            return cfg.BannedItems.Any(b =>
                string.Equals(b?.Trim(), code, StringComparison.OrdinalIgnoreCase)
                || string.Equals(b?.Trim(), slashCode, StringComparison.OrdinalIgnoreCase)
                || (!string.IsNullOrWhiteSpace(nameEn) && string.Equals(b?.Trim(), nameEn.Trim(), StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// TradeCredit also requires EscrowTradeCreditEngine.IsCompliantAndEnabled even when it is
        /// listed. A null or empty AllowedCurrencies list allows every other currency.
        /// </summary>
        public bool IsCurrencyAllowed(EscrowCurrency currency)
        {
            if (currency == EscrowCurrency.TradeCredit
                && !EscrowTradeCreditEngine.IsCompliantAndEnabled(_cfg))
                return false;
            return _cfg.AllowedCurrencies == null || _cfg.AllowedCurrencies.Count == 0 || _cfg.AllowedCurrencies.Contains(currency);
        }

        /// <summary>
        /// Each threshold of zero or less disables its own test, and any single passing test marks
        /// the deal high value. Zen prices are tested against the Zen threshold and the three coin
        /// currencies against the coin threshold. Other currencies, such as TradeCredit, can only
        /// qualify through the escrowed goods.
        /// </summary>
        public bool IsHighValue(EscrowCurrency priceCurrency, long priceAmount, long escrowedZen, IReadOnlyCollection<EscrowJewelLine>? escrowedJewels)
        {
            if (priceCurrency == EscrowCurrency.Zen && _cfg.HighValueThresholdZen > 0 && priceAmount >= _cfg.HighValueThresholdZen) return true;
            if ((priceCurrency == EscrowCurrency.WCoinC || priceCurrency == EscrowCurrency.WCoinP || priceCurrency == EscrowCurrency.GoblinPoints)
                && _cfg.HighValueThresholdCoins > 0 && priceAmount >= _cfg.HighValueThresholdCoins) return true;
            // Jewel currencies are recognised by the enum range JewelBless..JewelLife, so reordering
            // EscrowCurrency changes which prices count as jewels. The same range test picks the
            // jewel payout in AcceptContractAtomic.
            long priceJewels = priceCurrency >= EscrowCurrency.JewelBless && priceCurrency <= EscrowCurrency.JewelLife
                ? priceAmount
                : 0;
            // Negative quantities count as zero, so jewel lines of 3 and 4 total 7. The threshold
            // is compared with the jewel price or with this count separately, never with their
            // sum.
            int escrowedJewelCount = escrowedJewels is null ? 0 : escrowedJewels.Sum(j => Math.Max(0, j.Quantity));
            if (_cfg.HighValueThresholdJewels > 0 &&
                (priceJewels >= _cfg.HighValueThresholdJewels || escrowedJewelCount >= _cfg.HighValueThresholdJewels))
                return true;
            // Escrowed Zen is tested against the Zen threshold whatever currency the price uses.
            if (_cfg.HighValueThresholdZen > 0 && escrowedZen >= _cfg.HighValueThresholdZen) return true;
            return false;
        }

        /// <summary>
        /// Returns the latest still-future lock held by this login on the exact group, number and
        /// level, or null. When PostEscrowTradeCooldownHours is zero or less it returns null even
        /// if stored entries are still unexpired.
        /// </summary>
        public DateTime? GetItemTradeLockUntil(string login, byte group, short number, byte level, DateTime utcNow)
        {
            if (string.IsNullOrWhiteSpace(login) || _cfg.PostEscrowTradeCooldownHours <= 0)
                return null;
            return _store.Read(data => data.ItemTradeCooldowns
                .Where(c => string.Equals(c.LoginName, login, StringComparison.OrdinalIgnoreCase) &&
                    c.Group == group && c.Number == number && c.Level == level && c.LockedUntilUtc > utcNow)
                .OrderByDescending(c => c.LockedUntilUtc)
                .Select(c => (DateTime?)c.LockedUntilUtc)
                .FirstOrDefault());
        }

        public (string Code, EscrowContract? Contract) CreateContract(
            string sellerLogin,
            string sellerCharacter,
            string targetBuyer,
            IReadOnlyList<EscrowItemSnapshot> items,
            long escrowedZen,
            IReadOnlyList<EscrowJewelLine>? escrowedJewels,
            EscrowCurrency priceCurrency,
            long priceAmount,
            int deadlineHours,
            bool confirmHighValue,
            DateTime utcNow)
        {
            // Checks that need no store data run first: login, non-empty goods, price and
            // currency, banned items, high-value confirmation and self-targeting. The first
            // failure is returned with a null contract.
            if (string.IsNullOrWhiteSpace(sellerLogin)) return ("NotAuthenticated", null);
            var itemList = items?.ToList() ?? new List<EscrowItemSnapshot>();
            // Jewel lines with non-positive quantity are dropped before the emptiness and
            // high-value tests, so a list of only zero quantities counts as no jewels.
            var jewelList = escrowedJewels?.Where(j => j.Quantity > 0).ToList() ?? new List<EscrowJewelLine>();
            if (itemList.Count == 0 && escrowedZen <= 0 && jewelList.Count == 0)
                return ("EmptyGoods", null);
            if (priceAmount <= 0 || !IsCurrencyAllowed(priceCurrency)) return ("InvalidPrice", null);
            foreach (var it in itemList)
                if (IsBannedItem(_cfg, it.Group, it.Number, it.NameEn)) return ("BannedItem", null);
            if (IsHighValue(priceCurrency, priceAmount, escrowedZen, jewelList) && !confirmHighValue)
                return ("NeedsHighValueConfirmation", null);
            // A null target becomes empty, and AcceptContractAtomic then lets any buyer accept.
            // The target is compared with both the seller's login and character name.
            var trimmedBuyer = (targetBuyer ?? string.Empty).Trim();
            if (string.Equals(trimmedBuyer, sellerLogin, StringComparison.OrdinalIgnoreCase)
                || string.Equals(trimmedBuyer, sellerCharacter, StringComparison.OrdinalIgnoreCase))
                return ("SelfTargetNotAllowed", null);

            // Deadline 0 with default 48 and max 24 gives 24. Deadline 500 with max 0 gives 1,
            // because the upper bound is at least 1.
            int hours = deadlineHours <= 0 ? _cfg.DefaultDeadlineHours : deadlineHours;
            hours = Math.Clamp(hours, 1, Math.Max(1, _cfg.MaxDeadlineHours));
            // The fee is computed once here and stored on the contract, so acceptance uses these
            // figures even if the config changes later.
            var fee = ComputeFee(_cfg, priceAmount);
            var expires = utcNow.AddHours(hours);

            return _store.Mutate(data =>
            {
                // Counted inside Mutate so that concurrent creates by one seller see each other.
                // Only Open contracts count, frozen ones do not, and a configured limit of 0 still
                // allows one.
                if (data.Contracts.Count(c =>
                        c.Status == EscrowContractStatus.Open
                        && string.Equals(c.SellerLogin, sellerLogin, StringComparison.OrdinalIgnoreCase)) >= Math.Max(1, _cfg.MaxOpenContractsPerAccount))
                    return (Changed: false, Result: (Code: "TooManyOpenContracts", Contract: (EscrowContract?)null));

                // The id is "C-" plus the first 8 hex digits of a new Guid in upper case.
                // EscrowedZen is stored clamped to at least 0.
                var contract = new EscrowContract
                {
                    ContractId = "C-" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant(),
                    Mode = "InGame",
                    Status = EscrowContractStatus.Open,
                    CreatedAtUtc = utcNow,
                    CreatedAtSydney = ToSydneyText(utcNow),
                    ExpiresAtUtc = expires,
                    ExpiresAtSydney = ToSydneyText(expires),
                    SellerLogin = sellerLogin,
                    SellerCharacter = sellerCharacter,
                    TargetBuyer = trimmedBuyer,
                    Items = itemList,
                    EscrowedZen = Math.Max(0, escrowedZen),
                    EscrowedJewels = jewelList,
                    PriceCurrency = priceCurrency,
                    PriceAmount = priceAmount,
                    FeePayer = _cfg.FeePayer,
                    FeeAmount = fee.TotalFee,
                    BuyerTotalDebit = fee.BuyerTotalDebit,
                    NetSellerProceeds = fee.NetSellerProceeds,
                };
                // Inserting at the front keeps Contracts newest first. Lookups by id use the first
                // match.
                data.Contracts.Insert(0, contract);
                return (Changed: true, Result: (Code: "Ok", Contract: (EscrowContract?)contract));
            });
        }

        /// <summary>
        /// Atomically validate an open contract, debit the buyer for the sale
        /// price through <paramref name="paymentDebiter"/>, and only then
        /// complete the contract and queue item/Zen/Jewel deliveries. Returns
        /// AlreadyClosed when a competing buyer already won. Payment failures
        /// leave the contract open.
        /// </summary>
        public (string Code, EscrowContract? Contract) AcceptContractAtomic(
            string buyerLogin,
            string buyerCharacter,
            string contractId,
            bool confirmHighValue,
            DateTime utcNow,
            Func<EscrowContract, bool>? paymentDebiter = null,
            string? completedAttemptScope = null)
        {
            // A blank login or id is rejected before the store is touched.
            if (string.IsNullOrWhiteSpace(buyerLogin) || string.IsNullOrWhiteSpace(contractId))
                return ("InvalidRequest", null);

            return _store.Mutate(data =>
            {
                var contract = data.Contracts.FirstOrDefault(c => string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
                if (contract is null) return (Changed: false, Result: (Code: "NotFound", Contract: (EscrowContract?)null));
                // A completed contract whose non-empty attempt scope (ordinal) and buyer both
                // match is a retry of a finished accept. It returns the contract without debiting
                // or queuing again. Without a scope, a repeat gets AlreadyClosed.
                if (contract.Status == EscrowContractStatus.Completed
                    && !string.IsNullOrEmpty(completedAttemptScope)
                    && string.Equals(contract.CompletedAttemptScope, completedAttemptScope, StringComparison.Ordinal)
                    && string.Equals(contract.AcceptedByLogin, buyerLogin, StringComparison.OrdinalIgnoreCase))
                    return (Changed: false, Result: (Code: "ReplayCompleted", Contract: (EscrowContract?)contract));
                // Freezing is checked before status, so a frozen contract reports Frozen rather
                // than AlreadyClosed.
                if (contract.FrozenByAdmin || contract.Status == EscrowContractStatus.Frozen)
                    return (Changed: false, Result: (Code: "Frozen", Contract: (EscrowContract?)null));
                if (contract.Status != EscrowContractStatus.Open) return (Changed: false, Result: (Code: "AlreadyClosed", Contract: (EscrowContract?)null));
                // Expiry is applied on demand here. The return delivery is queued and Changed is
                // true, so the expiry persists even though the accept fails.
                if (utcNow >= contract.ExpiresAtUtc)
                {
                    ExpireSingleLocked(data, contract, utcNow);
                    return (Changed: true, Result: (Code: "Expired", Contract: (EscrowContract?)null));
                }
                // The seller is matched by login only.
                if (string.Equals(contract.SellerLogin, buyerLogin, StringComparison.OrdinalIgnoreCase))
                    return (Changed: false, Result: (Code: "OwnContract", Contract: (EscrowContract?)null));
                if (!string.IsNullOrWhiteSpace(contract.TargetBuyer))
                {
                    var ok = string.Equals(contract.TargetBuyer, buyerLogin, StringComparison.OrdinalIgnoreCase) ||
                             string.Equals(contract.TargetBuyer, buyerCharacter, StringComparison.OrdinalIgnoreCase);
                    if (!ok) return (Changed: false, Result: (Code: "WrongBuyer", Contract: (EscrowContract?)null));
                }
                if (IsHighValue(contract.PriceCurrency, contract.PriceAmount, contract.EscrowedZen, contract.EscrowedJewels) && !confirmHighValue)
                    return (Changed: false, Result: (Code: "NeedsHighValueConfirmation", Contract: (EscrowContract?)null));
                // The debiter runs inside Mutate after every other check, so the buyer is charged
                // only for a contract that will complete. A false result leaves the contract
                // untouched. With no debiter, no debit happens here.
                if (paymentDebiter != null && !paymentDebiter(contract))
                    return (Changed: false, Result: (Code: "PaymentFailed", Contract: (EscrowContract?)null));

                // CAS completion only after successful payment debit.
                contract.Status = EscrowContractStatus.Completed;
                contract.AcceptedByLogin = buyerLogin;
                contract.AcceptedByCharacter = buyerCharacter;
                contract.ClosedAtUtc = utcNow;
                // Storing the scope lets an identical later call be recognised by the replay check
                // above.
                contract.CompletedAttemptScope = completedAttemptScope;

                // With a 24-hour setting the lock ends 24 hours after utcNow. Zero or less gives
                // null, meaning no cooldown entries and a delivery without a lock time.
                DateTime? cooldown = _cfg.PostEscrowTradeCooldownHours > 0
                    ? utcNow.AddHours(_cfg.PostEscrowTradeCooldownHours)
                    : (DateTime?)null;

                // The goods lists are copied with ToList, so the delivery holds separate lists
                // from the contract.
                data.OwedDeliveries.Add(new EscrowOwedDelivery
                {
                    ContractId = contract.ContractId,
                    RecipientLogin = buyerLogin,
                    ReasonEn = $"Escrow contract {contract.ContractId} goods from {contract.SellerCharacter}",
                    ReasonVi = $"Hàng hợp đồng ký gửi {contract.ContractId} từ {contract.SellerCharacter}",
                    Items = contract.Items.ToList(),
                    Zen = contract.EscrowedZen,
                    Jewels = contract.EscrowedJewels.ToList(),
                    CreatedAtUtc = utcNow,
                    ItemTradeCooldownUntilUtc = cooldown,
                });

                if (cooldown.HasValue)
                {
                    // One cooldown entry per item, including its English name.
                    // GetItemTradeLockUntil later matches these by group, number and level.
                    foreach (var it in contract.Items)
                    {
                        data.ItemTradeCooldowns.Add(new EscrowTradeCooldownEntry
                        {
                            LoginName = buyerLogin,
                            Group = it.Group,
                            Number = it.Number,
                            Level = it.Level,
                            ItemName = it.NameEn,
                            LockedUntilUtc = cooldown.Value,
                        });
                    }
                }

                // A seller payout is queued for Zen, coin and jewel prices, in the price's currency.
                if (contract.PriceCurrency is EscrowCurrency.Zen or EscrowCurrency.WCoinC or EscrowCurrency.WCoinP or EscrowCurrency.GoblinPoints &&
                    contract.NetSellerProceeds > 0)
                {
                    // A Zen price pays into the Zen field, and coin prices pay into Coins tagged
                    // with the price currency. NetSellerProceeds already has the seller's fee
                    // share removed.
                    var zen = contract.PriceCurrency == EscrowCurrency.Zen;
                    data.OwedDeliveries.Add(new EscrowOwedDelivery
                    {
                        ContractId = contract.ContractId,
                        RecipientLogin = contract.SellerLogin,
                        ReasonEn = $"Escrow contract {contract.ContractId} {contract.PriceCurrency} payout",
                        ReasonVi = $"Thanh toán {contract.PriceCurrency} hợp đồng {contract.ContractId}",
                        Zen = zen ? contract.NetSellerProceeds : 0,
                        CoinCurrency = contract.PriceCurrency,
                        Coins = zen ? 0 : contract.NetSellerProceeds,
                        CreatedAtUtc = utcNow,
                    });
                }
                else if (contract.PriceCurrency >= EscrowCurrency.JewelBless &&
                    contract.PriceCurrency <= EscrowCurrency.JewelLife &&
                    contract.NetSellerProceeds > 0)
                {
                    data.OwedDeliveries.Add(new EscrowOwedDelivery
                    {
                        ContractId = contract.ContractId,
                        RecipientLogin = contract.SellerLogin,
                        ReasonEn = $"Escrow contract {contract.ContractId} Jewel payout",
                        ReasonVi = $"Thanh toán Ngọc hợp đồng {contract.ContractId}",
                        Jewels =
                        [
                            new EscrowJewelLine
                            {
                                // The jewel key is the currency's enum name, and the quantity is
                                // capped at int.MaxValue.
                                JewelKey = contract.PriceCurrency.ToString(),
                                Quantity = (int)Math.Min(int.MaxValue, contract.NetSellerProceeds),
                            },
                        ],
                        CreatedAtUtc = utcNow,
                    });
                }

                // Only a nonzero fee is recorded. The newest entry goes first, so the trim below
                // keeps the latest 500.
                if (contract.FeeAmount > 0)
                {
                    data.FeeLedger.Insert(0, new EscrowFeeLedgerEntry
                    {
                        TimestampUtc = utcNow,
                        TimestampSydney = ToSydneyText(utcNow),
                        ContractId = contract.ContractId,
                        Mode = contract.Mode,
                        Currency = contract.PriceCurrency.ToString(),
                        FeeAmount = contract.FeeAmount,
                    });
                    if (data.FeeLedger.Count > MaxFeeLedgerEntries)
                        data.FeeLedger = data.FeeLedger.Take(MaxFeeLedgerEntries).ToList();
                }

                // Each party gains one completed trade, which adds 10 to its score.
                UpdateReputationLocked(data, contract.SellerLogin, completedDelta: 1, cancelledDelta: 0);
                UpdateReputationLocked(data, buyerLogin, completedDelta: 1, cancelledDelta: 0);
                return (Changed: true, Result: (Code: "Ok", Contract: (EscrowContract?)contract));
            });
        }

        public (string Code, EscrowContract? Contract) CancelContract(
            string actorLogin,
            string contractId,
            bool isAdmin,
            string reason,
            DateTime utcNow)
        {
            // Sellers can cancel only Open contracts, while admins can also cancel Frozen ones.
            // Either way the goods and any unreleased bond go back to the seller.
            return _store.Mutate(data =>
            {
                var contract = data.Contracts.FirstOrDefault(c => string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
                if (contract is null) return (Changed: false, Result: (Code: "NotFound", Contract: (EscrowContract?)null));
                if (contract.Status != EscrowContractStatus.Open && !(isAdmin && contract.Status == EscrowContractStatus.Frozen))
                    return (Changed: false, Result: (Code: "NotOpen", Contract: (EscrowContract?)null));
                // A non-admin is refused while FrozenByAdmin is set, and must be the seller.
                // actorLogin is not checked for admins.
                if (!isAdmin && contract.FrozenByAdmin) return (Changed: false, Result: (Code: "Frozen", Contract: (EscrowContract?)null));
                if (!isAdmin && !string.Equals(contract.SellerLogin, actorLogin, StringComparison.OrdinalIgnoreCase))
                    return (Changed: false, Result: (Code: "NotSeller", Contract: (EscrowContract?)null));

                contract.Status = EscrowContractStatus.Cancelled;
                // Clearing the freeze flag keeps a cancelled contract from still reading as
                // frozen. The reason goes into AdminReason for seller cancels too.
                contract.FrozenByAdmin = false;
                contract.AdminReason = reason;
                contract.ClosedAtUtc = utcNow;
                // Return bond to seller when cancelled (no dispute penalty).
                long bondReturn = contract.DirectVnd is { SellerBondCoins: > 0, BondReleased: false, BondForfeited: false }
                    ? contract.DirectVnd.SellerBondCoins
                    : 0;
                // Marking BondReleased makes any later cancel or expiry compute a bond return of
                // 0, so the bond is not returned twice.
                if (bondReturn > 0 && contract.DirectVnd is { } bondContract)
                {
                    bondContract.BondReleased = true;
                }

                // The return delivery is queued even when Coins is 0. Without DirectVnd the coin
                // currency defaults to WCoinC.
                data.OwedDeliveries.Add(new EscrowOwedDelivery
                {
                    ContractId = contract.ContractId,
                    RecipientLogin = contract.SellerLogin,
                    ReasonEn = $"Cancelled escrow {contract.ContractId} return",
                    ReasonVi = $"Hoàn trả hàng hủy hợp đồng {contract.ContractId}",
                    Items = contract.Items.ToList(),
                    Zen = contract.EscrowedZen,
                    Jewels = contract.EscrowedJewels.ToList(),
                    CoinCurrency = contract.DirectVnd?.SellerBondCurrency ?? EscrowCurrency.WCoinC,
                    Coins = bondReturn,
                    CreatedAtUtc = utcNow,
                });

                // Only seller-initiated cancels cost reputation: one more cancellation lowers the
                // score by 2.
                if (!isAdmin) UpdateReputationLocked(data, contract.SellerLogin, cancelledDelta: 1, completedDelta: 0);
                return (Changed: true, Result: (Code: "Ok", Contract: (EscrowContract?)contract));
            });
        }

        /// <summary>
        /// Deletes an Open, never-accepted contract from the list outright. Unlike CancelContract,
        /// no return delivery or reputation change is recorded. Returns false when the contract is
        /// missing, not Open or already accepted.
        /// </summary>
        public bool WithdrawUnsavedContract(string contractId)
        {
            return _store.Mutate(data =>
            {
                var contract = data.Contracts.FirstOrDefault(c =>
                {
                    return string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase);
                });
                if (contract is null ||
                    contract.Status != EscrowContractStatus.Open ||
                    !string.IsNullOrEmpty(contract.AcceptedByLogin))
                {
                    return (Changed: false, Result: false);
                }
                data.Contracts.Remove(contract);
                return (Changed: true, Result: true);
            });
        }

        public bool SetFrozen(string contractId, bool freeze, string reason)
        {
            return _store.Mutate(data =>
            {
                var contract = data.Contracts.FirstOrDefault(c => string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
                if (contract is null) return (Changed: false, Result: false);
                // Only Open or Frozen contracts can be toggled, and terminal statuses return
                // false. Unfreezing sets Open even if the deadline has passed, leaving the next
                // expiry sweep or accept attempt to expire it. The reason is overwritten in both
                // directions.
                if (contract.Status == EscrowContractStatus.Completed ||
                    contract.Status == EscrowContractStatus.Cancelled ||
                    contract.Status == EscrowContractStatus.Expired)
                    return (Changed: false, Result: false);
                contract.FrozenByAdmin = freeze;
                contract.Status = freeze ? EscrowContractStatus.Frozen : EscrowContractStatus.Open;
                contract.AdminReason = reason;
                return (Changed: true, Result: true);
            });
        }

        public int ExpireDueContracts(DateTime utcNow)
        {
            // Frozen contracts are skipped until unfrozen. ExpireSingleLocked changes status and
            // appends to OwedDeliveries but never adds or removes Contracts entries, so the lazy
            // Where over Contracts is not disturbed. Changed is set only when something expired.
            return _store.Mutate(data =>
            {
                int expired = 0;
                foreach (var c in data.Contracts.Where(c => c.Status == EscrowContractStatus.Open && !c.FrozenByAdmin && utcNow >= c.ExpiresAtUtc))
                {
                    ExpireSingleLocked(data, c, utcNow);
                    expired++;
                }
                return (Changed: expired > 0, Result: expired);
            });
        }

        public List<EscrowOwedDelivery> PeekOwedDeliveries(string login)
        {
            // Lists a recipient's pending deliveries without removing them. TakeOwedDelivery is
            // what claims one.
            return _store.Read(d => d.OwedDeliveries.Where(o => string.Equals(o.RecipientLogin, login, StringComparison.OrdinalIgnoreCase)).ToList());
        }

        public EscrowOwedDelivery? TakeOwedDelivery(string deliveryId)
        {
            // Removes the entry matched by DeliveryId (ordinal) before handing it out, so two
            // takers cannot both receive it. Returns null when the id is absent.
            return _store.Mutate(d =>
            {
                var idx = d.OwedDeliveries.FindIndex(o => string.Equals(o.DeliveryId, deliveryId, StringComparison.Ordinal));
                if (idx < 0) return (Changed: false, Result: (EscrowOwedDelivery?)null);
                var entry = d.OwedDeliveries[idx];
                d.OwedDeliveries.RemoveAt(idx);
                return (Changed: true, Result: entry);
            });
        }

        public void RestoreOwedDelivery(EscrowOwedDelivery delivery)
        {
            ArgumentNullException.ThrowIfNull(delivery);
            // Puts a taken delivery back, appended at the end. If an entry with the same id is
            // already present nothing changes, so repeated restores do not duplicate it.
            _store.Mutate(d =>
            {
                if (d.OwedDeliveries.Any(o => string.Equals(o.DeliveryId, delivery.DeliveryId, StringComparison.Ordinal)))
                    return (Changed: false, Result: true);
                d.OwedDeliveries.Add(delivery);
                return (Changed: true, Result: true);
            });
        }

        public EscrowReputationEntry GetReputation(string login)
        {
            // An unknown login gets a fresh zeroed entry that is not stored.
            return _store.Read(d => d.Reputations.TryGetValue(login, out var s) ? s : new EscrowReputationEntry { LoginName = login });
        }

        internal static void ApplyReputationLocked(EscrowStoreData data, string login, int completed, int cancelled, int disputed = 0)
        {
            // Blank logins are ignored, and an entry is created on first use. Counters add the
            // deltas as given. Every call in this class passes data from inside a Mutate callback.
            if (string.IsNullOrWhiteSpace(login)) return;
            if (!data.Reputations.TryGetValue(login, out var rep))
            {
                rep = new EscrowReputationEntry { LoginName = login };
                data.Reputations[login] = rep;
            }
            rep.Completed += completed;
            rep.Cancelled += cancelled;
            rep.DisputesLost += disputed;
            // Example: 5 completed, 3 cancelled and 1 dispute lost gives 50 - 6 - 25 = 19. Results
            // below zero floor at 0.
            rep.Score = Math.Max(0, (rep.Completed * 10) - (rep.Cancelled * 2) - (rep.DisputesLost * 25));
        }

        /// <summary>
        /// Service-shop / contract recipient path — same cooldown and owed-delivery
        /// shape as <see cref="AcceptContractAtomic"/> completion.
        /// </summary>
        internal static void RecordCooldownAndDeliverToBuyerLocked(
            EscrowConfiguration cfg,
            EscrowStoreData data,
            EscrowContract contract,
            string buyerLogin,
            DateTime utcNow)
        {
            // Unlike acceptance, these cooldown entries carry no item name, and expired entries
            // are pruned. Status, seller payout, fee ledger and reputation are left to the caller.
            DateTime? cooldown = cfg.PostEscrowTradeCooldownHours > 0
                ? utcNow.AddHours(cfg.PostEscrowTradeCooldownHours)
                : (DateTime?)null;

            if (cooldown.HasValue)
            {
                foreach (var it in contract.Items)
                {
                    data.ItemTradeCooldowns.Add(new EscrowTradeCooldownEntry
                    {
                        LoginName = buyerLogin,
                        Group = it.Group,
                        Number = it.Number,
                        Level = it.Level,
                        LockedUntilUtc = cooldown.Value,
                    });
                }
                // Drops cooldowns that ended more than a day before utcNow, and only when
                // cooldowns are enabled. Entries that ended within the last day stay, but
                // GetItemTradeLockUntil ignores them.
                data.ItemTradeCooldowns.RemoveAll(c => c.LockedUntilUtc <= utcNow.AddDays(-1));
            }

            data.OwedDeliveries.Add(new EscrowOwedDelivery
            {
                ContractId = contract.ContractId,
                RecipientLogin = buyerLogin,
                ReasonEn = $"Escrow contract {contract.ContractId} purchase",
                ReasonVi = $"Nhận vật phẩm hợp đồng ký gửi {contract.ContractId}",
                Items = contract.Items.ToList(),
                Zen = contract.EscrowedZen,
                Jewels = contract.EscrowedJewels.ToList(),
                CreatedAtUtc = utcNow,
                ItemTradeCooldownUntilUtc = cooldown,
            });
        }

        /// <summary>
        /// Used by AcceptContractAtomic and ExpireDueContracts. It returns goods and any unreleased
        /// bond like CancelContract does, but leaves FrozenByAdmin, AdminReason and reputation
        /// untouched.
        /// </summary>
        private static void ExpireSingleLocked(EscrowStoreData data, EscrowContract contract, DateTime utcNow)
        {
            contract.Status = EscrowContractStatus.Expired;
            contract.ClosedAtUtc = utcNow;
            long bondReturn = contract.DirectVnd is { SellerBondCoins: > 0, BondReleased: false, BondForfeited: false }
                ? contract.DirectVnd.SellerBondCoins
                : 0;
            if (bondReturn > 0 && contract.DirectVnd is { } expDirect)
                expDirect.BondReleased = true;
            data.OwedDeliveries.Add(new EscrowOwedDelivery
            {
                ContractId = contract.ContractId,
                RecipientLogin = contract.SellerLogin,
                ReasonEn = $"Expired escrow {contract.ContractId} return",
                ReasonVi = $"Hoàn trả hàng hết hạn hợp đồng {contract.ContractId}",
                Items = contract.Items.ToList(),
                Zen = contract.EscrowedZen,
                Jewels = contract.EscrowedJewels.ToList(),
                CoinCurrency = contract.DirectVnd?.SellerBondCurrency ?? EscrowCurrency.WCoinC,
                Coins = bondReturn,
                CreatedAtUtc = utcNow,
            });
        }

        private static void UpdateReputationLocked(EscrowStoreData data, string login, int completedDelta, int cancelledDelta)
        {
            // Disputes are always passed as 0 here, so only completed and cancelled counts move.
            ApplyReputationLocked(data, login, completedDelta, cancelledDelta, 0);
        }
    }
}
