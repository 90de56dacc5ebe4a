using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// The bank top-ups: a player reserves a transfer code for an amount and one of the configured
/// accounts; when the money arrives (reported by a provider's webhook or confirmed by the staff), the
/// coins of that code are granted once, under the code's own reference.
/// </summary>
public sealed class BankTopUpService
{
    /// <summary>The largest amount one top-up may ask for, in VND.</summary>
    public const long MaximumVnd = 100_000_000L;

    private readonly CashShopCoinService _coins;
    private readonly ILogger<BankTopUpService> _logger;

    /// <summary>Initializes a new instance of the <see cref="BankTopUpService"/> class.</summary>
    /// <param name="coins">Grants the coins.</param>
    /// <param name="logger">The log.</param>
    /// <param name="pending">The pending top-ups; the shared state file's when omitted.</param>
    public BankTopUpService(CashShopCoinService coins, ILogger<BankTopUpService> logger, BankTopUpPendingStore? pending = null)
    {
        _coins = coins;
        _logger = logger;
        Pending = pending ?? BankTopUpPendingStore.Open();
    }

    /// <summary>Gets the pending, credited and rejected top-ups.</summary>
    public BankTopUpPendingStore Pending { get; }

    /// <summary>
    /// Reserves a transfer code for <paramref name="amountVnd"/> on the configured account
    /// <paramref name="bin"/>/<paramref name="number"/>, for the game account <paramref name="login"/>.
    /// </summary>
    public async ValueTask<(BankTopUpCreateResult Result, BankTopUpPending? Pending)> CreatePendingAsync(
        string login, long amountVnd, string bin, string number, BankTopUpConfiguration? config, string ticket, CancellationToken cancellationToken)
    {
        if (config is null)
        {
            return (BankTopUpCreateResult.Off, null);
        }

        var account = config.UsableAccounts().FirstOrDefault(a => a.Bin == bin.Trim() && a.Number.Trim() == number.Trim());
        if (account is null)
        {
            return (BankTopUpCreateResult.UnknownBankAccount, null);
        }

        long coins = amountVnd / Math.Max(1, config.VndPerCoin);
        if (amountVnd < config.MinimumVnd || amountVnd > MaximumVnd || coins < 1 || coins > int.MaxValue)
        {
            return (BankTopUpCreateResult.BadAmount, null);
        }

        if (string.IsNullOrWhiteSpace(login)
            || await _coins.GetSummaryAsync(login.Trim(), cancellationToken).ConfigureAwait(false) is null)
        {
            return (BankTopUpCreateResult.AccountNotFound, null);
        }

        var (row, refusal) = Pending.Create(login, amountVnd, (int)coins, account, config.TransferPrefix, ticket, DateTime.UtcNow);
        return row is null || refusal != BankTopUpPendingStore.CreateRefusal.None
            ? (BankTopUpCreateResult.TooMany, null)
            : (BankTopUpCreateResult.Created, row);
    }

    /// <summary>
    /// Credits a transfer a provider reported: the code in its message names the top-up. A transfer
    /// reported again credits nothing more.
    /// </summary>
    public async ValueTask<BankTopUpResult> CreditAsync(BankTransfer transfer, BankTopUpConfiguration? config, CancellationToken cancellationToken)
    {
        if (config is null)
        {
            return BankTopUpResult.NotFound;
        }

        string transactionId = transfer.ProviderId.Trim().Length > 0 ? transfer.ProviderId.Trim() : transfer.BankReference.Trim();
        if (transactionId.Length == 0)
        {
            return BankTopUpResult.MissingTransferId;
        }

        if ((!string.IsNullOrWhiteSpace(transfer.Currency) && !transfer.Currency.Trim().Equals("VND", StringComparison.OrdinalIgnoreCase))
            || (!string.IsNullOrWhiteSpace(transfer.RecipientAccount) && !config.UsableAccounts().Any(a => a.Number.Trim() == transfer.RecipientAccount.Trim())))
        {
            return BankTopUpResult.WrongRecipientOrCurrency;
        }

        var pending = BankTopUpPendingStore.CodesIn(transfer.Message, config.TransferPrefix)
            .Select(Pending.FindByCode)
            .FirstOrDefault(p => p is not null);
        if (pending is null)
        {
            return BankTopUpResult.NoAccountInMessage;
        }

        string reference = transfer.Provider + ":" + transactionId;
        if (pending.Status == BankTopUpPendingStatus.Credited)
        {
            if (pending.TransactionReference == reference)
            {
                return BankTopUpResult.AlreadyCredited;
            }

            _logger.LogWarning("Bank transfer {Reference} pays top-up {Code}, which another transfer already credited.", reference, pending.Code);
            return BankTopUpResult.ReferenceConflict;
        }

        if (pending.Status == BankTopUpPendingStatus.Rejected)
        {
            return BankTopUpResult.Rejected;
        }

        if (transfer.AmountVnd < config.MinimumVnd)
        {
            return BankTopUpResult.BelowMinimum;
        }

        if (transfer.AmountVnd < pending.AmountVnd)
        {
            return BankTopUpResult.BelowRequested;
        }

        return await GrantAsync(pending, config, transfer.Provider, transfer.AmountVnd, reference, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>Credits a top-up the staff saw arrive.</summary>
    public async ValueTask<BankTopUpResult> ConfirmPendingAsync(string id, BankTopUpConfiguration config, string confirmedBy)
    {
        var pending = Pending.Find(id);
        if (pending is null)
        {
            return BankTopUpResult.NotFound;
        }

        return pending.Status == BankTopUpPendingStatus.Credited
            ? BankTopUpResult.AlreadyCredited
            : await GrantAsync(pending, config, confirmedBy, null, null, default).ConfigureAwait(false);
    }

    /// <summary>Closes a top-up without coins; a credited one stays credited.</summary>
    public BankTopUpResult RejectPending(string id, string rejectedBy)
        => Pending.Finish(id, BankTopUpPendingStatus.Rejected, rejectedBy, null, DateTime.UtcNow) switch
        {
            null => BankTopUpResult.NotFound,
            BankTopUpPendingStatus.Credited => BankTopUpResult.AlreadyCredited,
            _ => BankTopUpResult.Rejected,
        };

    private async ValueTask<BankTopUpResult> GrantAsync(
        BankTopUpPending pending, BankTopUpConfiguration config, string by, long? receivedVnd, string? transactionReference, CancellationToken cancellationToken)
    {
        // The grant is stored under the top-up's own reference, so a webhook and a confirmation of
        // the same top-up grant its coins once.
        var (status, _) = await _coins.GrantAsync(
            pending.Login, config.CoinType, pending.Coins, "Bank top-up " + pending.Code, pending.Reference, by, cancellationToken).ConfigureAwait(false);
        switch (status)
        {
            case CashShopCoinGrantStatus.Created:
            case CashShopCoinGrantStatus.AlreadyGranted:
                var old = Pending.Finish(pending.Id, BankTopUpPendingStatus.Credited, by, receivedVnd, DateTime.UtcNow, transactionReference);
                _logger.LogInformation("Bank top-up {Code} of {Login}: {Coins} coins credited by {By}.", pending.Code, pending.Login, pending.Coins, by);
                return status == CashShopCoinGrantStatus.Created && old is not BankTopUpPendingStatus.Credited
                    ? BankTopUpResult.Credited
                    : BankTopUpResult.AlreadyCredited;
            case CashShopCoinGrantStatus.AccountNotFound:
                return BankTopUpResult.AccountNotFound;
            default:
                return BankTopUpResult.ReferenceConflict;
        }
    }
}
