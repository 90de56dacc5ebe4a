/*
 * Reads and grants cash shop coins for an account. Reads only need the CashShop role, while grants
 * run through the audited executor. Each grant is keyed by a reference, so repeating a call with
 * the same arguments reports the earlier grant instead of adding coins. Delivery is pushed right
 * after every accepted grant.
 */
using System.Text.Json.Nodes;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Web.AdminPanel.Operations;

public sealed class CashShopOperations(CashShopCoinService coins, CashShopCoinDelivery delivery, AdminOperationExecutor executor)
{
    [AdminOperation("CashShop")]
    public async ValueTask<JsonObject> GetBalanceAsync(string loginName, CancellationToken cancellationToken)
    {
        // Only a role check, so this read is not recorded as an executor operation.
        await executor.RequireAsync(AdminRoles.CashShop, cancellationToken).ConfigureAwait(false);
        return AdminReadResult.From(await coins.GetSummaryAsync(loginName, cancellationToken).ConfigureAwait(false)
            ?? throw new AdminOperationException("Account not found.", AdminOperationErrorKind.InvalidInput));
    }

    [AdminOperation("CashShop", ReadOnly = false)]
    public ValueTask<JsonObject> GrantAsync(string loginName, DataModel.Configuration.CashShopCoinType coinType, int amount, string reason, string reference, CancellationToken cancellationToken) =>
        executor.ExecuteAsync(AdminRoles.CashShop, "cashshop_grant", new { loginName, coinType = coinType.ToString(), amount, reason, reference }, async actor =>
        {
            AccountWriteOperations.ValidateReason(reason);
            // Only zero is refused, so a negative amount passes this check and goes to the coin
            // service.
            if (amount == 0 || string.IsNullOrWhiteSpace(reference) || reference.Length > 100 || reason.Length > 200)
                throw new AdminOperationException("Supply a nonzero amount and a unique reference of at most 100 characters and a reason of at most 200 characters.", AdminOperationErrorKind.InvalidInput);
            var (status, grant) = await coins.GrantAsync(loginName, coinType, amount, reason, reference, actor.Name, cancellationToken).ConfigureAwait(false);
            // Both statuses share one message, so the caller cannot tell a missing account from a
            // reference owned by another account.
            if (status is CashShopCoinGrantStatus.AccountNotFound or CashShopCoinGrantStatus.ReferenceUsedByOtherAccount)
                throw new AdminOperationException("Account not found, or the reference belongs to another account.", AdminOperationErrorKind.Conflict);
            // An AlreadyGranted result with the same amount, coin type and reason counts as a
            // successful retry. Grant 100 with reference "R1" twice and the second call returns
            // the first grant, while a second call with 50 is a conflict.
            if (status is CashShopCoinGrantStatus.ReferenceConflict || (status == CashShopCoinGrantStatus.AlreadyGranted && (grant is null || grant.Amount != amount || grant.CoinType != coinType || grant.Reason != reason)))
                throw new AdminOperationException("The reference was already used with different grant arguments. No additional coins were granted.", AdminOperationErrorKind.Conflict);
            // A player in the world gets the grant at once, an offline one when entering the game.
            await delivery.ApplyNowAsync(loginName, cancellationToken).ConfigureAwait(false);
            // Delivery has already run by this point, including for retries that granted nothing
            // new.
            return AdminReadResult.From(new { status = status.ToString(), grant });
        }, cancellationToken);
}
