/*
 * Collects a gift letter for one account into a chosen character: it checks the letter, the
 * balances and inventory space, creates the reward items and a coin-grant ledger row whose Reason
 * holds a JSON receipt, then calls the caller's save. A per-account semaphore runs collections for
 * the same account one at a time. A per-context table keeps grants whose save failed or threw, so
 * a later call in the same context retries that save instead of creating a second row. A ledger
 * row found by its reference but not tracked reports as already collected. The receipt readers
 * check such rows before they are accepted as proof.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

/// <summary>
/// Status is a short code such as Applied, Pending, Conflict or a packing status name; Receipt is
/// set only for Applied and AlreadyCollected.
/// </summary>
public sealed record GiftBoxCollectionResult(string Status, GiftBoxReceipt? Receipt = null);

/// <summary>
/// Delivers an account-wide gift letter through the cash-shop coin ledger. The ledger
/// row, coins, money and reward items are saved together; a row from an uncertain save
/// is remembered only for the lifetime of its player context.
/// </summary>
public sealed class GiftBoxCollection
{
    /// <summary>
    /// Written to every row this class creates and required by ReadReceipt, so rows from other
    /// grant sources never read as gift receipts.
    /// </summary>
    public const string GrantedBy = "Gift box";
    /// <summary>
    /// Receipt schema tag; ReadReceiptMetadata rejects any JSON whose Kind differs.
    /// </summary>
    private const string ReceiptKind = "gift-box-v1";

    /// <summary>
    /// One semaphore per account id, created on first use and never removed by this class; being
    /// static, it serialises collection across all instances.
    /// </summary>
    private static readonly ConcurrentDictionary<Guid, SemaphoreSlim> Gates = [];
    /// <summary>
    /// Grants whose save has not been confirmed, keyed by letter id for each player context; the
    /// weak table lets an entry go away with its context.
    /// </summary>
    private static readonly ConditionalWeakTable<IPlayerContext,
        Dictionary<Guid, CashShopCoinGrant>> Tracked = [];

    public GiftBoxCollection(GiftBoxDispatch dispatch, GameConfiguration configuration,
        ILogger logger, bool coinRewardsAllowed = true)
    {
        _dispatch = dispatch;
        _configuration = configuration;
        _logger = logger;
        _coinRewardsAllowed = coinRewardsAllowed;
    }

    public static bool HasUnconfirmed(IPlayerContext context) =>
        Tracked.TryGetValue(context, out var grants) && grants.Count > 0;

    public static bool IsUnconfirmed(IPlayerContext context, Guid letterId) =>
        Tracked.TryGetValue(context, out var grants) && grants.ContainsKey(letterId);

    /// <summary>
    /// Accepts a row only if it is applied, was written by this class, and its receipt's account,
    /// coin amount, coin type and reference all match the row's own columns; e.g. a receipt
    /// claiming 100 coins on a row of 50 yields null.
    /// </summary>
    public static GiftBoxReceipt? ReadReceipt(CashShopCoinGrant row)
    {
        var receipt = ReadReceiptMetadata(row.Reason);
        return row.GrantedBy == GrantedBy && row.AppliedAt is not null && receipt is not null &&
            receipt.AccountId == row.AccountId && receipt.Coins == row.Amount &&
            receipt.CoinType == row.CoinType && row.Reference == Reference(receipt.AccountId, receipt.LetterId)
                ? receipt
                : null;
    }

    public static GiftBoxReceipt? ReadReceiptMetadata(string? reason)
    {
        // Blank reasons and reasons over 16,384 characters are refused before parsing.
        if (string.IsNullOrWhiteSpace(reason) || reason.Length > 16 * 1024) return null;
        try
        {
            var receipt = JsonSerializer.Deserialize<GiftBoxReceipt>(reason);
            // The receipt must carry this kind, non-empty ids, at most 50 distinct item ids,
            // non-negative zen and coins, a defined coin type and both titles of 1 to 100
            // non-blank characters; malformed JSON returns null instead of throwing.
            return receipt is { Kind: ReceiptKind, ItemIds.Count: <= 50, TitleEn.Length: > 0 and <= 100, TitleVi.Length: > 0 and <= 100 } &&
                receipt.AccountId != Guid.Empty && receipt.LetterId != Guid.Empty && receipt.CharacterId != Guid.Empty &&
                receipt.ItemIds.All(id => id != Guid.Empty) && receipt.ItemIds.Distinct().Count() == receipt.ItemIds.Count &&
                receipt.Zen >= 0 && receipt.Coins >= 0 && Enum.IsDefined(receipt.CoinType) &&
                !string.IsNullOrWhiteSpace(receipt.TitleEn) && !string.IsNullOrWhiteSpace(receipt.TitleVi)
                    ? receipt
                    : null;
        }
        catch (JsonException) { return null; }
    }

    /// <summary>
    /// <paramref name="save"/> must save only <paramref name="context"/> and report whether
    /// the changes were persisted; otherwise the grant stays tracked for a retry.
    /// </summary>
    public async ValueTask<GiftBoxCollectionResult> CollectAsync(IPlayerContext context,
        Account account, Guid letterId, Guid characterId, DateTime nowUtc,
        Func<ValueTask<bool>> save)
    {
        // Bad input returns Invalid before the gate is taken.
        if (account.GetId() == Guid.Empty || letterId == Guid.Empty || characterId == Guid.Empty ||
            nowUtc.Kind != DateTimeKind.Utc)
            return new("Invalid");

        // Waiting on the account's gate means the tracked table and the ledger lookup below are
        // not raced by another collection for the same account.
        var gate = Gates.GetOrAdd(account.GetId(), _ => new SemaphoreSlim(1));
        await gate.WaitAsync().ConfigureAwait(false);
        try
        {
            var tracked = Tracked.GetOrCreateValue(context);
            var wasTracked = tracked.TryGetValue(letterId, out var grant);
            // A clean same-context retry must be handled even when this process did not
            // retain the original grant value (e.g. freshly loaded account context).
            grant ??= await context.GetCashShopCoinGrantByReferenceAsync(
                Reference(account.GetId(), letterId)).ConfigureAwait(false);
            // An existing row for this letter decides the outcome without reading the letter
            // again.
            if (grant is not null)
            {
                var proof = ReadReceipt(grant);
                // A row that fails the receipt checks, or belongs to another account, is a
                // conflict.
                if (proof is null || proof.AccountId != account.GetId()) return new("Conflict");
                // A tracked grant was built for one character, so retrying it for another
                // character is refused.
                if (wasTracked && proof.CharacterId != characterId) return new("Conflict");
                // The tracked grant's changes are still in the context, so only the save is
                // retried; if it fails again the grant stays tracked and the call returns Pending.
                if (wasTracked && !await TrySaveAsync(save, grant.Reference).ConfigureAwait(false))
                    return new("Pending");
                tracked.Remove(letterId);
                // A durable row that was not tracked in this process is already-collected.
                return new(wasTracked ? "Applied" : "AlreadyCollected", proof);
            }

            // Do not fetch another row after an earlier durable save failed in this
            // context; a retry safely waits for the still-tracked pending grant to resolve.
            if (tracked.Count > 0) return new("Pending");

            var letter = _dispatch.ReadLetter(account.GetId(), letterId);
            if (letter is null) return new("NotFound");
            if (letter.IsExpired(nowUtc)) return new("Expired");
            // SingleOrDefault throws if two characters share the id; a missing character or
            // inventory gives InvalidCharacter.
            var character = account.Characters.SingleOrDefault(value => value.GetId() == characterId);
            var inventory = character?.Inventory;
            if (inventory is null) return new("InvalidCharacter");

            var reward = letter.Reward;
            if (!Enum.IsDefined(reward.CoinType) || reward.Coins < 0 || reward.Zen < 0)
                return new("InvalidReward");
            // Sums are widened to long, so e.g. 2,147,483,000 coins plus a 1,000 reward exceeds
            // int.MaxValue and reports BalanceFull instead of overflowing.
            var coins = account.GetCashShopCoins(reward.CoinType);
            // All limits are validated before a durable coin row is created.
            if (coins < 0 || inventory.Money < 0 || coins + (long)reward.Coins > int.MaxValue ||
                inventory.Money + (long)reward.Zen > _configuration.MaximumInventoryMoney)
                return new("BalanceFull");
            // Packing decides slots for the reward items; any status other than Ready is returned
            // by its name.
            var (packing, packed) = await GiftBoxPacking
                .PlanAsync(_configuration, inventory.Items, character!.InventoryExtensions, reward)
                .ConfigureAwait(false);
            if (packing != GiftBoxPackingStatus.Ready) return new(packing.ToString());

            // The row is created first so the catch below can detach it if building the items or
            // the receipt fails.
            var next = context.CreateNew<CashShopCoinGrant>();
            var items = new List<Item>();
            GiftBoxReceipt completed;
            try
            {
                foreach (var packedValue in packed)
                {
                    var item = context.CreateNew<Item>();
                    items.Add(item);
                    item.AssignValues(packedValue);
                    item.EnsureSerial();
                    item.ItemSlot = packedValue.ItemSlot;
                }
                // With coin rewards disabled, the receipt and the row both record 0 coins, keeping
                // ReadReceipt's amount check consistent.
                completed = new(ReceiptKind, account.GetId(), letterId, characterId,
                    items.Select(item => item.GetId()).ToArray(), reward.Zen, _coinRewardsAllowed ? reward.Coins : 0,
                    reward.CoinType, letter.TitleEn, letter.TitleVi);
                next.AccountId = account.GetId();
                next.Reference = Reference(account.GetId(), letterId);
                next.GrantedBy = GrantedBy;
                next.CoinType = reward.CoinType;
                next.Amount = _coinRewardsAllowed ? reward.Coins : 0;
                next.Reason = JsonSerializer.Serialize(completed);
                next.CreatedAt = nowUtc;
                next.AppliedAt = nowUtc;
                // Items join the inventory only after all values are assigned, yet the catch still
                // removes them in case adding throws partway.
                foreach (var item in items) inventory.Items.Add(item);
            }
            catch
            {
                // The in-context changes are undone so a failed build leaves no partial items or
                // row to be saved later.
                foreach (var item in items)
                {
                    inventory.Items.Remove(item);
                    context.Detach(item);
                }
                context.Detach(next);
                throw;
            }

            // Zen and coins change only after the row is complete, and the same save call persists
            // them together with the row and items.
            inventory.Money += reward.Zen;
            if (_coinRewardsAllowed) account.SetCashShopCoins(reward.CoinType, coins + reward.Coins);
            // The grant is tracked before saving, so if the save fails or throws it stays tracked
            // and later calls retry it or report Pending.
            tracked.Add(letterId, next);
            if (!await TrySaveAsync(save, next.Reference).ConfigureAwait(false))
                return new("Pending");
            tracked.Remove(letterId);
            return new("Applied", completed);
        }
        finally { gate.Release(); }
    }

    /// <summary>
    /// One reference per account and letter, with both ids as 32 hex digits, used to find an
    /// earlier row.
    /// </summary>
    private static string Reference(Guid accountId, Guid letterId) =>
        $"mail:{accountId:N}:{letterId:N}";

    /// <summary>
    /// An exception from save is logged and counted as an unconfirmed save, so the caller sees
    /// false.
    /// </summary>
    private async ValueTask<bool> TrySaveAsync(Func<ValueTask<bool>> save, string reference)
    {
        try { return await save().ConfigureAwait(false); }
        catch (Exception exception)
        {
            _logger.LogWarning(exception,
                "Gift box delivery {Reference} needs confirmation in the same account context.",
                reference);
            return false;
        }
    }

    private readonly GiftBoxDispatch _dispatch;
    private readonly GameConfiguration _configuration;
    private readonly ILogger _logger;
    private readonly bool _coinRewardsAllowed;
}
