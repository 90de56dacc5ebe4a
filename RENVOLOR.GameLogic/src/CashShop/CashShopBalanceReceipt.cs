/*
 * Creates, deletes and reads account balance receipts, stored as CashShopCoinGrant entities whose
 * Reason holds JSON tagged with a fixed kind. Record builds the entity through the context and
 * uses Describe for its Reason, and Read parses that JSON back, accepting only well-formed,
 * tagged, known actions.
 */
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.CashShop;

public static class CashShopBalanceReceipt
{
    private const string
        KIND = "account-balance-v1";

    public static CashShopCoinGrant Record(IContext context, Account account,
        CashShopCoinType coinType, int amount, CashShopBalanceReason reason,
        string? otherCharacter = null)
    {
        // Casting an integer to an enum can produce an undefined value, so both enums are checked
        // before anything is created.
        if (!Enum.IsDefined(coinType) || !Enum.IsDefined(reason))
            throw new ArgumentException("Invalid balance receipt currency or reason.");
        // A zero amount creates no entity and returns null, which RemoveAsync tolerates.
        if (amount == 0) return null!;
        var now = DateTime.UtcNow;
        var receipt = context.CreateNew<CashShopCoinGrant>();
        receipt.AccountId = account.GetId();
        receipt.CoinType = coinType;
        receipt.Amount = amount;
        receipt.CreatedAt = now;
        receipt.AppliedAt = now;
        // The "N" format gives 32 hex digits without dashes, so each receipt gets its own
        // "balance:" reference.
        receipt.Reference = $"balance:{Guid.NewGuid():N}";
        receipt.Reason = Describe(reason, otherCharacter);
        return receipt;
    }

    public static string Describe(CashShopBalanceReason reason,
        string? otherCharacter = null) => JsonSerializer.Serialize(
        new CashShopBalanceDetails(KIND, reason.ToString(), otherCharacter));

    public static async ValueTask RemoveAsync(IContext context,
        CashShopCoinGrant receipt)
    {
        if (receipt is not null)
            await context.DeleteAsync(receipt).ConfigureAwait(false);
    }

    public static CashShopBalanceDetails? Read(string? reason)
    {
        // Cheap checks run before parsing: null, text over 16,384 characters, or anything not
        // starting with '{' yields null.
        if (reason is null || reason.Length > 16_384 || !reason.StartsWith('{'))
            return null;
        try
        {
            var details = JsonSerializer.Deserialize<CashShopBalanceDetails>(reason);
            // Enum.TryParse also accepts numeric text such as "3", whose parsed value prints as a
            // name, so the final equality check rejects it.
            return details?.Kind == KIND &&
                Enum.TryParse(details.Action, out CashShopBalanceReason parsed) &&
                Enum.IsDefined(parsed) &&
                details.Action == parsed.ToString()
                    ? details
                    : null;
        }
        catch (JsonException)
        {
            return null;
        }
    }
}
