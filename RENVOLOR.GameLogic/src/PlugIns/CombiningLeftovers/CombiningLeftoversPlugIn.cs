/*
 * Runs a plugin that lets players turn leftover items into upgraded boxes by recipe and trade
 * surplus materials for jewel-bank coins, Zen or items, either from a chosen NPC or from a client
 * panel. CombineAsync and ExchangeAsync follow the same path. The engine first plans the action
 * against a snapshot of the unlocked bag. Zen and materials are then taken, and the reward is
 * given or stored as a waiting row in the player's persistence context. After a save and a log
 * entry, the panel state is sent again. Waiting rewards go out later, under the player's exclusive
 * persistence guard, on world entry or after a combine.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.GameLogic.PlugIns.SeasonPlan;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;

/// <summary>
/// Upgrades leftover boxes and exchanges surplus event materials
/// for jewel-bank coins or goods.
/// </summary>
[PlugIn]
[Display(Name = "RENVOLOR Combining Leftovers", Description = "Upgrade leftover boxes with jewels and exchange surplus event materials (OFF by default).")]
[Guid("D62C91E4-4A18-4D72-8F1B-3C5E9A204711")]
public sealed class CombiningLeftoversPlugIn
    : IPlayerStateChangedPlugIn, IPlayerTalkToNpcPlugIn, ISupportCustomConfiguration<CombiningLeftoversConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    /// <summary>Waiting-reward Kind for a combine/exchange whose free bag space was missing at delivery time.</summary>
    public const string WaitingRewardKind = "leftover-reward";
    /// <summary>
    /// Cached engine paired with the configuration instance it was built from, so GetEngine can
    /// tell when Configuration has been replaced.
    /// </summary>
    private (CombiningLeftoversConfiguration Config, CombiningLeftoversEngine Engine)? _engine;
    /// <summary>
    /// May be null until something assigns it; GetEngine and PlayerTalksToNpcAsync fill it with a
    /// default configuration in that case.
    /// </summary>
    public CombiningLeftoversConfiguration Configuration { get; set; }

    /// <summary>
    /// Returns null when the plugin isn't active; it is found through the state-changed plugin
    /// point, which this class implements.
    /// </summary>
    public static CombiningLeftoversPlugIn? Get(IGameContext gameContext)
        => gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>()
            .OfType<CombiningLeftoversPlugIn>().FirstOrDefault();

    public object? CreateDefaultConfig() => new CombiningLeftoversConfiguration();

    /// <summary>
    /// Builds a new engine and opens the store named by config.FileName only when the current
    /// Configuration object differs by reference from the cached one. Edits made inside the same
    /// instance reuse the old engine, while assigning a new configuration object rebuilds both.
    /// </summary>
    public CombiningLeftoversEngine GetEngine()
    {
        var config = this.Configuration ?? (this.Configuration = new CombiningLeftoversConfiguration());
        if (this._engine is { } cached && ReferenceEquals(cached.Config, config))
        {
            return cached.Engine;
        }

        var engine = new CombiningLeftoversEngine(config, CombiningLeftoversStore.Open(config.FileName), true);
        this._engine = (config, engine);
        return engine;
    }

    public async ValueTask PlayerStateChangedAsync(Player player, State? previousState, State? currentState)
    {
        // Only the transition into EnteredWorld triggers delivery; other state changes are
        // ignored.
        if (currentState == PlayerState.EnteredWorld)
        {
            // Delivers waiting rewards owed by a combine or exchange
            // whose free bag space was missing at the moment.
            await this.TryDeliverOwedAsync(player).ConfigureAwait(false);
        }
    }


    public async ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        var config = this.Configuration ?? (this.Configuration = new CombiningLeftoversConfiguration());
        // A number of zero or below turns the NPC entry point off, leaving the panel reachable
        // only through other callers of SendStateAsync.
        if (config.ExchangeNpcNumber <= 0 || npc.Definition.Number != config.ExchangeNpcNumber)
        {
            return;
        }

        // Marks the talk as handled and closes the dialog so the NPC's normal dialog doesn't open
        // on top of the panel.
        eventArgs.HasBeenHandled = true;
        eventArgs.LeavesDialogOpen = false;
        await this.SendStateAsync(player, requested: true).ConfigureAwait(false);
        await player.ShowBlueMessageAsync(IsVietnamese(player)
            ? "Mở bảng Đổi đồ dư & Nâng cấp Hộp (F10)."
            : "Opened Combining Leftovers & Surplus Exchange (F10).").ConfigureAwait(false);
    }


    /// <summary>
    /// Rebuilds the whole panel as JSON on each call: the unlocked bag, the Season Plan box cap and
    /// an optional status notice whose English and Vietnamese texts are both passed to the client.
    /// </summary>
    public async ValueTask SendStateAsync(Player player, bool requested,
        (string Status, string En, string Vi)? notice = null)
    {
        var engine = this.GetEngine();
        var bag = ReadPlayerBag(player);
        int? seasonCap = GetSeasonCapOverride(player.GameContext);
        var json = CombiningLeftoversStateWriter.WriteForPlayer(engine, player, bag, seasonCap, notice);
        await player.InvokeViewPlugInAsync<IRenvolorLeftoversViewPlugIn>(p => p.ShowLeftoversAsync(json, requested)).ConfigureAwait(false);
    }

    public async ValueTask CombineAsync(Player player, string recipeId)
    {
        // Quietly does nothing for a player without a character, account or inventory, because
        // later steps dereference all three.
        if (player.SelectedCharacter is null || player.Account is null || player.Inventory is null)
        {
            return;
        }

        var engine = this.GetEngine();
        var bag = ReadPlayerBag(player);
        // Planning only checks the recipe against the bag, money and season cap and returns the
        // slots to consume in picked; nothing is taken yet.
        var check = engine.PlanCombine(recipeId, bag, player.Money, GetSeasonCapOverride(player.GameContext), out List<byte> picked);
        if (check != LeftoversCheckResult.Ok)
        {
            var (en, vi) = DescribeFailure(check);
            await player.ShowBlueMessageAsync(IsVietnamese(player) ? vi : en).ConfigureAwait(false);
            await this.SendStateAsync(player, requested: true, (Status: "error", En: en, Vi: vi)).ConfigureAwait(false);
            return;
        }

        // Uses the same trimmed, case-insensitive match on an enabled recipe; First throws if none
        // matches.
        var recipe = engine.Configuration.Recipes.First(r =>
            r.Enabled && string.Equals(r.Id, recipeId.Trim(), StringComparison.OrdinalIgnoreCase));

        // Money is checked a second time at removal, and on failure the method stops before any
        // material is touched.
        if (recipe.ZenCost > 0 && !player.TryRemoveMoney(recipe.ZenCost))
        {
            var (en2, vi2) = DescribeFailure(LeftoversCheckResult.NotEnoughZen);
            await player.ShowBlueMessageAsync(IsVietnamese(player) ? vi2 : en2).ConfigureAwait(false);
            await this.SendStateAsync(player, requested: true, (Status: "error", En: en2, Vi: vi2)).ConfigureAwait(false);
            return;
        }
        if (recipe.ZenCost > 0)
        {
            // The client's money display is refreshed only when Zen was actually charged.
            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
        }

        // Materials are taken before the roll, so a failed roll still consumes them, as the
        // failure message says.
        await RemoveBagSlotsAsync(player, picked).ConfigureAwait(false);

        // Next(100) yields 0 to 99, so a rate of 70 succeeds on 70 of 100 values. Rates of 100 or
        // more skip the roll entirely.
        bool success = recipe.SuccessRatePercent >= 100 || Random.Shared.Next(100) < recipe.SuccessRatePercent;
        string msgEn, msgVi, status;
        if (success)
        {
            // The reference mixes the recipe id with a fresh GUID, so each combine output has its
            // own reference and payload hash even for the same recipe.
            var output = new GiftCodeOwedReward
            {
                Reference = $"leftover-cb:{recipe.Id}:{Guid.NewGuid():N}",
                CodeId = recipe.Id, Code = recipe.Id, Zen = 0,
                Items = new List<GiftCodeItem>(1)
                {
                    new() { Group = recipe.OutputGroup, Number = recipe.OutputNumber, Level = recipe.OutputLevel }
                }
            };
            bool delivered = await GiftCodeRewards.GiveGoodsAsync(player, output).ConfigureAwait(false);
            if (!delivered)
            {
                // The waiting row is only added to the player's persistence context here; the
                // SaveAsync call below commits it together with the spent Zen and removed
                // materials.
                CreateWaitingReward(player, output);
            }
            await SaveAsync(player).ConfigureAwait(false);
            // The log entry is written to the store whatever SaveAsync returned.
            engine.Store.AppendLog(new LeftoversLogEntry
            {
                AtUtc = DateTime.UtcNow,
                LoginName = player.Account.LoginName,
                Action = "Combine",
                TargetId = recipe.Id,
                Detail = delivered ? recipe.NameEn : recipe.NameEn + " (owed)"
            });
            status = "ok";
            msgEn = delivered
                ? "Combined: " + recipe.NameEn + "."
                : "Combined: " + recipe.NameEn + ". Your bag is full — the output item was saved "
                  + "and will be delivered when space is free.";
            msgVi = delivered ? "Ghép thành công: " + recipe.NameVi + "." : "Ghép thành công: " + recipe.NameVi + ". Túi đồ đầy — vật phẩm sẽ tự động giao khi túi còn chỗ.";
        }
        else
        {
            await SaveAsync(player).ConfigureAwait(false); // the Zen removal + consumed materials
            engine.Store.AppendLog(new LeftoversLogEntry
            {
                AtUtc = DateTime.UtcNow,
                LoginName = player.Account.LoginName,
                Action = "CombineFail",
                TargetId = recipe.Id,
                Detail = recipe.NameEn + " (" + recipe.SuccessRatePercent + "%)"
            });
            status = "fail";
            msgEn = "Combine failed (" + recipe.SuccessRatePercent + "% chance): " + recipe.NameEn + ". Materials were consumed.";
            msgVi = "Ghép thất bại (tỉ lệ " + recipe.SuccessRatePercent + "%): " + recipe.NameVi + ". Nguyên liệu đã bị tiêu hao.";
        }

        await player.ShowBlueMessageAsync(IsVietnamese(player) ? msgVi : msgEn).ConfigureAwait(false);
        await this.SendStateAsync(player, requested: true, (Status: status, En: msgEn, Vi: msgVi)).ConfigureAwait(false);
        // Tries to hand out older waiting rewards right away, in case this combine freed bag
        // space.
        await this.TryDeliverOwedAsync(player).ConfigureAwait(false);
    }

    public async ValueTask ExchangeAsync(Player player, string offerId)
    {
        // Same guard as CombineAsync; there is no Zen cost on this path.
        if (player.SelectedCharacter is null || player.Account is null || player.Inventory is null)
        {
            return;
        }

        var engine = this.GetEngine();
        var bag = ReadPlayerBag(player);
        var check = engine.PlanExchange(offerId, bag, out List<byte> picked);
        if (check != LeftoversCheckResult.Ok)
        {
            var (en, vi) = DescribeFailure(check);
            await player.ShowBlueMessageAsync(IsVietnamese(player) ? vi : en).ConfigureAwait(false);
            await this.SendStateAsync(player, requested: true, (Status: "error", En: en, Vi: vi)).ConfigureAwait(false);
            return;
        }

        // Looked up with the same matching rule the plan used; First throws if no enabled offer
        // matches.
        var offer = engine.Configuration.ExchangeOffers.First(o =>
            o.Enabled && string.Equals(o.Id, offerId.Trim(), StringComparison.OrdinalIgnoreCase));

        await RemoveBagSlotsAsync(player, picked).ConfigureAwait(false);
        // One GUID is shared by the coin grant reference and the goods reference of this exchange.
        var uniqueId = Guid.NewGuid().ToString("N");
        string login = player.Account.LoginName;

        // The jewel-bank coin grant commits with the character save,
        // and the pending-grant delivery runs right after.
        if (offer.RewardCoins > 0 && Enum.IsDefined(offer.RewardCoinType))
        {
            // The grant is only created in the context; it has no effect until SaveAsync commits
            // it. A zero amount or a coin type outside the enum means no grant at all.
            var grant = player.PersistenceContext.CreateNew<CashShopCoinGrant>();
            grant.AccountId = player.Account.GetId();
            grant.CoinType = offer.RewardCoinType;
            grant.Amount = offer.RewardCoins;
            grant.Reason = "Surplus exchange: " + offer.NameEn;
            grant.Reference = $"leftover-ex:{login}:{offer.Id}:{uniqueId}";
            grant.GrantedBy = "RENVOLOR leftovers";
            grant.CreatedAt = DateTime.UtcNow;
        }

        bool deliveredAll = true;
        // Zen and all item copies travel as one reward, so delivery and any waiting row cover them
        // together. For example, a RewardItemCount of 3 adds three identical entries.
        if (offer.RewardZen > 0 || offer.RewardItemCount > 0)
        {
            var goods = new List<GiftCodeItem>();
            for (int i = 0; i < offer.RewardItemCount; i++)
            {
                goods.Add(new GiftCodeItem { Group = offer.RewardGroup, Number = offer.RewardNumber, Level = offer.RewardLevel });
            }
            var reward = new GiftCodeOwedReward
            {
                Reference = "leftover-ex-item:" + offer.Id + ":" + uniqueId,
                CodeId = offer.Id, Code = offer.Id, Zen = offer.RewardZen, Items = goods
            };
            deliveredAll = await GiftCodeRewards.GiveGoodsAsync(player, reward).ConfigureAwait(false);
            if (!deliveredAll)
            {
                CreateWaitingReward(player, reward);
            }
        }

        // Pending coin grants are applied only after a successful save, so an unsaved grant is
        // never handed out. When the save fails, the row waits for a later save and apply.
        if (await SaveAsync(player).ConfigureAwait(false) && offer.RewardCoins > 0)
        {
            await player.ApplyPendingCashShopCoinGrantsAsync().ConfigureAwait(false);
        }
        engine.Store.AppendLog(new LeftoversLogEntry
        {
            AtUtc = DateTime.UtcNow,
            LoginName = login,
            Action = "Exchange",
            TargetId = offer.Id,
            Detail = offer.NameEn
        });
        string msgEn2 = deliveredAll
            ? "Exchanged: " + offer.NameEn + "."
            : "Exchanged: " + offer.NameEn + ". Bag is full — item/Zen reward saved for delivery when space is free.";
        string msgVi2 = deliveredAll ? "Đổi thành công: " + offer.NameVi + "." : "Đổi thành công: " + offer.NameVi + ". Túi đồ đầy — phần thưởng sẽ tự động giao khi túi còn chỗ.";

        await player.ShowBlueMessageAsync(IsVietnamese(player) ? msgVi2 : msgEn2).ConfigureAwait(false);
        await this.SendStateAsync(player, requested: true, (Status: "ok", En: msgEn2, Vi: msgVi2)).ConfigureAwait(false);
    }


    /// <summary>
    /// Returns true only when SaveProgressAsync reports success. A false result or any exception
    /// other than cancellation is logged and returns false, and cancellation propagates to the
    /// caller.
    /// </summary>
    private static async ValueTask<bool> SaveAsync(Player player)
    {
        try
        {
            if (await player.SaveProgressAsync().ConfigureAwait(false))
            {
                return true;
            }
            player.Logger.LogWarning("Combining leftovers: the progress of {Player} couldn't be saved; the next save tries again.", player.Name);
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            player.Logger.LogWarning(exception, "Combining leftovers: the progress of {Player} couldn't be saved; the next save tries again.", player.Name);
        }

        return false;
    }

    private static void CreateWaitingReward(Player player, GiftCodeOwedReward reward)
    {
        // Keyed by character.
        var row = player.PersistenceContext.CreateNew<AssetOperation>();
        row.AccountId = player.Account.GetId();
        row.Kind = WaitingRewardKind;
        // The payload hash derives from the reward reference, so two rewards with distinct
        // references get distinct hashes.
        row.PayloadHash = AssetOperationCommitter.PayloadHash(reward.Reference);
        row.Source = "game";
        row.Detail = JsonSerializer.Serialize(reward);
        row.PendingKey = player.SelectedCharacter.GetId().ToString("N");
        row.PendingCount = 1;
        row.CreatedAt = DateTime.UtcNow;
    }

    /// <summary>
    /// Any result without its own entry, Ok included, falls through to the generic text.
    /// </summary>
    private static (string En, string Vi) DescribeFailure(LeftoversCheckResult result) => result switch
    {
        LeftoversCheckResult.Disabled => ("Combining leftovers is currently disabled.", "Tính năng Đổi đồ dư đang tắt."),
        LeftoversCheckResult.NotFound => ("Recipe or exchange offer not found.", "Không tìm thấy công thức hoặc gói đổi."),
        LeftoversCheckResult.BlockedByAdminCap => ("Blocked by the box level cap set by the server admin.", "Đang bị giới hạn bởi cấp Hộp tối đa do quản trị đặt."),
        LeftoversCheckResult.BlockedBySeasonStage => ("Blocked by the current Season Plan box level cap.", "Đang bị giới hạn bởi mốc cấp Hộp của Lộ trình mùa."),
        LeftoversCheckResult.NotEnoughZen => ("Not enough Zen.", "Không đủ Zen."),
        LeftoversCheckResult.MissingIngredients => ("Missing required unlocked items in your bag.", "Thiếu vật phẩm chưa khóa trong túi đồ."),
        _ => ("Action could not be completed.", "Không thể thực hiện.")
    };

    private static int? GetSeasonCapOverride(IGameContext gameContext)
    {
        var cap = SeasonPlanPlugIn.GetCurrentMaxBoxLevel(gameContext);
        // A cap of zero or below counts as no season cap and becomes null for the engine.
        return cap > 0 ? cap : null;
    }

    /// <summary>Removes the picked units from each bag slot: durable stacks lose one durability point per pick, everything else is removed.</summary>
    internal static async ValueTask RemoveBagSlotsAsync(Player player, IReadOnlyList<byte> slots)
    {
        var inventory = player.Inventory;
        if (inventory is null)
        {
            return;
        }
        // picked can list a slot several times, once per unit. Grouping turns that into a count
        // per slot.
        foreach (var group in slots.GroupBy(s => s))
        {
            byte slot = group.Key;
            var item = inventory.GetItem(slot);
            if (item is null)
            {
                continue;
            }
            int wanted = group.Count();
            // Non-wearable stacks with more durability than requested lose that many points. For
            // example, 5 minus 3 picks leaves 2. A stack of exactly 3 with 3 picks is not greater
            // than wanted, so it is removed whole, as are all wearable items.
            if (!item.IsWearable() && item.Durability > wanted)
            {
                item.Durability -= (byte)wanted;
                await player.InvokeViewPlugInAsync<IItemDurabilityChangedPlugIn>(p => p.ItemDurabilityChangedAsync(item, false)).ConfigureAwait(false);
            }
            else
            {
                await inventory.RemoveItemAsync(item).ConfigureAwait(false);
                // The item is deleted from persistence as well as taken out of the inventory, so
                // it can't come back on the next load.
                await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
                await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(slot)).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Any language other than Vietnamese gets the English text.
    /// </summary>
    private static bool IsVietnamese(Player player)
        => player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);

    private List<BagItemDescriptor> ReadPlayerBag(Player player)
    {
        var safety = AccountSafetyPlugIn.Get(player.GameContext)?.GetEngine();
        string? login = player.Account?.LoginName;
        // Locked items are filtered out only when the account safety plugin is active and the
        // login is non-empty. Otherwise no predicate is passed and the lock check is skipped.
        Func<Item, bool>? isLocked = safety is not null && !string.IsNullOrEmpty(login)
            ? item => safety.IsLocked(login, item.GetId(), DateTime.UtcNow) : null;
        return CombiningLeftoversStateWriter.ReadBag(player, isLocked);
    }

    private async ValueTask TryDeliverOwedAsync(Player player)
    {
        if (player.SelectedCharacter is null || player.Account is null)
        {
            return;
        }
        // The delivery runs inside the player's exclusive persistence section, which
        // DeliverWaitingLockedAsync requires. The count it returns decides whether a message is
        // shown.
        int delivered = await player.RunPersistenceExclusiveAsync(() => this.DeliverWaitingLockedAsync(player)).ConfigureAwait(false);
        if (delivered > 0)
        {
            await player.ShowBlueMessageAsync(IsVietnamese(player)
                ? $"Đã giao {delivered} phần thưởng Đổi đồ dư còn thiếu từ túi đồ trước đó."
                : $"Delivered {delivered} pending Combining Leftovers reward(s) to your bag.").ConfigureAwait(false);
        }
    }

    /// <summary>Caller holds the exclusive persistence guard of the player.</summary>
    private async ValueTask<int> DeliverWaitingLockedAsync(Player player)
    {
        var accountId = player.Account.GetId();
        // Delivery is skipped entirely while the committer marks this account as uncertain, and
        // zero is reported.
        if (AssetOperationCommitter.IsUncertain(accountId))
        {
            return 0;
        }
        // Rewards still held in the file store are moved into database rows first, through a
        // separate context, before the pending rows are read.
        await this.ImportJsonRewardsAsync(player).ConfigureAwait(false);
        string characterKey = player.SelectedCharacter.GetId().ToString("N");
        var pending = (await player.PersistenceContext.GetPendingAssetOperationsAsync(accountId)
            .ConfigureAwait(false))
            .Where(row => row.Kind == WaitingRewardKind && row.PendingKey == characterKey).ToList();
        int delivered = 0;
        foreach (var row in pending)
        {
            if (row.Detail is null
                || JsonSerializer.Deserialize<GiftCodeOwedReward>(row.Detail) is not { } reward)
            {
                // Rows with no Detail, or whose JSON reads as null, are skipped and stay pending.
                continue;
            }
            // A snapshot of current item references, used below to tell which items this delivery
            // added if the commit fails.
            var before = player.Inventory.Items.ToHashSet();
            if (!await GiftCodeRewards.GiveGoodsAsync(player, reward).ConfigureAwait(false))
            {
                // A failed give, for example from a still-full bag, leaves the row pending for a
                // later attempt.
                continue;
            }

            // Records the delivery against the waiting row.
            var deliveryDetail = $"leftover-delivery|{row.Id:N}";
            var request = new AssetOperationRequest(Guid.NewGuid(), accountId,
                "leftover-delivery", AssetOperationCommitter.PayloadHash(deliveryDetail),
                "game", deliveryDetail, [], null, 0, row.Id, 1, null);
            var status = await AssetOperationCommitter.CommitAsync(player, request, null, null).ConfigureAwait(false);
            if (status is null)
            {
                // A null status stops the whole loop and returns the count delivered so far,
                // without the rollback below.
                return delivered;
            }
            if (status == AssetCommitStatus.Committed)
            {
                delivered++;
                continue;
            }

            // Not committed: take the granted bag items and Zen back.
            foreach (var grantedItem in player.Inventory.Items.Where(i => !before.Contains(i)).ToList())
            {
                await player.Inventory.RemoveItemAsync(grantedItem).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(grantedItem).ConfigureAwait(false);
            }
            if (reward.Zen > 0)
            {
                player.TryRemoveMoney(reward.Zen);
            }
        }
        return delivered;
    }

    private async ValueTask ImportJsonRewardsAsync(Player player)
    {
        var characterId = player.SelectedCharacter.GetId();
        var store = this.GetEngine().Store;
        // Takes all file-stored rewards for the character out of the store. Whatever fails to
        // import is handed back via ReturnOwed at the end.
        var owed = store.TakeOwed(characterId.ToString());
        if (owed.Count == 0)
        {
            return;
        }
        var kept = new List<GiftCodeOwedReward>();
        foreach (var reward in owed)
        {
            var request = new AssetOperationRequest(
                new Guid(System.Security.Cryptography.SHA256.HashData(
                    System.Text.Encoding.UTF8.GetBytes($"renvolor-leftover-import|{characterId:N}|{reward.Reference}"))[..16]),
                player.Account.GetId(), WaitingRewardKind,
                AssetOperationCommitter.PayloadHash(reward.Reference), "import",
                JsonSerializer.Serialize(reward), [], characterId.ToString("N"), 1, null, 0, null);
            try
            {
                // Each import saves through its own fresh player context, so one failure doesn't
                // touch the player's main context or the other rewards.
                using var context = player.GameContext.PersistenceContextProvider
                    .CreateNewPlayerContext(player.GameContext.Configuration);
                var status = await context.SaveChangesWithAssetOperationAsync(request).ConfigureAwait(false);
                // Any result other than Committed or AlreadyCommitted keeps the reward for the
                // store.
                if (status is not (AssetCommitStatus.Committed or AssetCommitStatus.AlreadyCommitted))
                {
                    kept.Add(reward);
                }
            }
            catch (Exception exception) when (exception is not OperationCanceledException)
            {
                // Exceptions other than cancellation are logged, and the reward is kept for the
                // next attempt.
                player.Logger.LogWarning(exception, "Combining leftovers: the waiting reward {Reference} couldn't be moved into the database yet.", reward.Reference);
                kept.Add(reward);
            }
        }
        // Puts back only the rewards that weren't imported, under the same character key used by
        // TakeOwed.
        store.ReturnOwed(characterId.ToString(), kept);
    }
}
