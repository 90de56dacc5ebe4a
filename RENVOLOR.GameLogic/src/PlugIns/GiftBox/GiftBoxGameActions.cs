using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

/// <summary>
/// Game-layer handler: reads one typed <c>giftbox</c> request for the acting player,
/// collects a letter through <see cref="GiftBoxCollection"/> when asked to, then
/// publishes the <c>giftbox</c> state through <see cref="GiftBoxStateWriter"/>.
/// When a save is pending or unconfirmed, the player is disconnected and nothing is
/// published.
/// </summary>
public sealed class GiftBoxGameActions
{
    private Action<ActivityLogEntry>? _activity;
    /// <summary>
    /// Kept apart from _rows, which the lazy Rows getter fills in later, so RecordCollectActivity
    /// can still tell whether a backend was injected.
    /// </summary>
    private readonly IRenvolorPlayerStateRowBackend? _injectedRows;
    private IRenvolorPlayerStateRowBackend? _rows;
    private readonly TimeProvider _clock;

    public GiftBoxGameActions(IRenvolorPlayerStateRowBackend? rows = null, TimeProvider? clock = null, Action<ActivityLogEntry>? activity = null)
    {
        this._activity = activity;
        _clock = clock ?? TimeProvider.System;
        _injectedRows = rows;
        _rows = rows;
    }

    /// <summary>
    /// Resolved from the registry on first use only, so an instance built without rows does not
    /// touch the store until a request needs it.
    /// </summary>
    private IRenvolorPlayerStateRowBackend Rows => _rows ??= RenvolorPlayerStateRowStoreRegistry.GetBackend(
        Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json"));

    public ValueTask<string?> HandleAsync(Player player, GiftBoxRequest request)
    {
        return this.HandleAsync(player, request, null);
    }

    /// <summary>
    /// The save delegate can be replaced here; when it is null, a collect saves through the
    /// player's persistence context.
    /// </summary>
    internal ValueTask<string?> HandleAsync(Player player, GiftBoxRequest request, Func<ValueTask<bool>>? saveOverride)
    {
        // The whole request runs inside the player's exclusive persistence section, so the
        // collect, its save and the published state cannot interleave with other persistence work
        // for this player.
        return player.RunPersistenceExclusiveAsync<string?>(async () =>
        {
            // Bots, players without a selected character and players not in the world get null:
            // nothing is collected and nothing is published.
            if (!request.IsValid || player.Account is not { IsBot: false } || player.SelectedCharacter is not { } character || player.PlayerState.CurrentState != PlayerState.EnteredWorld)
            {
                return null;
            }

            IPlayerContext context = player.PersistenceContext;
            GameConfiguration config = player.GameContext.Configuration;
            GiftBoxDispatch dispatch = new(this.Rows);
            DateTime now = this._clock.GetUtcNow().UtcDateTime;
            string? status = null;
            GiftBoxReceipt? confirmedReceipt = null;

            if (request.Action == "collect")
            {
                GiftBoxCollection collection = new(
                    dispatch,
                    config,
                    player.Logger,
                    MissionCoinGranter.CoinRewardsAllowed(player.GameContext));
                GiftBoxCollectionResult result = await collection.CollectAsync(
                        context,
                        player.Account,
                        request.LetterId!.Value,
                        character.GetId(),
                        now,
                        saveOverride ?? (() => context.SaveChangesAsync(default)))
                    .ConfigureAwait(false);
                status = result.Status;
                if (status == "Pending" || GiftBoxCollection.HasUnconfirmed(context))
                {
                    // The save outcome is ambiguous or uncertain, so the collected
                    // letter/zen/items may still be uncommitted. Never promise that
                    // state; close the session instead and return before WriteAsync
                    // so nothing is emitted.
                    await player.DisconnectAsync().ConfigureAwait(false);
                    return null;
                }

                confirmedReceipt = result.Receipt;
            }
            else if (GiftBoxCollection.HasUnconfirmed(context))
            {
                // A previous save is still unconfirmed, so the in-memory state may hold
                // changes that were not committed. Close the session and write nothing.
                // See GiftBoxCollection.HasUnconfirmed.
                await player.DisconnectAsync().ConfigureAwait(false);
                return null;
            }

            if (confirmedReceipt is not null)
            {
                Storage? bagStorage = player.Inventory as Storage;
                ICollection<Item>? invItems = character.Inventory?.Items;
                // A grant is recorded in the activity log only for an "Applied" collect. Other
                // receipts still show their items but record no grant.
                ActivityLogPlugIn? activityLog = status == "Applied" ? ActivityLogPlugIn.Get(player.GameContext) : null;
                // When the character has no inventory list, no item is shown. The money refresh
                // and the collect activity entry still happen.
                if (invItems is not null)
                {
                    foreach (Guid itemId in confirmedReceipt.ItemIds)
                    {
                        // A receipt item id that is not in the character's inventory is skipped
                        // without any error.
                        Item? item = invItems.FirstOrDefault(i => i.GetId() == itemId);
                        if (item is not null)
                        {
                            // When the player's inventory is not a Storage, the item is still
                            // announced to the view but is not added here.
                            bagStorage?.AddItem(item);
                            activityLog?.RecordGrant(player, item, "GiftBox");
                            await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(view => view.ItemAppearAsync(item)).ConfigureAwait(false);
                        }
                    }
                }

                if (confirmedReceipt.Zen > 0)
                {
                    await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(view => view.UpdateMoneyAsync()).ConfigureAwait(false);
                }

                // Reached only after the save confirmed the collect; a pending save
                // returned above.
                RecordCollectActivity(player.Account.LoginName, character.Name, confirmedReceipt, now);
            }

            // The status stays null unless the action was collect.
            return await GiftBoxStateWriter.WriteAsync(dispatch, config, context, player.Account, request, now, status)
                .ConfigureAwait(false);
        });
    }

    /// <summary>
    /// The anonymous object's property names become the JSON keys of the activity details.
    /// </summary>
    private static object BuildActivityDetails(GiftBoxReceipt receipt, string source)
    {
        return new { Event = "gift-box-collect", Source = source, LetterId = receipt.LetterId, Coins = receipt.Coins, CoinType = receipt.CoinType.ToString(), Zen = receipt.Zen, ItemCount = receipt.ItemIds.Count };
    }

    /// <summary>
    /// Records one activity entry for a confirmed collect. Best-effort: a failure
    /// records nothing rather than failing the collect.
    /// </summary>
    private void RecordCollectActivity(string accountName, string characterName, GiftBoxReceipt receipt, DateTime timestampUtc)
    {
        try
        {
            ActivityLogEntry entry = new()
            {
                TimestampUtc = timestampUtc,
                Kind = ActivityKind.Administration,
                Account = accountName,
                Character = characterName,
                ItemSummary = receipt.TitleEn,
                Details = JsonSerializer.Serialize(BuildActivityDetails(receipt, "live"))
            };
            // An injected delegate takes precedence over both stores.
            if (this._activity is not null)
            {
                this._activity(entry);
                return;
            }

            // An injected rows backend with no delegate records nothing, so the file store beside
            // the state file is left alone.
            if (this._injectedRows is not null)
            {
                return;
            }

            string path = Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json");
            ActivityLogStore.Open(path).Append(entry, 30);
        }
        catch
        {
            // Best-effort; never fail the committed collect.
        }
    }
}
