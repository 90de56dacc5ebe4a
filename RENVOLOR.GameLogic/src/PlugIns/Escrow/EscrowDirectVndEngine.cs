/*
 * Runs purchase orders where a buyer pays VND into the seller's bank account while the seller's
 * items, zen, jewels and optional coin bond are held in a shared EscrowStore. A contract moves
 * from Open to ReservedForPayment (ReserveForPayment), optionally to BuyerMarkedPaid
 * (MarkBuyerPaid), then to Completed once the seller confirms or VerifyAndCompleteWebhook accepts
 * a signed callback. ProcessTimeouts reopens reservations whose payment window lapsed and disputes
 * stale paid marks. OpenDispute can also move a contract to Disputed, and only ResolveDispute
 * closes a Disputed contract. Each state change runs inside a _store.Mutate lambda whose first
 * result element is true only on paths that changed data, and the private *Locked helpers are
 * called only from within such lambdas.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace RENVOLOR.GameLogic.PlugIns.Escrow;

/// <summary>
/// Direct_VND purchase-order escrow engine. The buyer pays VND directly to the
/// seller's own bank account after a system-generated unique transfer reference
/// is assigned. The seller's declared goods are escrowed up front; completion
/// requires either seller confirmation of received money or a verified
/// authenticated bank-callback webhook envelope (HMAC-SHA256, nonce replay
/// protection, amount + reference match).
/// </summary>
public sealed class EscrowDirectVndEngine
{
    /// <summary>
    /// Replay rejection lasts only while a nonce stays in this list; the timestamp skew check
    /// separately bounds how old a signed message may be.
    /// </summary>
    private const int MaxStoredNonces = 1000;
    /// <summary>
    /// Largest allowed difference, in either direction, between the webhook's signed Unix timestamp
    /// and utcNow; 300 seconds is five minutes.
    /// </summary>
    private const long MaxWebhookSkewSeconds = 300;
    /// <summary>
    /// The fee ledger keeps at most this many entries, newest first; TrimLedgerLocked drops any
    /// beyond it.
    /// </summary>
    private const int MaxFeeLedgerEntries = 500;

    private readonly EscrowConfiguration _cfg;
    private readonly EscrowStore _store;

    /// <summary>
    /// Stored as Mode on contracts and fee ledger entries created by this engine.
    /// </summary>
    public const string ModeName = "DirectVnd";

    public EscrowDirectVndEngine(EscrowConfiguration configuration, EscrowStore store)
    {
        // A null configuration falls back to a default-constructed EscrowConfiguration, while a
        // null store is rejected because each stateful method goes through it.
        _cfg = configuration ?? new EscrowConfiguration();
        _store = store ?? throw new ArgumentNullException(nameof(store));
    }

    /// <summary>True only when the server is allowed to run the VND legs:
    /// master switch on, mode switch on, and legal acknowledgment confirmed.</summary>
    public static bool IsCompliantAndEnabled(EscrowConfiguration cfg) =>
        cfg != null && cfg.Enabled && cfg.DirectVndEnabled && cfg.DirectVndComplianceAcknowledged;

    /// <summary>Configured flat coin fee plus the configured percentage of the VND
    /// price (1,000 VND per coin, rounded away from zero), split by fee payer.</summary>
    public static EscrowFeeBreakdown ComputeServiceFeeCoins(EscrowConfiguration cfg, long priceVnd)
    {
        ArgumentNullException.ThrowIfNull(cfg);
        // The percentage part converts VND to coins at 1,000 VND per coin before applying the
        // percent; e.g. priceVnd 2,500,000 at 2% gives 2,500 × 0.02 = 50 coins. A zero or negative
        // percent or price skips it.
        long pct = cfg.DirectVndServiceFeePercent > 0d && priceVnd > 0
            ? (long)Math.Round(priceVnd / 1000d * (cfg.DirectVndServiceFeePercent / 100d), MidpointRounding.AwayFromZero)
            : 0;
        // Negative configured values are clamped to zero so they cannot reduce the total; a flat
        // fee of 10 plus the 50 above gives 60.
        long fee = Math.Max(0, cfg.DirectVndServiceFeeCoins) + Math.Max(0, pct);
        // With no fee, the breakdown is all zeros whatever the payer setting.
        if (fee <= 0)
        {
            return new EscrowFeeBreakdown(0, 0, 0, 0, 0);
        }

        // Any payer value other than Buyer or Split takes the default arm. For Split, the second
        // and third arguments are fee - fee/2 and fee/2, so they sum to the fee and an odd fee
        // puts the extra coin in the second: fee 7 gives 4 and 3.
        return cfg.DirectVndFeePayer switch
        {
            EscrowFeePayer.Buyer => new EscrowFeeBreakdown(fee, 0, fee, fee, 0),
            EscrowFeePayer.Split => new EscrowFeeBreakdown(fee, fee - (fee / 2), fee / 2, fee / 2, 0),
            _ => new EscrowFeeBreakdown(fee, fee, 0, 0, 0)
        };
    }

    /// <summary>Unique, hard-to-collide bank transfer reference, e.g. RENVOLOR-7F3A9C21.
    /// The unique reference IS the match key for webhook matching.</summary>
    public static string GeneratePaymentReference()
    {
        // Four bytes from the cryptographic generator, allocated on the stack, give 4,294,967,296
        // possible values.
        Span<byte> bytes = stackalloc byte[4];
        RandomNumberGenerator.Fill(bytes);
        // Convert.ToHexString emits uppercase hex, two characters per byte, so the suffix is
        // exactly eight characters.
        return "RENVOLOR-" + Convert.ToHexString(bytes);
    }

    /// <summary>Canonical webhook signing string: "{timestamp}.{nonce}.{rawBody}".
    /// HMAC-SHA256 keyed by the per-contract webhook secret, lowercase hex.</summary>
    public static string ComputeWebhookSignature(string secret, long timestampUnix, string nonce, string rawBody)
    {
        // The secret is used as raw UTF-8 key bytes; HMAC accepts a key of any length.
        var keyBytes = Encoding.UTF8.GetBytes(secret);
        // Invariant culture keeps the timestamp as plain digits so that signer and verifier build
        // identical strings; e.g. timestamp 1234, nonce abc and body {} produce the message
        // 1234.abc.{}.
        var message = $"{timestampUnix.ToString(CultureInfo.InvariantCulture)}.{nonce}.{rawBody}";
        var msgBytes = Encoding.UTF8.GetBytes(message);
        var hash = HMACSHA256.HashData(keyBytes, msgBytes);
        // Lowercase hex of the 32-byte hash is 64 characters; VerifyAndCompleteWebhook lowercases
        // the presented signature to compare against this form.
        return Convert.ToHexStringLower(hash);
    }

    /// <summary>Validates a buyer receipt data-URL payload: allowed image types,
    /// magic-byte verification (so a renamed executable is rejected), and a byte
    /// ceiling. Accepts "data:image/png;base64,AAAA" or raw base64 with a
    /// separate mime. Processed in-memory only by callers; never executed.</summary>
    public static bool IsValidReceiptImage(string? mime, string base64, int maxBytes)
    {
        // The mime is not checked in this case, so a blank payload passes even with a missing or
        // unsupported mime.
        if (string.IsNullOrWhiteSpace(base64))
        {
            return true; // receipt is optional at mark-paid time
        }

        // image/jpg is accepted as an alias and, like image/jpeg, falls to the JPEG signature
        // check in the switch below.
        static bool ValidMime(string m) =>
            m == "image/png" || m == "image/jpeg" || m == "image/jpg" || m == "image/webp";

        // The mime is trimmed and lowercased, so " IMAGE/PNG " is accepted. Any mime written
        // inside a data: header is never read; only this parameter counts.
        var normalizedMime = (mime ?? string.Empty).Trim().ToLowerInvariant();
        if (!ValidMime(normalizedMime))
        {
            return false;
        }

        var payload = base64.Trim();
        var comma = payload.IndexOf(',');
        // The header is stripped only when the text starts with data: and contains a comma, and
        // everything up to and including the first comma is dropped. Raw base64 has no comma and
        // passes through unchanged.
        if (payload.StartsWith("data:", StringComparison.OrdinalIgnoreCase) && comma >= 0)
        {
            payload = payload[(comma + 1)..];
        }

        byte[] bytes;
        try
        {
            // Invalid base64 throws FormatException, which is turned into a false result instead
            // of propagating.
            bytes = Convert.FromBase64String(payload);
        }
        catch (FormatException)
        {
            return false;
        }

        // The ceiling applies to decoded bytes, not to base64 text length, and never drops below
        // 1,024: maxBytes of 0 or 500 both allow up to 1,024 bytes. The 12-byte minimum keeps the
        // fixed-index signature reads below in range.
        if (bytes.Length < 12 || bytes.Length > Math.Max(1024, maxBytes))
        {
            return false;
        }

        // Each format is recognised by fixed leading bytes, and the declared mime must agree with
        // the actual content, so a PNG sent as image/jpeg fails.
        bool isPng = bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47;
        bool isJpeg = bytes[0] == 0xFF && bytes[1] == 0xD8 && bytes[2] == 0xFF;
        // The WebP test also reads bytes 8 to 11, the highest indexes used, which is why payloads
        // under 12 bytes were rejected above.
        bool isWebp = bytes[0] == 0x52 && bytes[1] == 0x49 && bytes[2] == 0x46 && bytes[3] == 0x46
                      && bytes[8] == 0x57 && bytes[9] == 0x45 && bytes[10] == 0x42 && bytes[11] == 0x50;

        return normalizedMime switch
        {
            "image/png" => isPng,
            "image/webp" => isWebp,
            _ => isJpeg
        };
    }

    /// <summary>Sanitizes a contract for a specific viewer under the stricter
    /// VND privacy model: seller bank details, payment reference and buyer
    /// receipt are visible only to admins, the seller and the accepted buyer;
    /// the webhook secret only to admins and the seller.</summary>
    public static EscrowContract ProjectForViewer(EscrowContract contract, string? viewerLogin, bool isAdmin = false)
    {
        // A contract without Direct VND details is returned as the same instance, without
        // filtering.
        if (contract.DirectVnd == null)
        {
            return contract;
        }

        // Login comparisons ignore case. A null or blank viewer matches neither seller nor buyer,
        // so for such a viewer only isAdmin grants access.
        var isSeller = !string.IsNullOrWhiteSpace(viewerLogin) && string.Equals(contract.SellerLogin, viewerLogin, StringComparison.OrdinalIgnoreCase);
        // Holding AcceptedByLogin is not enough: the buyer counts only in the four listed states,
        // so Open, Expired or Cancelled contracts hide bank details from a former buyer.
        var isAcceptedBuyer = !string.IsNullOrWhiteSpace(viewerLogin) &&
                              string.Equals(contract.AcceptedByLogin, viewerLogin, StringComparison.OrdinalIgnoreCase) &&
                              contract.Status is EscrowContractStatus.ReservedForPayment or EscrowContractStatus.BuyerMarkedPaid or EscrowContractStatus.Disputed or EscrowContractStatus.Completed;
        var canSeeBankDetails = isAdmin || isSeller || isAcceptedBuyer;
        // The buyer never sees the webhook secret, because any signature made with it is accepted
        // by VerifyAndCompleteWebhook as completing the contract.
        var canSeeWebhookSecret = isAdmin || isSeller;
        var canSeeReceipt = isAdmin || isSeller || isAcceptedBuyer;

        // A new contract and a new details object are built so the stored contract is not changed.
        // Any member not assigned below takes the new object's default value.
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
            DirectVnd = new EscrowDirectVndDetails
            {
                BankBin = canSeeBankDetails ? contract.DirectVnd.BankBin : string.Empty,
                BankName = contract.DirectVnd.BankName, // non-secret, safe to show everyone
                BankAccountNumber = canSeeBankDetails ? contract.DirectVnd.BankAccountNumber : string.Empty,
                BankAccountName = canSeeBankDetails ? contract.DirectVnd.BankAccountName : string.Empty,
                PaymentReference = canSeeBankDetails ? contract.DirectVnd.PaymentReference : string.Empty,
                WebhookSecret = canSeeWebhookSecret ? contract.DirectVnd.WebhookSecret : string.Empty,
                WebhookVerified = contract.DirectVnd.WebhookVerified,
                WebhookNote = contract.DirectVnd.WebhookNote,
                SellerBondCurrency = contract.DirectVnd.SellerBondCurrency,
                SellerBondCoins = contract.DirectVnd.SellerBondCoins,
                BondReleased = contract.DirectVnd.BondReleased,
                BondForfeited = contract.DirectVnd.BondForfeited,
                ServiceFeeCurrency = contract.DirectVnd.ServiceFeeCurrency,
                ServiceFeeCoins = contract.DirectVnd.ServiceFeeCoins,
                ReservedAtUtc = contract.DirectVnd.ReservedAtUtc,
                PaymentDeadlineUtc = contract.DirectVnd.PaymentDeadlineUtc,
                PaymentDeadlineSydney = contract.DirectVnd.PaymentDeadlineSydney,
                ExtendedOnce = contract.DirectVnd.ExtendedOnce,
                BuyerMarkedPaidAtUtc = contract.DirectVnd.BuyerMarkedPaidAtUtc,
                BuyerNote = contract.DirectVnd.BuyerNote,
                ReceiptMime = canSeeReceipt ? contract.DirectVnd.ReceiptMime : string.Empty,
                ReceiptBase64 = canSeeReceipt ? contract.DirectVnd.ReceiptBase64 : string.Empty,
                DisputeOpenedAtUtc = contract.DirectVnd.DisputeOpenedAtUtc,
                DisputeOpenedBy = contract.DirectVnd.DisputeOpenedBy,
                DisputeReason = contract.DirectVnd.DisputeReason,
                DisputeResolution = contract.DirectVnd.DisputeResolution
            }
        };
    }

    /// <summary>Seller declares a VND price + receiving bank account for its
    /// escrowed goods and an optional security bond in coins.</summary>
    public (string Code, EscrowContract? Contract) CreateDirectVndContract(
        string sellerLogin,
        string sellerCharacter,
        string targetBuyer,
        IReadOnlyList<EscrowItemSnapshot> items,
        long escrowedZen,
        IReadOnlyList<EscrowJewelLine>? escrowedJewels,
        long priceVnd,
        string bankBin,
        string bankName,
        string bankAccountNumber,
        string bankAccountName,
        long sellerBondCoins,
        string webhookSecret,
        int deadlineHours,
        bool confirmHighValue,
        DateTime utcNow)
    {
        // All input checks run before the store lock, so rejected requests never touch stored
        // data.
        if (!IsCompliantAndEnabled(_cfg))
        {
            return ("DirectVndDisabledOrUnacknowledged", null);
        }

        if (string.IsNullOrWhiteSpace(sellerLogin))
        {
            return ("NotAuthenticated", null);
        }

        // 1,000 VND is one coin at the fee conversion rate; lower prices are rejected.
        if (priceVnd < 1000)
        {
            return ("InvalidVndPrice", null);
        }

        if (string.IsNullOrWhiteSpace(bankBin) || string.IsNullOrWhiteSpace(bankAccountNumber) || string.IsNullOrWhiteSpace(bankAccountName))
        {
            return ("MissingBankDetails", null);
        }

        // A negative configured maximum disables the upper bound. E.g. a maximum of -1 accepts any
        // non-negative bond, while a maximum of 0 allows only 0.
        if (sellerBondCoins < 0 || (_cfg.DirectVndMaxSellerBondCoins >= 0 && sellerBondCoins > _cfg.DirectVndMaxSellerBondCoins))
        {
            return ("InvalidSellerBond", null);
        }

        // Null item or jewel lists become empty, and jewel lines with zero or negative quantity
        // are dropped before the emptiness test. A contract therefore needs at least one item,
        // positive zen or one positive jewel line.
        var itemList = items?.ToList() ?? [];
        var jewelList = escrowedJewels?.Where(j => j.Quantity > 0).ToList() ?? [];
        if (itemList.Count == 0 && escrowedZen <= 0 && jewelList.Count == 0)
        {
            return ("EmptyGoods", null);
        }

        // A single banned item rejects the whole contract.
        foreach (var snap in itemList)
        {
            if (EscrowEngine.IsBannedItem(_cfg, snap.Group, snap.Number, snap.NameEn))
            {
                return ("BannedItem", null);
            }
        }

        // A blank target leaves the order open to any buyer. When set, the trimmed target must
        // differ from both the seller's login and character name, ignoring case.
        var trimmedBuyer = (targetBuyer ?? string.Empty).Trim();
        if (string.Equals(trimmedBuyer, sellerLogin, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(trimmedBuyer, sellerCharacter, StringComparison.OrdinalIgnoreCase))
        {
            return ("SelfTargetNotAllowed", null);
        }

        // Prices of 1,000,000 VND or more need confirmHighValue set by the caller; 999,999 VND
        // does not.
        if (priceVnd >= 1_000_000 && !confirmHighValue)
        {
            return ("NeedsHighValueConfirmation", null);
        }

        // The fee depends only on configuration and price, so it is computed outside the lock.
        var serviceFee = ComputeServiceFeeCoins(_cfg, priceVnd);

        // A non-positive request uses DefaultDeadlineHours, and the result is clamped to between 1
        // and MaxDeadlineHours, which is itself at least 1. With a maximum of 72, a request of 100
        // becomes 72.
        var hours = Math.Clamp(deadlineHours <= 0 ? _cfg.DefaultDeadlineHours : deadlineHours, 1, Math.Max(1, _cfg.MaxDeadlineHours));
        var expiresAt = utcNow.AddHours(hours);

        return _store.Mutate(data =>
        {
            // The per-seller cap counts Open, ReservedForPayment and BuyerMarkedPaid contracts of
            // any mode in the store; Disputed contracts do not count.
            var openCount = data.Contracts.Count(c =>
                (c.Status == EscrowContractStatus.Open ||
                 c.Status == EscrowContractStatus.ReservedForPayment ||
                 c.Status == EscrowContractStatus.BuyerMarkedPaid) &&
                string.Equals(c.SellerLogin, sellerLogin, StringComparison.OrdinalIgnoreCase));
            // A cap configured at 0 or below still allows one open contract.
            if (openCount >= Math.Max(1, _cfg.MaxOpenContractsPerAccount))
            {
                return (false, ("TooManyOpenContracts", (EscrowContract?)null));
            }

            // The id is DV- followed by the first eight hex characters of a new GUID, uppercased.
            var contract = new EscrowContract
            {
                ContractId = "DV-" + Guid.NewGuid().ToString("N")[..8].ToUpperInvariant(),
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
                PriceCurrency = _cfg.DirectVndServiceFeeCurrency,
                PriceAmount = priceVnd,
                FeePayer = _cfg.DirectVndFeePayer,
                FeeAmount = serviceFee.TotalFee,
                BuyerTotalDebit = serviceFee.BuyerFeePaid,
                NetSellerProceeds = priceVnd,
                DirectVnd = new EscrowDirectVndDetails
                {
                    BankBin = bankBin.Trim(),
                    BankName = string.IsNullOrWhiteSpace(bankName) ? "Bank" : bankName.Trim(),
                    BankAccountNumber = bankAccountNumber.Trim(),
                    BankAccountName = bankAccountName.Trim(),
                    PaymentReference = GeneratePaymentReference(),
                    WebhookSecret = (webhookSecret ?? string.Empty).Trim(),
                    SellerBondCurrency = _cfg.DirectVndServiceFeeCurrency,
                    SellerBondCoins = sellerBondCoins,
                    ServiceFeeCurrency = _cfg.DirectVndServiceFeeCurrency,
                    ServiceFeeCoins = serviceFee.TotalFee
                }
            };

            // Only the seller's fee share is logged at creation. The buyer's share is logged in
            // ReserveForPayment when the buyer is debited.
            if (serviceFee.SellerFeePaid > 0)
            {
                // Ledger entries are inserted at index 0 so the list stays newest first, which
                // TrimLedgerLocked relies on.
                data.FeeLedger.Insert(0, new EscrowFeeLedgerEntry
                {
                    TimestampUtc = utcNow,
                    TimestampSydney = EscrowEngine.ToSydneyText(utcNow),
                    ContractId = contract.ContractId,
                    Mode = ModeName,
                    Currency = contract.DirectVnd.ServiceFeeCurrency.ToString(),
                    FeeAmount = serviceFee.SellerFeePaid
                });
                TrimLedgerLocked(data);
            }

            // New contracts also go to the front, so FirstOrDefault lookups by id reach recent
            // contracts first.
            data.Contracts.Insert(0, contract);
            return (true, ("Ok", contract));
        });
    }

    /// <summary>A specific buyer reserves an Open Direct VND order. Goods are
    /// already escrowed. The buyer's share of the service fee is debited on
    /// reservation, and the payment window (at least 5 minutes) is configurable.</summary>
    public (string Code, EscrowContract? Contract) ReserveForPayment(string buyerLogin, string buyerCharacter, string contractId, DateTime utcNow, Func<long, bool>? buyerFeeDebiter = null)
    {
        if (!IsCompliantAndEnabled(_cfg))
        {
            return ("DirectVndDisabledOrUnacknowledged", null);
        }

        return _store.Mutate(data =>
        {
            // Ids are matched ignoring case, so dv-1a2b3c4d finds DV-1A2B3C4D.
            var contract = data.Contracts.FirstOrDefault(c => string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract == null || contract.DirectVnd == null)
            {
                return (false, ("NotFound", (EscrowContract?)null));
            }

            // A freeze blocks reservation whether it was set by the flag or by the status.
            if (contract.FrozenByAdmin || contract.Status == EscrowContractStatus.Frozen)
            {
                return (false, ("Frozen", (EscrowContract?)null));
            }

            if (contract.Status != EscrowContractStatus.Open)
            {
                return (false, ("AlreadyClosed", (EscrowContract?)null));
            }

            // A contract past its overall expiry is closed instead of reserved: its goods and any
            // unreleased bond are queued back to the seller. The true flag keeps that change even
            // though the caller receives no contract.
            if (utcNow >= contract.ExpiresAtUtc)
            {
                ExpireDirectSingleLocked(data, contract, utcNow, "Expired Direct VND escrow return", "Hoàn trả hợp đồng VND hết hạn");
                return (true, ("Expired", (EscrowContract?)null));
            }

            // Only the login is compared here when checking that the buyer is not the seller.
            if (string.Equals(contract.SellerLogin, buyerLogin, StringComparison.OrdinalIgnoreCase))
            {
                return (false, ("OwnContract", (EscrowContract?)null));
            }

            // A blank TargetBuyer lets anyone reserve. Otherwise the buyer must match it by login
            // or by character name.
            if (!string.IsNullOrWhiteSpace(contract.TargetBuyer) &&
                !string.Equals(contract.TargetBuyer, buyerLogin, StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(contract.TargetBuyer, buyerCharacter, StringComparison.OrdinalIgnoreCase))
            {
                return (false, ("WrongBuyer", (EscrowContract?)null));
            }

            // BuyerTotalDebit holds the buyer's fee share fixed at creation. The debit callback
            // runs before any state change, so a false return leaves the contract Open with
            // nothing logged.
            var buyerFee = contract.BuyerTotalDebit;
            if (buyerFee > 0 && buyerFeeDebiter != null && !buyerFeeDebiter(buyerFee))
            {
                return (false, ("PaymentFailed", (EscrowContract?)null));
            }

            // The window is at least five minutes: a configured 0 or 3 becomes 5, while 30 sets
            // the deadline to utcNow plus 30 minutes.
            var windowMinutes = Math.Max(5, _cfg.DirectVndPaymentWindowMinutes);
            var deadline = utcNow.AddMinutes(windowMinutes);
            contract.Status = EscrowContractStatus.ReservedForPayment;
            contract.AcceptedByLogin = buyerLogin;
            contract.AcceptedByCharacter = buyerCharacter;
            contract.DirectVnd!.ReservedAtUtc = utcNow;
            contract.DirectVnd.PaymentDeadlineUtc = deadline;
            contract.DirectVnd.PaymentDeadlineSydney = EscrowEngine.ToSydneyText(deadline);

            // The buyer's fee share is logged on each successful reservation. An order that times
            // out back to Open and is reserved again gets a second entry.
            if (buyerFee > 0)
            {
                data.FeeLedger.Insert(0, new EscrowFeeLedgerEntry
                {
                    TimestampUtc = utcNow,
                    TimestampSydney = EscrowEngine.ToSydneyText(utcNow),
                    ContractId = contract.ContractId,
                    Mode = ModeName,
                    Currency = contract.DirectVnd.ServiceFeeCurrency.ToString(),
                    FeeAmount = buyerFee
                });
                TrimLedgerLocked(data);
            }

            return (true, ("Ok", contract));
        });
    }

    /// <summary>One buyer may extend the VND payment window by a fixed number of
    /// minutes exactly once.</summary>
    public (string Code, EscrowContract? Contract) ExtendPaymentWindowOnce(string buyerLogin, string contractId, DateTime utcNow)
    {
        return _store.Mutate(data =>
        {
            var contract = data.Contracts.FirstOrDefault(c => string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract?.DirectVnd == null)
            {
                return (false, ("NotFound", (EscrowContract?)null));
            }

            // Only the accepted buyer may extend, matched by login ignoring case.
            if (!string.Equals(contract.AcceptedByLogin, buyerLogin, StringComparison.OrdinalIgnoreCase))
            {
                return (false, ("WrongBuyer", (EscrowContract?)null));
            }

            if (contract.Status != EscrowContractStatus.ReservedForPayment)
            {
                return (false, ("NotReserved", (EscrowContract?)null));
            }

            if (contract.DirectVnd.ExtendedOnce)
            {
                return (false, ("AlreadyExtended", (EscrowContract?)null));
            }

            // The extension must be asked for before the current deadline. At or after it, the
            // request fails and ProcessTimeouts handles the lapsed reservation.
            if (contract.DirectVnd.PaymentDeadlineUtc.HasValue && utcNow >= contract.DirectVnd.PaymentDeadlineUtc.Value)
            {
                return (false, ("PaymentWindowExpired", (EscrowContract?)null));
            }

            // At least five minutes are added to the existing deadline, not to utcNow: a 10:30
            // deadline with 15 configured minutes becomes 10:45 even when asked at 10:20.
            var extendMinutes = Math.Max(5, _cfg.DirectVndExtendMinutes);
            var newDeadline = (contract.DirectVnd.PaymentDeadlineUtc ?? utcNow).AddMinutes(extendMinutes);
            contract.DirectVnd.PaymentDeadlineUtc = newDeadline;
            contract.DirectVnd.PaymentDeadlineSydney = EscrowEngine.ToSydneyText(newDeadline);
            // ExtendedOnce is cleared only when ProcessTimeouts reopens the order, so each
            // reservation gets one extension.
            contract.DirectVnd.ExtendedOnce = true;
            return (true, ("Ok", contract));
        });
    }

    /// <summary>Buyer marks the contract as paid (optionally attaching a small
    /// client-compressed receipt image, in-memory only, never executed).
    /// This is intentionally NOT sufficient on its own to release goods.</summary>
    public (string Code, EscrowContract? Contract) MarkBuyerPaid(string buyerLogin, string contractId, string? receiptMime, string? receiptBase64, string? note, DateTime utcNow)
    {
        // The receipt is validated before the store lock. A null receiptBase64 is treated as no
        // receipt by the whitespace check inside the validator.
        if (!IsValidReceiptImage(receiptMime, receiptBase64!, _cfg.DirectVndMaxReceiptBytes))
        {
            return ("InvalidReceiptImage", null);
        }

        return _store.Mutate(data =>
        {
            var contract = data.Contracts.FirstOrDefault(c => string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract?.DirectVnd == null)
            {
                return (false, ("NotFound", (EscrowContract?)null));
            }

            if (!string.Equals(contract.AcceptedByLogin, buyerLogin, StringComparison.OrdinalIgnoreCase))
            {
                return (false, ("WrongBuyer", (EscrowContract?)null));
            }

            // Marking paid is allowed only from ReservedForPayment, so it cannot be repeated once
            // the contract is BuyerMarkedPaid.
            if (contract.Status != EscrowContractStatus.ReservedForPayment)
            {
                return (false, ("NotReserved", (EscrowContract?)null));
            }

            contract.Status = EscrowContractStatus.BuyerMarkedPaid;
            // This timestamp starts the auto-dispute clock that ProcessTimeouts checks.
            contract.DirectVnd.BuyerMarkedPaidAtUtc = utcNow;
            contract.DirectVnd.BuyerNote = (note ?? string.Empty).Trim();
            // Without a receipt both receipt fields are cleared, so a mime sent alone is not
            // stored. With a receipt, only the base64 text after any data: header is kept.
            contract.DirectVnd.ReceiptMime = string.IsNullOrWhiteSpace(receiptBase64) ? string.Empty : (receiptMime ?? string.Empty).Trim();
            contract.DirectVnd.ReceiptBase64 = string.IsNullOrWhiteSpace(receiptBase64) ? string.Empty : StripDataPrefix(receiptBase64!);
            return (true, ("Ok", contract));
        });
    }

    /// <summary>Seller confirms money landed — completes the swap from either the
    /// reserved or the buyer-marked-paid state.</summary>
    public (string Code, EscrowContract? Contract) SellerConfirmMoneyReceived(string sellerLogin, string contractId, DateTime utcNow)
    {
        return _store.Mutate(data =>
        {
            var contract = data.Contracts.FirstOrDefault(c => string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract?.DirectVnd == null)
            {
                return (false, ("NotFound", (EscrowContract?)null));
            }

            // Only the seller may confirm, matched by login ignoring case.
            if (!string.Equals(contract.SellerLogin, sellerLogin, StringComparison.OrdinalIgnoreCase))
            {
                return (false, ("NotSeller", (EscrowContract?)null));
            }

            // Confirmation is accepted from ReservedForPayment as well as BuyerMarkedPaid, so the
            // seller can complete before the buyer marks paid. Disputed contracts cannot be
            // confirmed here.
            if (contract.Status is not (EscrowContractStatus.ReservedForPayment or EscrowContractStatus.BuyerMarkedPaid))
            {
                return (false, ("InvalidState", (EscrowContract?)null));
            }

            // viaWebhook false records the completion as not webhook-verified and, with an empty
            // note, leaves any earlier WebhookNote as it was.
            CompleteDirectSwapLocked(_cfg, data, contract, utcNow, viaWebhook: false, string.Empty);
            return (true, ("Ok", contract));
        });
    }

    /// <summary>Verified authenticated bank-callback webhook: checks HMAC-SHA256
    /// signature (per-contract secret), timestamp freshness, nonce uniqueness
    /// (replay protection bounded to MaxStoredNonces most recent), and that the
    /// signed amount and payment reference match the contract exactly. Completes
    /// the swap with no manual receipt review required.</summary>
    public (string Code, EscrowContract? Contract) VerifyAndCompleteWebhook(string contractId, string rawBody, string signatureHex, long timestampUnix, string nonce, long amountVnd, string reference, DateTime utcNow)
    {
        if (!IsCompliantAndEnabled(_cfg))
        {
            return ("DirectVndDisabledOrUnacknowledged", null);
        }

        // Requests with no nonce or no signature are rejected before any lookup or hashing.
        if (string.IsNullOrWhiteSpace(nonce) || string.IsNullOrWhiteSpace(signatureHex))
        {
            return ("MissingSignature", null);
        }

        // SpecifyKind stops DateTimeOffset from applying a local offset when utcNow has
        // Unspecified kind. E.g. now 1,000 and timestampUnix 1,250 differ by 250 and pass, while
        // 1,400 differs by 400 and is stale.
        var now = new DateTimeOffset(DateTime.SpecifyKind(utcNow, DateTimeKind.Utc)).ToUnixTimeSeconds();
        if (Math.Abs(now - timestampUnix) > MaxWebhookSkewSeconds)
        {
            return ("StaleTimestamp", null);
        }

        return _store.Mutate(data =>
        {
            var contract = data.Contracts.FirstOrDefault(c => string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract?.DirectVnd == null)
            {
                return (false, ("NotFound", (EscrowContract?)null));
            }

            // A contract stored without a secret cannot be completed by webhook; an empty secret
            // is refused before any HMAC is computed.
            if (string.IsNullOrWhiteSpace(contract.DirectVnd.WebhookSecret))
            {
                return (false, ("WebhookNotConfigured", (EscrowContract?)null));
            }

            if (contract.Status is not (EscrowContractStatus.ReservedForPayment or EscrowContractStatus.BuyerMarkedPaid))
            {
                return (false, ("InvalidState", (EscrowContract?)null));
            }

            // Nonces are unique per contract, so the same nonce on a different contract is not a
            // replay. The nonce comparison is case-sensitive and the contract id comparison is
            // not.
            var alreadyUsed = data.UsedWebhookNonces.Any(n =>
                string.Equals(n.ContractId, contract.ContractId, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(n.Nonce, nonce, StringComparison.Ordinal));
            if (alreadyUsed)
            {
                return (false, ("ReplayDetected", (EscrowContract?)null));
            }

            // The signature covers the timestamp, the nonce and rawBody exactly as passed in, so
            // the body bytes must match what the sender signed.
            var expected = ComputeWebhookSignature(contract.DirectVnd.WebhookSecret, timestampUnix, nonce, rawBody);
            // Upper- or lowercase signatures are accepted, with an optional sha256= prefix. The
            // prefix is removed after lowercasing, so SHA256= is handled too.
            var presented = signatureHex.Trim().ToLowerInvariant();
            if (presented.StartsWith("sha256=", StringComparison.Ordinal))
            {
                presented = presented[7..];
            }

            var expectedBytes = Encoding.UTF8.GetBytes(expected);
            var presentedBytes = Encoding.UTF8.GetBytes(presented);
            // FixedTimeEquals takes the same time wherever the bytes differ. The explicit length
            // test returns early only for wrong-length input, which reveals nothing but the
            // length.
            if (expectedBytes.Length != presentedBytes.Length || !CryptographicOperations.FixedTimeEquals(expectedBytes, presentedBytes))
            {
                return (false, ("InvalidSignature", (EscrowContract?)null));
            }

            // amountVnd and reference arrive as separate parameters and are not read from rawBody
            // in this method. The amount must equal PriceAmount exactly, and the reference is
            // trimmed and compared ignoring case.
            if (amountVnd != contract.PriceAmount || !string.Equals(reference.Trim(), contract.DirectVnd.PaymentReference, StringComparison.OrdinalIgnoreCase))
            {
                return (false, ("AmountOrReferenceMismatch", (EscrowContract?)null));
            }

            // The nonce is recorded only after every check has passed, so rejected attempts do not
            // use up nonces. It is inserted at the front so the trim below keeps the newest.
            data.UsedWebhookNonces.Insert(0, new EscrowWebhookNonceEntry
            {
                ContractId = contract.ContractId,
                Nonce = nonce,
                TimestampUnix = timestampUnix,
                RecordedAtUtc = utcNow
            });
            // Beyond 1,000 entries the oldest are dropped: with 1,001 stored, Take keeps indexes 0
            // to 999.
            if (data.UsedWebhookNonces.Count > MaxStoredNonces)
            {
                data.UsedWebhookNonces = data.UsedWebhookNonces.Take(MaxStoredNonces).ToList();
            }

            // The stored note includes the nonce, so the completing callback can be matched to its
            // nonce record.
            CompleteDirectSwapLocked(_cfg, data, contract, utcNow, viaWebhook: true, webhookNote: "Verified webhook nonce=" + nonce);
            return (true, ("Ok", contract));
        });
    }

    /// <summary>Opens a dispute on an in-flight VND contract, freezing any
    /// buyer-confirm/seller-confirm completion until an administrator rules.</summary>
    public (string Code, EscrowContract? Contract) OpenDispute(string actorLogin, string contractId, string? reason, DateTime utcNow)
    {
        return _store.Mutate(data =>
        {
            var contract = data.Contracts.FirstOrDefault(c => string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract?.DirectVnd == null)
            {
                return (false, ("NotFound", (EscrowContract?)null));
            }

            // Either the seller or the accepted buyer may open a dispute, matched by login
            // ignoring case.
            var isParticipant = string.Equals(contract.SellerLogin, actorLogin, StringComparison.OrdinalIgnoreCase) ||
                                string.Equals(contract.AcceptedByLogin, actorLogin, StringComparison.OrdinalIgnoreCase);
            if (!isParticipant)
            {
                return (false, ("NotParticipant", (EscrowContract?)null));
            }

            // Only in-flight contracts can be disputed. Open, Completed, already Disputed and
            // closed contracts are refused.
            if (contract.Status is not (EscrowContractStatus.ReservedForPayment or EscrowContractStatus.BuyerMarkedPaid))
            {
                return (false, ("InvalidState", (EscrowContract?)null));
            }

            // Disputed is outside the states accepted by seller confirmation and webhook
            // completion, so both are blocked until ResolveDispute.
            contract.Status = EscrowContractStatus.Disputed;
            contract.DirectVnd!.DisputeOpenedAtUtc = utcNow;
            contract.DirectVnd.DisputeOpenedBy = actorLogin;
            // A blank reason gets a default text; otherwise the trimmed reason is stored.
            contract.DirectVnd.DisputeReason = string.IsNullOrWhiteSpace(reason) ? "Manual dispute opened" : reason.Trim();
            return (true, ("Ok", contract));
        });
    }

    /// <summary>Timeout processing: reservations whose payment window elapsed
    /// without completion drop back to Open (goods still escrowed); transactions
    /// whose buyer-marked-paid state passed the auto-dispute window are moved to
    /// Disputed automatically as configured.</summary>
    public int ProcessTimeouts(DateTime utcNow)
    {
        return _store.Mutate(data =>
        {
            var changed = 0;
            // Only Direct VND contracts are scanned. Because of the continue below, a contract
            // takes at most one of the two transitions per call.
            foreach (var contract in data.Contracts.Where(c => c.DirectVnd != null))
            {
                var d = contract.DirectVnd!;
                // Handles a reservation whose payment deadline has passed. A reservation with a
                // null deadline never times out by this rule.
                if (contract.Status == EscrowContractStatus.ReservedForPayment && d.PaymentDeadlineUtc.HasValue && utcNow >= d.PaymentDeadlineUtc.Value)
                {
                    // If the overall contract expiry has also passed, the order is closed and its
                    // goods returned instead of reopened.
                    if (utcNow >= contract.ExpiresAtUtc)
                    {
                        ExpireDirectSingleLocked(data, contract, utcNow, "Expired Direct VND escrow return", "Hoàn trả hợp đồng VND hết hạn");
                    }
                    else
                    {
                        // Reopening clears the buyer and reservation fields, so a new buyer can
                        // reserve and gets a fresh extension.
                        contract.Status = EscrowContractStatus.Open;
                        contract.AcceptedByLogin = string.Empty;
                        contract.AcceptedByCharacter = string.Empty;
                        d.ReservedAtUtc = null;
                        d.PaymentDeadlineUtc = null;
                        d.PaymentDeadlineSydney = string.Empty;
                        d.ExtendedOnce = false;
                        // Issue a NEW unique reference so a stale transfer or
                        // receipt from the timed-out buyer can't be matched.
                        d.PaymentReference = GeneratePaymentReference();
                    }

                    changed++;
                    continue;
                }

                // A paid mark with no seller confirmation becomes a dispute after
                // DirectVndAutoDisputeHours, with at least one hour: marked paid at 09:00 with 0
                // configured, it is disputed from 10:00.
                if (contract.Status == EscrowContractStatus.BuyerMarkedPaid &&
                    d.BuyerMarkedPaidAtUtc.HasValue &&
                    utcNow >= d.BuyerMarkedPaidAtUtc.Value.AddHours(Math.Max(1, _cfg.DirectVndAutoDisputeHours)))
                {
                    contract.Status = EscrowContractStatus.Disputed;
                    d.DisputeOpenedAtUtc = utcNow;
                    // SYSTEM as the opener sets automatic disputes apart from those opened by
                    // participant logins.
                    d.DisputeOpenedBy = "SYSTEM";
                    d.DisputeReason = "Auto-disputed after seller confirmation timeout.";
                    changed++;
                }
            }

            // The count doubles as the persistence flag, so a call with zero changes reports
            // false.
            return (changed > 0, changed);
        });
    }

    /// <summary>Administrator resolution for a disputed VND transaction: award to
    /// buyer (normal completion) or return to seller (cancel + bond refund).</summary>
    public (string Code, EscrowContract? Contract, string? Recipient) ResolveDispute(string contractId, bool awardToBuyer, string adminNote, DateTime utcNow)
    {
        return _store.Mutate(data =>
        {
            var contract = data.Contracts.FirstOrDefault(c => string.Equals(c.ContractId, contractId, StringComparison.OrdinalIgnoreCase));
            if (contract?.DirectVnd == null)
            {
                return (false, ("NotFound", (EscrowContract?)null, (string?)string.Empty));
            }

            // Only Disputed contracts can be resolved, and both branches move the contract out of
            // Disputed, so each dispute is ruled on once.
            if (contract.Status != EscrowContractStatus.Disputed)
            {
                return (false, ("NotDisputed", (EscrowContract?)null, (string?)string.Empty));
            }

            var d = contract.DirectVnd!;
            // The close time and the raw admin note are set before branching. DisputeResolution
            // gets the trimmed note, or a default text for the chosen side.
            contract.ClosedAtUtc = utcNow;
            contract.AdminReason = adminNote;
            d.DisputeResolution = string.IsNullOrWhiteSpace(adminNote)
                ? (awardToBuyer ? "Awarded to buyer by admin" : "Returned to seller by admin")
                : adminNote.Trim();

            string? recipient;
            // Awarding to the buyer needs an accepted buyer. With a blank AcceptedByLogin, the
            // ruling falls through to the return-to-seller branch.
            if (awardToBuyer && !string.IsNullOrWhiteSpace(contract.AcceptedByLogin))
            {
                contract.Status = EscrowContractStatus.Completed;
                // This path delivers through EscrowEngine directly instead of through
                // CompleteDirectSwapLocked, so no bond refund is queued here.
                EscrowEngine.RecordCooldownAndDeliverToBuyerLocked(_cfg, data, contract, contract.AcceptedByLogin, utcNow);
                // BondForfeited is set whenever a bond exists, which also makes both bond-refund
                // checks in this class skip it.
                d.BondForfeited = d.SellerBondCoins > 0;
                // The third result element is the seller login on this branch, and the accepted
                // buyer login, possibly empty, on the other.
                recipient = contract.SellerLogin;
                EscrowEngine.ApplyReputationLocked(data, contract.AcceptedByLogin, completed: 1, disputed: 0, cancelled: 0);
                EscrowEngine.ApplyReputationLocked(data, contract.SellerLogin, completed: 0, disputed: 0, cancelled: 1);
            }
            else
            {
                // Status is set to Cancelled first because ExpireDirectSingleLocked keeps
                // Cancelled instead of overwriting it with Expired while it queues the goods and
                // any unreleased bond back to the seller.
                contract.Status = EscrowContractStatus.Cancelled;
                ExpireDirectSingleLocked(data, contract, utcNow, "Returned after admin dispute ruling", "Hoàn hàng theo phán quyết tranh chấp");
                recipient = contract.AcceptedByLogin;
                EscrowEngine.ApplyReputationLocked(data, contract.SellerLogin, completed: 0, disputed: 0, cancelled: 0);
                if (!string.IsNullOrWhiteSpace(recipient))
                {
                    EscrowEngine.ApplyReputationLocked(data, recipient, completed: 0, disputed: 0, cancelled: 1);
                }
            }

            return (true, ("Ok", contract, recipient));
        });
    }

    /// <summary>
    /// Strips a data: header with the same rule IsValidReceiptImage uses, so the stored text is the
    /// text that was decoded during validation.
    /// </summary>
    private static string StripDataPrefix(string base64)
    {
        var payload = base64.Trim();
        var comma = payload.IndexOf(',');
        return payload.StartsWith("data:", StringComparison.OrdinalIgnoreCase) && comma >= 0
            ? payload[(comma + 1)..]
            : payload;
    }

    /// <summary>
    /// Shared completion step for seller confirmation and verified webhooks. Callers have already
    /// checked the contract's state and participants inside the same Mutate lambda.
    /// </summary>
    private static void CompleteDirectSwapLocked(EscrowConfiguration cfg, EscrowStoreData data, EscrowContract contract, DateTime utcNow, bool viaWebhook, string webhookNote)
    {
        var d = contract.DirectVnd!;
        contract.Status = EscrowContractStatus.Completed;
        contract.ClosedAtUtc = utcNow;
        // WebhookVerified records which of the two completion paths finished the contract.
        d.WebhookVerified = viaWebhook;
        // An empty note keeps any earlier WebhookNote.
        if (!string.IsNullOrEmpty(webhookNote))
        {
            d.WebhookNote = webhookNote;
        }

        // Delivery for the accepted buyer is handed to EscrowEngine together with the shared store
        // data.
        EscrowEngine.RecordCooldownAndDeliverToBuyerLocked(cfg, data, contract, contract.AcceptedByLogin, utcNow);

        // Return the security bond to the seller unless already released or forfeited.
        if (d.SellerBondCoins > 0 && !d.BondReleased && !d.BondForfeited)
        {
            // BondReleased is set together with queuing the refund, so a later expiry or
            // resolution cannot queue the bond a second time. The refund delivery carries only
            // coins, in the bond's currency.
            d.BondReleased = true;
            data.OwedDeliveries.Add(new EscrowOwedDelivery
            {
                ContractId = contract.ContractId,
                RecipientLogin = contract.SellerLogin,
                ReasonEn = "Direct VND " + contract.ContractId + " seller security bond refund",
                ReasonVi = "Hoàn tiền cọc hợp đồng VND " + contract.ContractId,
                CoinCurrency = d.SellerBondCurrency,
                Coins = d.SellerBondCoins,
                CreatedAtUtc = utcNow
            });
        }

        // Both parties are credited one completed trade in reputation.
        EscrowEngine.ApplyReputationLocked(data, contract.SellerLogin, completed: 1, disputed: 0, cancelled: 0);
        EscrowEngine.ApplyReputationLocked(data, contract.AcceptedByLogin, completed: 1, disputed: 0, cancelled: 0);
    }

    /// <summary>
    /// Closes a contract by queuing its escrowed goods, plus any unreleased bond, back to the
    /// seller. It serves both expiry and the admin return ruling.
    /// </summary>
    private static void ExpireDirectSingleLocked(EscrowStoreData data, EscrowContract contract, DateTime utcNow, string reasonEn = "Expired Direct VND escrow return", string reasonVi = "Hoàn trả hợp đồng VND hết hạn")
    {
        var d = contract.DirectVnd!;
        // A Cancelled status set by the caller is kept; any other status becomes Expired.
        if (contract.Status != EscrowContractStatus.Cancelled)
        {
            contract.Status = EscrowContractStatus.Expired;
        }

        contract.ClosedAtUtc = utcNow;
        // The bond is returned only if it is positive and neither released nor forfeited;
        // otherwise the delivery carries 0 coins. E.g. an unreleased bond of 50 gives Coins 50 and
        // marks the bond released.
        var bondToReturn = d.SellerBondCoins > 0 && !d.BondReleased && !d.BondForfeited ? d.SellerBondCoins : 0;
        if (bondToReturn > 0)
        {
            d.BondReleased = true;
        }

        // The delivery is queued unconditionally. ToList copies the item and jewel lists, so later
        // edits to the contract's lists do not change what is delivered.
        data.OwedDeliveries.Add(new EscrowOwedDelivery
        {
            ContractId = contract.ContractId,
            RecipientLogin = contract.SellerLogin,
            ReasonEn = reasonEn,
            ReasonVi = reasonVi,
            Items = contract.Items.ToList(),
            Zen = contract.EscrowedZen,
            Jewels = contract.EscrowedJewels.ToList(),
            CoinCurrency = d.SellerBondCurrency,
            Coins = bondToReturn,
            CreatedAtUtc = utcNow
        });
    }

    /// <summary>
    /// Keeps the first entries, which are the newest because callers insert at index 0; e.g. 501
    /// entries become 500 with the oldest dropped.
    /// </summary>
    private static void TrimLedgerLocked(EscrowStoreData data)
    {
        if (data.FeeLedger.Count > MaxFeeLedgerEntries)
        {
            data.FeeLedger = data.FeeLedger.Take(MaxFeeLedgerEntries).ToList();
        }
    }
}
