using System.Security.Cryptography;
using System.Text;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.EventRewards;

/// <summary>
/// Event rewards get ids that are derived from what they are and whom they are for. Queueing the same reward again, for example
/// on a retry, therefore names the same asset operation. Queued rewards are delivered to the character once it is online.
/// </summary>
internal static class EventRewardLedger
{
    /// <summary>
    /// Null becomes empty and case and outer spaces are dropped, so " Hero " and "hero" share a
    /// key. An empty key is matched by any character of the account on delivery.
    /// </summary>
    public static string KeyOf(string characterName) => (characterName ?? string.Empty).Trim().ToLowerInvariant();

    /// <summary>
    /// Login and character name are normalized, so the same reward for "Alice"/"Hero" and
    /// "alice"/"hero " gets one id. loginName must not be null.
    /// </summary>
    public static Guid RewardIdFor(string kind, string reference, string loginName, string characterName) => IdOf(
        $"renvolor-event-reward|{kind}|{reference}|{loginName.ToLowerInvariant()}|{KeyOf(characterName)}");

    /// <summary>
    /// A stored reward id that is a non-empty guid is used as it is. Any other id is hashed together with the kind.
    /// </summary>
    public static Guid IdOfStoredReward(string kind, string rewardId)
    {
        // The prefix differs from RewardIdFor, so the two derivations never hash the same text.
        return Guid.TryParse(rewardId, out Guid ownId) && ownId != Guid.Empty ? ownId : IdOf($"renvolor-event-reward-json|{kind}|{rewardId}");
    }

    /// <summary>
    /// Queues a reward as an asset operation under its id. Returns true when the reward was committed or queued, or when an entry
    /// for it existed already. Returns false when the account is unknown or the save did not go through.
    /// </summary>
    public static async ValueTask<bool> QueueAsync(
        IGameContext gameContext,
        Guid accountId,
        string kind,
        Guid rewardId,
        string characterName,
        string payloadJson,
        ILogger logger)
    {
        // AccountIdOfAsync returns an empty id for an unknown login or a failed read, so both end
        // here as false.
        if (accountId == Guid.Empty)
        {
            return false;
        }

        // The entry only carries the payload and the character key; nothing is changed on the
        // account until it is delivered.
        AssetOperationRequest request = new(
            OperationId: rewardId,
            AccountId: accountId,
            Kind: kind,
            PayloadHash: AssetOperationCommitter.PayloadHash(payloadJson),
            Source: "game",
            Detail: payloadJson,
            JewelDeltas: [],
            PendingKey: KeyOf(characterName),
            PendingCount: 1);

        try
        {
            using IPlayerContext context = gameContext.PersistenceContextProvider.CreateNewPlayerContext(gameContext.Configuration);

            AssetCommitStatus status = await context
                .SaveChangesWithAssetOperationAsync(request)
                .ConfigureAwait(continueOnCapturedContext: false);

            if (status is AssetCommitStatus.Committed)
            {
                return true;
            }

            // AlreadyCommitted is read as an entry already stored under this id, so a retry with the same id
            // still counts as queued and the first payload stays.
            if (status == AssetCommitStatus.AlreadyCommitted)
            {
                logger.LogWarning("Event reward {Reward} ({Kind}) was queued before; the original payload is kept.", rewardId, kind);
                return true;
            }

            logger.LogWarning("Event reward {Reward} ({Kind}) wasn't queued: {Status}.", rewardId, kind, status);
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            logger.LogWarning(exception, "Event reward {Reward} ({Kind}) couldn't be queued in the database.", rewardId, kind);
        }

        return false;
    }

    public static async ValueTask<Guid> AccountIdOfAsync(IGameContext gameContext, string loginName)
    {
        if (string.IsNullOrWhiteSpace(loginName))
        {
            return Guid.Empty;
        }

        try
        {
            using IPlayerContext readContext = gameContext.PersistenceContextProvider.CreateNewPlayerContext(gameContext.Configuration);

            Guid? accountId = await readContext
                .GetAccountIdByLoginNameAsync(loginName)
                .ConfigureAwait(continueOnCapturedContext: false);

            return accountId ?? Guid.Empty;
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            gameContext.LoggerFactory.CreateLogger(typeof(EventRewardLedger)).LogWarning(exception,
                "The account of {Login} couldn't be read.", loginName);
        }

        return Guid.Empty;
    }

    /// <summary>
    /// Hands the selected character the rewards of the given kind that wait for its account. This runs under the player's
    /// persistence lock. A delivery counts once the operation that clears the pending entry is committed. Otherwise the items and
    /// money that the give added are taken back, and the entry keeps waiting.
    /// </summary>
    public static async ValueTask<IReadOnlyList<(Guid AssetOperationId, string Detail)>> DeliverPendingAsync(
        Player player, string kind, Func<string, ValueTask<bool>> give)
    {
        // Without an account, a selected character or an inventory, nothing is delivered and every
        // entry keeps waiting.
        if (player.Account is not { } account || player.SelectedCharacter is null || player.Inventory is null)
        {
            return Array.Empty<(Guid, string)>();
        }

        Guid accountId = account.GetId();
        if (accountId == Guid.Empty)
        {
            return Array.Empty<(Guid, string)>();
        }

        return await player.RunPersistenceExclusiveAsync(() => DeliverLockedAsync(player, accountId, kind, give)).ConfigureAwait(false);
    }

    private static async ValueTask<IReadOnlyList<(Guid AssetOperationId, string Detail)>> DeliverLockedAsync(
        Player player, Guid accountId, string kind, Func<string, ValueTask<bool>> give)
    {
        List<(Guid, string)> delivered = new();

        // While an earlier commit for this account has an unknown outcome, nothing is delivered.
        if (AssetOperationCommitter.IsUncertain(accountId))
        {
            return delivered;
        }

        // Entries queued with no or an empty character key are handed to whichever character of
        // the account picks them up first.
        string pendingKey = KeyOf(player.SelectedCharacter!.Name);
        List<AssetOperation> pending = (await player.PersistenceContext
            .GetPendingAssetOperationsAsync(accountId)
            .ConfigureAwait(false))
            .Where(row => row.Kind == kind && (row.PendingKey is null || row.PendingKey.Length == 0 || row.PendingKey == pendingKey))
            .ToList();

        foreach (AssetOperation entry in pending)
        {
            // An entry without detail is never given and stays pending.
            if (entry.Detail is not { } text)
            {
                continue;
            }

            // Snapshots taken before the give, so that a failed save can take back exactly the
            // items added since and any money gained.
            HashSet<Item> itemsBefore = player.Inventory!.Items.ToHashSet();
            int moneyBefore = player.Money;
            // When the give declines, nothing is committed and the entry stays pending.
            if (!await give(text).ConfigureAwait(false))
            {
                continue;
            }

            // Derived from the entry id, so every attempt for one entry names the same delivery
            // operation; for kind "x" the text is "x-delivery|" and 32 hex digits.
            string reward = $"{kind}-delivery|{entry.Id:N}";
            AssetOperationRequest request = new(
                OperationId: IdOf(reward),
                AccountId: accountId,
                Kind: kind + "-delivery",
                PayloadHash: AssetOperationCommitter.PayloadHash(reward),
                Source: "game",
                Detail: reward,
                JewelDeltas: [],
                PendingKey: null,
                PendingCount: 0,
                DeliveredOperationId: entry.Id,
                DeliveredCount: 1);

            AssetCommitStatus? status = await AssetOperationCommitter.CommitAsync(player, request).ConfigureAwait(false);

            // Without any answer, the remaining entries are left for a later call.
            if (status is null)
            {
                return delivered;
            }

            if (status == AssetCommitStatus.Committed)
            {
                delivered.Add((entry.Id, text));
                continue;
            }

            // Not saved: what the give added is taken back, so the entry can be delivered again later.
            foreach (Item experiment in player.Inventory!.Items.Where(i => !itemsBefore.Contains(i)).ToList())
            {
                await player.Inventory.RemoveItemAsync(experiment).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(experiment).ConfigureAwait(false);
                await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(experiment.ItemSlot)).ConfigureAwait(false);
            }

            // Only a gain is taken back; money the give took away is left as it is.
            if (player.Money > moneyBefore)
            {
                player.TryRemoveMoney(player.Money - moneyBefore);
                await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(static p => p.UpdateMoneyAsync()).ConfigureAwait(false);
            }

            player.Logger.LogWarning("Event reward {Reward} ({Kind}) of {Player}: the delivery wasn't saved ({Status}); it keeps waiting.",
                entry.Id, kind, player.Name, status);
        }

        return delivered;
    }

    /// <summary>
    /// The first 16 bytes of the text's SHA-256 hash, so the same text always gives the same id.
    /// </summary>
    private static Guid IdOf(string text) => new(SHA256.HashData(Encoding.UTF8.GetBytes(text)).AsSpan(0, 16));
}
