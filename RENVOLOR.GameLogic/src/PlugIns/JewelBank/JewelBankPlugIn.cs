/*
 * Keeps an account-wide bank of configured jewel items in the database and moves jewels between a
 * player's bag and that bank. It also offers a paid clear of spent master-skill points. Deposits,
 * withdrawals and deliveries of website-queued withdrawals go through the player's
 * RunPersistenceExclusiveAsync: each changes the bag first, then hands a hashed payload with jewel
 * deltas to AssetOperationCommitter. A non-committed status undoes the bag and Zen changes, while
 * a null status leaves them as they are, and later actions are refused while IsUncertain reports
 * true. Entering the world claims pending deliveries and then pushes the panel state, and legacy
 * JSON entries are imported once per store file and account before balances are read.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ResetOptions;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.JewelBank;

/// <summary>Account-wide Bless/Soul/Life/Creation/Chaos jewel bank, plus master-skill reset extension.</summary>
[PlugIn, Display(Name = "RENVOLOR Jewel Bank", Description = "Deposit and withdraw Bless, Soul, Life, Creation, Chaos, and custom jewels per account, plus Master Skill clearing (OFF by default).")]
[Guid("B918E2F4-40A9-4D17-9F1C-8A0E5B4C2391")]
public sealed class JewelBankPlugIn : IPlayerStateChangedPlugIn, ISupportCustomConfiguration<JewelBankConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    /// <summary>The kind of a website jewel withdrawal request, queued as a pending asset operation.</summary>
    public const string WebsiteWithdrawKind = "jewel-web-withdraw";

    /// <summary>
    /// Process-wide memo of imports, shared by every instance because it is static, keyed by "store
    /// file|account id" and compared case-insensitively. A key is added before an import starts and
    /// removed only if the import throws, so successful and in-flight imports are not repeated.
    /// </summary>
    private static readonly ConcurrentDictionary<string, bool> ImportedLogins = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Engine cached with the configuration instance it was built from; GetEngine compares them by
    /// reference, so assigning a new Configuration object rebuilds the engine and reopens the
    /// store, while editing the existing object keeps the cached engine.
    /// </summary>
    private (JewelBankConfiguration Configuration, JewelBankEngine Engine)? _engine;

    /// <summary>Gets or sets the <see cref="JewelBankConfiguration"/>.</summary>
    public JewelBankConfiguration? Configuration { get; set; }
    /// <summary>Test seam fired before the game's durable asset commit.</summary>
    internal Func<AssetOperationRequest, ValueTask>? BeforeCommit { get; set; }

    /// <summary>Test seam fired after the game's asset commit has succeeded.</summary>
    internal Func<AssetOperationRequest, ValueTask>? AfterCommit { get; set; }

    /// <summary>Gets the enabled Jewel Bank plug-in on a live game world, when one is present.</summary>
    /// <param name="gameContext">The game context whose plug-ins are examined.</param>
    public static JewelBankPlugIn? Get(IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<JewelBankPlugIn>().FirstOrDefault();

    /// <summary>Gets the payload hash used by the asset operation committer.</summary>
    /// <param name="payload">Canonical transaction payload.</param>
    public static string PayloadHash(string payload) => AssetOperationCommitter.PayloadHash(payload);

    /// <inheritdoc />
    public object CreateDefaultConfig() => new JewelBankConfiguration();

    /// <summary>Gets the bank engine compiled from the current configuration.</summary>
    public JewelBankEngine GetEngine()
    {
        // The ??= stores the default configuration on the property, so later calls see the same
        // instance and reuse the cached engine instead of opening the store again.
        var configuration = Configuration ??= new JewelBankConfiguration();
        if (_engine is { } cached && ReferenceEquals(cached.Configuration, configuration))
            return cached.Engine;
        // The store is opened from the configured file name; the engine and its store are reused
        // until the configuration instance changes.
        var engine = new JewelBankEngine(configuration, JewelBankStore.Open(configuration.FileName), enabled: true);
        _engine = (configuration, engine);
        return engine;
    }

    /// <inheritdoc />
    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only the switch into EnteredWorld with a selected character claims deliveries and sends
        // the panel; every other state change completes at once.
        if (currentState == PlayerState.EnteredWorld && player.SelectedCharacter != null)
            return ClaimPendingAndSendAsync(player, requested: false);
        return ValueTask.CompletedTask;
    }

    /// <summary>Sends the Jewel Bank panel state (and optional outcome notice) to the player's client.</summary>
    public async ValueTask SendStateAsync(Player player, bool requested, string? actionResult = null, string? messageEn = null, string? messageVi = null)
    {
        // The panel needs both an account login and a selected character; without either nothing
        // is sent.
        if (string.IsNullOrWhiteSpace(player.Account?.LoginName) || player.SelectedCharacter == null)
            return;
        var engine = GetEngine();
        var bagJewels = CollectBagJewels(player, engine);
        var masterFree = player.SelectedCharacter.MasterLevelUpPoints;
        var masterSpent = ResetApplier.CountSpentMasterPoints(player.SelectedCharacter);
        // The import runs before the balances are read, so entries moved from the JSON store
        // already show up in the state built on the next lines.
        await ImportJsonOnceAsync(player).ConfigureAwait(false);
        // Reads the stored balances and the website withdrawals still queued for delivery; the
        // queued rows are shown separately and are not added to the balances.
        var (balances, pendingRows) = await ReadBankAsync(player.PersistenceContext, player.Account.GetId()).ConfigureAwait(false);
        // Bag jewels, free and spent master points, balances, pending rows and the optional
        // outcome code and texts are all serialized into one JSON document for the client.
        var json = JewelBankStateWriter.WriteAccountState(engine, balances, pendingRows, masterFree, masterSpent, bagJewels, actionResult, messageEn, messageVi);
        await player.InvokeViewPlugInAsync<IRenvolorJewelBankViewPlugIn>(p => p.ShowJewelBankAsync(json, requested)).ConfigureAwait(false);
    }

    /// <summary>Deposits one jewel stack (or every configured jewel when <paramref name="depositAll"/>).</summary>
    public async ValueTask DepositAsync(Player player, byte slot, bool depositAll)
    {
        var login = player.Account?.LoginName;
        if (string.IsNullOrWhiteSpace(login) || player.Inventory == null)
            return;
        // The deposit body runs through RunPersistenceExclusiveAsync, the same wrapper used for
        // withdrawals and website deliveries.
        await player.RunPersistenceExclusiveAsync(() => DepositLockedAsync(player, login, slot, depositAll)).ConfigureAwait(false);
    }

    /// <summary>Withdraws stored jewels into the player's bag.</summary>
    public async ValueTask WithdrawAsync(Player player, string jewelKey, int quantity)
    {
        if (string.IsNullOrWhiteSpace(player.Account?.LoginName) || player.Inventory == null)
            return;
        await player.RunPersistenceExclusiveAsync(() => WithdrawLockedAsync(player, jewelKey, quantity)).ConfigureAwait(false);
    }

    /// <summary>Atomically clears spent master-skill points, keeping non-master skills, and only consumes configured costs once.</summary>
    /// <param name="fromPanel">Whether to follow messages with the Jewel Bank panel; website API calls keep the current view.</param>
    public async ValueTask ClearMasterSkillsAsync(Player player, bool fromPanel = true)
    {
        var login = player.Account?.LoginName;
        var character = player.SelectedCharacter;
        if (string.IsNullOrWhiteSpace(login) || character == null || player.Account == null)
            return;
        var engine = GetEngine();
        // When the feature is off, the player only gets a notice and nothing is charged or
        // changed.
        if (!engine.Configuration.AllowClearMasterSkills)
        {
            await SendNoticeAsync(player, fromPanel, "Disabled", "Clearing master skills is disabled by the admin.", "Tính năng tẩy điểm master hiện đang tắt.").ConfigureAwait(false);
            return;
        }
        // With no spent master points there is nothing to refund, so the call returns before any
        // fee is checked or taken.
        if (ResetApplier.CountSpentMasterPoints(character) <= 0)
        {
            await SendNoticeAsync(player, fromPanel, "NothingToClear", "You have not spent any master skill points.", "Bạn chưa cộng điểm kỹ năng master nào.").ConfigureAwait(false);
            return;
        }
        // Negative configured costs are clamped to zero, which turns that fee off.
        var zen = Math.Max(0, engine.Configuration.ClearMasterZen);
        if (zen > 0 && player.Money < zen)
        {
            await SendNoticeAsync(player, fromPanel, "NotEnoughZen", $"Need {zen:N0} Zen to clear master skills.", $"Cần {zen:N0} Zen để tẩy điểm master.").ConfigureAwait(false);
            return;
        }
        // The service fee is taken up front and refunded if the reset cannot be saved.
        var coins = Math.Max(0, engine.Configuration.ClearMasterCoins);
        var coinType = engine.Configuration.ClearMasterCoinType;
        var priorBalance = 0;
        CashShopCoinGrant? coinReceipt = null;
        if (coins > 0)
        {
            // Pending coin grants are applied first so that recently granted coins count toward
            // the balance checked next.
            await CashShop.CashShopCoinExtensions.ApplyPendingCashShopCoinGrantsAsync(player).ConfigureAwait(false);
            priorBalance = CashShop.CashShopCoinExtensions.GetCashShopCoins(player.Account, coinType);
            if (priorBalance < coins)
            {
                await SendNoticeAsync(player, fromPanel, "NotEnoughCoins", $"Need {coins:N0} {coinType} to clear master skills.", $"Cần {coins:N0} {coinType} để tẩy điểm master.").ConfigureAwait(false);
                return;
            }
            // The coin balance is set to an absolute value and a receipt row is recorded; a failed
            // save later restores priorBalance and removes that receipt.
            CashShop.CashShopCoinExtensions.SetCashShopCoins(player.Account, coinType, priorBalance - coins);
            coinReceipt = CashShop.CashShopBalanceReceipt.Record(player.PersistenceContext, player.Account, coinType, -coins, CashShop.CashShopBalanceReason.ClearMasterSkills);
        }
        if (zen > 0)
            player.TryRemoveMoney(zen);
        // Snapshot taken AFTER the fee is paid, so a failed save restores exactly this state.
        var masterSnapshot = player.SkillList is SkillList liveSkills ? liveSkills.SnapshotMasterSkills() :
            ((IReadOnlyList<(Skill Skill, int Level)>)character.LearnedSkills.Where(s => s.Skill?.MasterDefinition != null).Select(s => (s.Skill, s.Level)).ToList(), character.MasterLevelUpPoints);
        // With a live character the skill changes go through SkillList so the in-memory view and any
        // connected client are updated; otherwise the same rules run directly against the offline character entity.
        var refunded = player.SkillList is SkillList skills
            ? await skills.ClearMasterSkillsAsync().ConfigureAwait(false)
            : await ResetApplier.ClearMasterSkillsOfflineAsync(character, player.PersistenceContext).ConfigureAwait(false);
        // Persist the changed character immediately. If that save fails, every
        // cleared skill is restored and the fee is returned.
        if (!await TrySaveProgressAsync(player).ConfigureAwait(false))
        {
            // Rollback takes the same live or offline path as the clear, so the in-memory skill
            // list and client view are restored when a live SkillList exists.
            if (player.SkillList is SkillList rollbackSkills)
                await rollbackSkills.RestoreMasterSkillsAsync(masterSnapshot).ConfigureAwait(false);
            else
                ResetApplier.RestoreMasterSkillsOffline(character, player.PersistenceContext, masterSnapshot.Item1, masterSnapshot.Item2);
            if (coins > 0)
            {
                // Coins are restored by setting the prior balance rather than adding the fee back,
                // matching the absolute set made before the clear.
                CashShop.CashShopCoinExtensions.SetCashShopCoins(player.Account, coinType, priorBalance);
                await CashShop.CashShopBalanceReceipt.RemoveAsync(player.PersistenceContext, coinReceipt!).ConfigureAwait(false);
            }
            if (zen > 0)
                player.TryAddMoney(zen);
            await SendNoticeAsync(player, fromPanel, "SaveFailed", "Could not save master skill reset; please try again.", "Không lưu được thao tác tẩy điểm master; vui lòng thử lại.").ConfigureAwait(false);
            return;
        }
        // The clear is recorded in the engine only after the save succeeded, tagged with the
        // source "game" and the current UTC time.
        engine.RecordClearMaster(login, character.Name, refunded, "game", DateTime.UtcNow);
        await SendNoticeAsync(player, fromPanel, "ClearedMaster", $"Cleared master skills and refunded {refunded} master point(s)!", $"Đã tẩy điểm master và hoàn lại {refunded} điểm master!").ConfigureAwait(false);
    }

    /// <summary>
    /// Returns the save result and turns any exception except cancellation into false plus an error
    /// log; a cancellation propagates, so the caller's rollback does not run.
    /// </summary>
    private async ValueTask<bool> TrySaveProgressAsync(Player player)
    {
        try
        {
            return await player.SaveProgressAsync().ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            player.Logger.LogError(ex, "Jewel Bank: saving the master skill reset of player {Player} failed; the reset is undone.", player.Name);
            return false;
        }
    }

    /// <summary>
    /// Forwards the BeforeCommit and AfterCommit hooks so they run around the durable commit.
    /// </summary>
    internal ValueTask<AssetCommitStatus?> CommitAsync(Player player, AssetOperationRequest request)
        => AssetOperationCommitter.CommitAsync(player, request, BeforeCommit, AfterCommit);

    /// <summary>
    /// Pending rows keep only website withdrawals with a jewel key; their ids are formatted with
    /// "N", as 32 hex digits without hyphens.
    /// </summary>
    private static async ValueTask<(IReadOnlyDictionary<string, int> Balances, IReadOnlyList<(string References, string Key, int Count)> Pending)> ReadBankAsync(IPlayerContext context, Guid accountId)
    {
        var balances = await context.GetJewelBankBalancesAsync(accountId).ConfigureAwait(false);
        var operations = await context.GetPendingAssetOperationsAsync(accountId).ConfigureAwait(false);
        var pending = operations
            .Where(operation => operation.Kind == WebsiteWithdrawKind && operation.PendingKey != null)
            .Select(operation => (operation.Id.ToString("N"), operation.PendingKey!, operation.PendingCount))
            .ToList();
        return (balances, pending);
    }

    /// <summary>
    /// Returns jewels after a failed deposit as new stacks with durability 1, skipping non-positive
    /// counts and keys no longer configured; a failed give is only logged and the loop moves on to
    /// the next key.
    /// </summary>
    private static async ValueTask GiveJewelsAsync(Player player, JewelBankEngine engine, IEnumerable<KeyValuePair<string, int>> jewels)
    {
        foreach (var (key, count) in jewels)
        {
            if (count <= 0)
                continue;
            var cfg = engine.Configuration.Jewels.FirstOrDefault(j => string.Equals(j.Key, key, StringComparison.OrdinalIgnoreCase));
            if (cfg is null)
                continue;
            var reward = new GiftCodes.GiftCodeOwedReward
            {
                Items = [new GiftCodes.GiftCodeItem { Group = cfg.Group, Number = cfg.Number, Count = count, Durability = 1 }]
            };
            if (!await GiftCodes.GiftCodeRewards.GiveGoodsAsync(player, reward).ConfigureAwait(false))
                player.Logger.LogError("Jewel Bank: {Count} x {Jewel} of {Player} could neither be banked nor given back.", count, cfg.Key, player.Name);
        }
    }

    /// <summary>Removes every bag item that is not captured in <paramref name="before"/> and lowers
    /// the durability of captured items back to their captured value, so pre-existing stacks keep
    /// their exact identity.</summary>
    private static async ValueTask TakeBackAsync(Player player, IReadOnlyDictionary<Item, double> before)
    {
        // The item list is copied first because items are removed from the inventory during the
        // loop.
        foreach (var item in player.Inventory!.Items.ToList())
        {
            // An item missing from the snapshot was created by this give, so it leaves the bag and
            // the database, and the client is told which slot emptied.
            if (!before.TryGetValue(item, out var durability))
            {
                // The slot is read before removal so the client message names the slot the item
                // occupied.
                var removedSlot = item.ItemSlot;
                await player.Inventory.RemoveItemAsync(item).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
                await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(removedSlot)).ConfigureAwait(false);
            }
            else if (item.Durability > durability)
            {
                // A stack that grew by stacking is cut back to its captured size, for example a
                // stack of 3 that became 5 returns to 3 while keeping the same item.
                item.Durability = durability;
                await player.InvokeViewPlugInAsync<IItemDurabilityChangedPlugIn>(p => p.ItemDurabilityChangedAsync(item, false)).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Gives one jewel per call so partial success can be counted, stopping at the first failure;
    /// with count 10 and room for only 4 jewels, it returns 4.
    /// </summary>
    private static async ValueTask<int> GiveSinglesAsync(Player player, JewelBankEntryConfig cfg, int count)
    {
        var given = 0;
        for (var i = 0; i < count; i++)
        {
            var single = new GiftCodes.GiftCodeOwedReward { Items = [new GiftCodes.GiftCodeItem { Group = cfg.Group, Number = cfg.Number, Count = 1, Durability = 1 }] };
            if (!await GiftCodes.GiftCodeRewards.GiveGoodsAsync(player, single).ConfigureAwait(false))
                break;
            given++;
        }
        return given;
    }

    /// <summary>
    /// Lists configured jewels in main-bag slots only, from the end of the equippable slots up to
    /// the first store slot, ordered by slot.
    /// </summary>
    private static IReadOnlyList<(byte Slot, string Key, string NameEn, string NameVi)> CollectBagJewels(Player player, JewelBankEngine engine)
    {
        var result = new List<(byte, string, string, string)>();
        if (player.Inventory == null)
            return result;
        foreach (var item in player.Inventory.Items)
        {
            // Equipped items, store slots and items without a definition are skipped.
            if (item.ItemSlot < InventoryConstants.EquippableSlotsCount || item.ItemSlot >= InventoryConstants.FirstStoreItemSlotIndex || item.Definition == null)
                continue;
            var cfg = engine.FindByItem(item.Definition.Group, item.Definition.Number);
            if (cfg != null)
                result.Add((item.ItemSlot, cfg.Key, cfg.NameEn, cfg.NameVi));
        }
        return result.OrderBy(x => x.Item1).ToList();
    }

    private async ValueTask ImportJsonOnceAsync(Player player)
    {
        var login = player.Account?.LoginName;
        if (login == null)
            return;
        // Only successful imports are deduplicated, per file + account; a failed import is tried again later.
        var memo = $"{GetEngine().Configuration.FileName}|{player.Account!.GetId():N}";
        // TryAdd runs before the import, so two concurrent calls for the same file and account do
        // not both import.
        if (!ImportedLogins.TryAdd(memo, true))
            return;
        try
        {
            // A real run (dryRun false) limited to this login and account, writing from the JSON
            // store of the current engine into the database.
            var report = await JewelBankDatabaseImport.RunAsync(player.GameContext.PersistenceContextProvider, player.GameContext.Configuration,
                GetEngine().Store, dryRun: false, loginName: login, accountId: player.Account.GetId()).ConfigureAwait(false);
            if (report.Imported.Count > 0 || report.Conflicts.Count > 0)
                player.Logger.LogInformation("Jewel Bank: imported {Count} JSON entries of {Login} into the database ({Conflicts} conflicts).", report.Imported.Count, login, report.Conflicts.Count);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // Removing the memo lets the next panel or bank action try the import again.
            ImportedLogins.TryRemove(memo, out _);
            player.Logger.LogWarning(ex, "Jewel Bank: the JSON entries of {Login} couldn't be imported yet.", login);
        }
    }

    /// <summary>True while a prior mutation's outcome is unknown; the panel action must fail closed.</summary>
    private bool IsUncertain(Player player) => AssetOperationCommitter.IsUncertain(player.Account.GetId());

    /// <summary>
    /// Notice code "Checking"; it is sent when the previous commit's outcome is unknown or a commit
    /// returns null.
    /// </summary>
    private ValueTask NotifyUncertainAsync(Player player) => NotifyAsync(player, "Checking",
        "Your last Jewel Bank action is still being checked; please try again in a moment.",
        "Thao tác Ngân hàng ngọc trước đang được kiểm tra; vui lòng thử lại sau ít phút.");

    private async ValueTask DepositLockedAsync(Player player, string login, byte slot, bool depositAll)
    {
        var engine = GetEngine();
        await ImportJsonOnceAsync(player).ConfigureAwait(false);
        // Checked before anything is read or changed, so no fee is taken while a prior outcome is
        // still open.
        if (IsUncertain(player))
        {
            await NotifyUncertainAsync(player).ConfigureAwait(false);
            return;
        }
        if (!await EnsureSafeZoneAsync(player, engine).ConfigureAwait(false))
            return;
        // A negative deposit fee counts as zero; this first check only rejects early, and the fee
        // is actually taken further down.
        var fee = Math.Max(0, engine.Configuration.DepositZenFee);
        if (fee > 0 && player.Money < fee)
        {
            await NotifyAsync(player, "NotEnoughZen", $"Need {fee:N0} Zen deposit fee.", $"Cần {fee:N0} Zen phí gửi ngọc.").ConfigureAwait(false);
            return;
        }

        // Resolve the targets first (NOTHING is removed from the bag yet): the Zen fee is taken BEFORE items leave.
        var targets = new List<(Item Item, JewelBankEntryConfig Config)>();
        // The account safety plug-in is optional; with it, locked items are skipped in deposit-all
        // and refused in single-slot mode.
        var safety = AccountSafety.AccountSafetyPlugIn.Get(player.GameContext);
        if (depositAll)
        {
            foreach (var item in player.Inventory!.Items.ToList())
            {
                // Same main-bag slot bounds as CollectBagJewels, so deposit-all only moves jewels
                // the panel can show.
                if (item.ItemSlot < InventoryConstants.EquippableSlotsCount || item.ItemSlot >= InventoryConstants.FirstStoreItemSlotIndex || item.Definition == null)
                    continue;
                var cfg = engine.FindByItem(item.Definition.Group, item.Definition.Number);
                if (cfg is null || (safety != null && await safety.RefuseLockedItemAsync(player, item).ConfigureAwait(false)))
                    continue;
                targets.Add((item, cfg));
            }
        }
        else
        {
            var item = player.Inventory!.GetItem(slot);
            // The config stays null when the slot is empty, outside the main bag or holds an item
            // that is not a configured jewel.
            var cfg = item?.Definition == null || slot < InventoryConstants.EquippableSlotsCount || slot >= InventoryConstants.FirstStoreItemSlotIndex
                ? null : engine.FindByItem(item.Definition!.Group, item.Definition.Number);
            if (cfg is null)
            {
                await NotifyAsync(player, "InvalidJewel", "Select a supported jewel in your bag.", "Hãy chọn một viên ngọc hợp lệ trong túi đồ.").ConfigureAwait(false);
                return;
            }
            if (safety != null && await safety.RefuseLockedItemAsync(player, item!).ConfigureAwait(false))
            {
                // On a refused locked item only the panel state is resent; no notice text is sent
                // from here.
                await SendStateAsync(player, requested: true).ConfigureAwait(false);
                return;
            }
            targets.Add((item!, cfg));
        }
        if (targets.Count == 0)
        {
            await NotifyAsync(player, "NoJewels", "No supported jewels found in your bag.", "Không tìm thấy ngọc phù hợp trong túi đồ.").ConfigureAwait(false);
            return;
        }

        // Take the fee before any jewel leaves the bag; it is refunded if the deposit fails.
        if (fee > 0 && !player.TryRemoveMoney(fee))
        {
            await NotifyAsync(player, "NotEnoughZen", $"Need {fee:N0} Zen deposit fee.", $"Cần {fee:N0} Zen phí gửi ngọc.").ConfigureAwait(false);
            return;
        }

        var accountId = player.Account!.GetId();
        var planned = new List<(JewelBankEntryConfig Config, int Count)>();
        // A case-insensitive copy of the stored balances serves as running totals, so several
        // stacks of the same jewel share one capacity.
        var balances = new Dictionary<string, int>(await player.PersistenceContext.GetJewelBankBalancesAsync(accountId).ConfigureAwait(false), StringComparer.OrdinalIgnoreCase);
        foreach (var (item, cfg) in targets)
        {
            // The stack size is read from Durability, with at least one jewel per item.
            var wanted = Math.Max(1, (int)item.Durability);
            balances.TryGetValue(cfg.Key, out var current);
            // Capacity is at least 1; with MaxCapacity 100, a balance of 95 and a stack of 8, free
            // is 5, toBank is 5 and 3 jewels stay in the bag.
            var free = Math.Max(0, Math.Max(1, cfg.MaxCapacity) - current);
            var toBank = Math.Min(wanted, free);
            // A jewel whose capacity is already full leaves its stack untouched and adds nothing
            // to the plan.
            if (toBank <= 0)
                continue;
            balances[cfg.Key] = current + toBank;
            planned.Add((cfg, toBank));
            if (toBank < wanted)
            {
                // Only the banked share leaves the bag: the remainder stays.
                item.Durability = (byte)(wanted - toBank);
                await player.InvokeViewPlugInAsync<IItemDurabilityChangedPlugIn>(p => p.ItemDurabilityChangedAsync(item, false)).ConfigureAwait(false);
            }
            else
            {
                // A fully banked stack is removed from the inventory and the database, and the
                // client is told which slot emptied.
                var removedSlot = item.ItemSlot;
                await player.Inventory!.RemoveItemAsync(item).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
                await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(removedSlot)).ConfigureAwait(false);
            }
        }
        if (planned.Count == 0)
        {
            // When nothing could be banked, no bag item was changed, so refunding the fee is
            // enough and no commit happens.
            if (fee > 0) player.TryAddMoney(fee);
            await NotifyAsync(player, "CapacityExceeded", "Your Jewel Bank capacity for that jewel is full.", "Ngân hàng ngọc đã đạt giới hạn cho loại ngọc này.").ConfigureAwait(false);
            return;
        }
        // Counts are merged per key in sorted, case-insensitive order so the payload is stable for
        // the same contents, for example "deposit|a:5,b:3|fee:1000".
        var jewels = new SortedDictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        foreach (var (cfg, count) in planned)
            jewels[cfg.Key] = jewels.GetValueOrDefault(cfg.Key) + count;
        var walletPayload = $"deposit|{string.Join(",", jewels.Select(j => $"{j.Key}:{j.Value}"))}" + $"|fee:{fee}";
        var request = new AssetOperationRequest(
            Guid.NewGuid(),
            accountId,
            "jewel-deposit",
            PayloadHash(walletPayload),
            "game",
            walletPayload,
            jewels.Select(j => new JewelBankDelta(j.Key, j.Value, Math.Max(1, engine.FindByKey(j.Key)?.MaxCapacity ?? 1))).ToList());
        var result = await CommitAsync(player, request).ConfigureAwait(false);
        // With an unknown outcome the jewels stay out of the bag and the fee stays paid; the
        // player is only told to wait.
        if (result is null)
        {
            await NotifyUncertainAsync(player).ConfigureAwait(false);
            return;
        }
        if (result != AssetCommitStatus.Committed)
        {
            // Returned jewels are created as new stacks; the removed items are not restored, and
            // partly banked stacks keep their lowered size.
            await GiveJewelsAsync(player, engine, jewels).ConfigureAwait(false);
            if (fee > 0)
                player.TryAddMoney(fee);
            await NotifyAsync(player, "CapacityExceeded", "The deposit couldn't be made; your jewels are back in your bag. Please try again.", "Không gửi được ngọc, ngọc đã trở lại túi đồ. Vui lòng thử lại.").ConfigureAwait(false);
            return;
        }
        var depositedTotal = jewels.Sum(j => j.Value);
        await NotifyAsync(player, "Deposited", $"Deposited {depositedTotal} jewel(s) into your Jewel Bank.", $"Đã gửi {depositedTotal} viên ngọc vào Ngân hàng ngọc.").ConfigureAwait(false);
    }

    private async ValueTask WithdrawLockedAsync(Player player, string jewelKey, int quantity)
    {
        var engine = GetEngine();
        await ImportJsonOnceAsync(player).ConfigureAwait(false);
        if (!await EnsureSafeZoneAsync(player, engine).ConfigureAwait(false))
            return;
        if (IsUncertain(player))
        {
            await NotifyUncertainAsync(player).ConfigureAwait(false);
            return;
        }
        var cfg = engine.FindByKey(jewelKey);
        if (cfg is null)
        {
            await NotifyAsync(player, "JewelNotAllowed", "That jewel type is not enabled.", "Loại ngọc này hiện không khả dụng.").ConfigureAwait(false);
            return;
        }
        // The request is clamped to 1 to 50 jewels, so 0 becomes 1 and 500 becomes 50.
        var count = Math.Clamp(quantity, 1, 50);
        var fee = Math.Max(0, engine.Configuration.WithdrawZenFee);
        if (fee > 0 && player.Money < fee)
        {
            await NotifyAsync(player, "NotEnoughZen", $"Need {fee:N0} Zen withdrawal fee.", $"Cần {fee:N0} Zen phí rút ngọc.").ConfigureAwait(false);
            return;
        }
        var accountId = player.Account!.GetId();
        var balances = await player.PersistenceContext.GetJewelBankBalancesAsync(accountId).ConfigureAwait(false);
        // A jewel with no stored balance counts as insufficient, as does a balance below the
        // clamped count.
        if (!balances.TryGetValue(cfg.Key, out var balance) || balance < count)
        {
            await NotifyAsync(player, "InsufficientBalance", "Insufficient banked jewels.", "Số dư ngọc trong ngân hàng không đủ.").ConfigureAwait(false);
            return;
        }
        // Snapshot the durability of every item already in the bag so cleanup removes only
        // this withdrawal's additions instead of a stack that existed before.
        var before = player.Inventory!.Items.ToDictionary(i => i, i => i.Durability);
        // Fewer jewels than asked may be given when the bag fills up; only the given number is
        // withdrawn from the bank.
        var given = await GiveSinglesAsync(player, cfg, count).ConfigureAwait(false);
        if (given == 0)
        {
            await NotifyAsync(player, "BagFull", "Make space in your bag before withdrawing jewels.", "Túi đồ đầy! Hãy dọn chỗ trống trước khi rút ngọc.").ConfigureAwait(false);
            return;
        }
        // The fee is taken only after at least one jewel arrived in the bag.
        if (fee > 0)
            player.TryRemoveMoney(fee);
        var walletPayload = $"withdraw|{cfg.Key}:{given}|fee:{fee}";
        var request = new AssetOperationRequest(
            Guid.NewGuid(),
            accountId,
            "jewel-withdraw",
            PayloadHash(walletPayload),
            "game",
            walletPayload,
            [new JewelBankDelta(cfg.Key, -given, int.MaxValue)]);
        var result = await CommitAsync(player, request).ConfigureAwait(false);
        if (result is null)
        {
            await NotifyUncertainAsync(player).ConfigureAwait(false);
            return;
        }
        if (result != AssetCommitStatus.Committed)
        {
            // TakeBackAsync uses the snapshot to remove only the jewels this withdrawal added,
            // then the fee is refunded.
            await TakeBackAsync(player, before).ConfigureAwait(false);
            if (fee > 0)
                player.TryAddMoney(fee);
            await NotifyAsync(player, "InsufficientBalance", "The withdrawal couldn't be made; your jewels stay in the bank. Please try again.", "Không rút được ngọc, ngọc vẫn ở trong ngân hàng. Vui lòng thử lại.").ConfigureAwait(false);
            return;
        }
        await NotifyAsync(player, "Withdrawn", $"Withdrew {given} × {cfg.NameEn} into your bag.", $"Đã rút {given} × {cfg.NameVi} vào túi đồ.").ConfigureAwait(false);
    }

    private async ValueTask ClaimPendingAndSendAsync(Player player, bool requested)
    {
        // Deliveries need both an account and an inventory; the panel state is sent either way.
        if (player.Account != null && player.Inventory != null)
            await player.RunPersistenceExclusiveAsync(() => DeliverPendingLockedAsync(player)).ConfigureAwait(false);
        await SendStateAsync(player, requested).ConfigureAwait(false);
    }

    private async ValueTask DeliverPendingLockedAsync(Player player)
    {
        await ImportJsonOnceAsync(player).ConfigureAwait(false);
        // Keep website jewel withdrawals queued while a prior action's outcome is unknown.
        if (IsUncertain(player))
            return;
        var engine = GetEngine();
        var accountId = player.Account!.GetId();
        var pending = await player.PersistenceContext.GetPendingAssetOperationsAsync(accountId).ConfigureAwait(false);

        // Each queued website withdrawal is handled in turn; rows without a key or with a jewel no
        // longer configured are skipped and not committed here.
        foreach (var waiting in pending.Where(p => p.Kind == WebsiteWithdrawKind))
        {
            var key = waiting.PendingKey;
            if (key == null)
                continue;
            var cfg = engine.FindByKey(key);
            if (cfg is null)
                continue;
            // Snapshot first: cleanup must remove ONLY this delivery's items.
            var before = player.Inventory!.Items.ToDictionary(i => i, i => i.Durability);
            var given = await GiveSinglesAsync(player, cfg, waiting.PendingCount).ConfigureAwait(false);
            // A row that gives nothing, for example because the bag is full, stops the whole loop
            // and leaves that row and later rows queued.
            if (given == 0)
                break;
            var walletPayload = $"delivery|{waiting.Id:N}|{key}:{given}";
            // The delivery carries no balance delta; instead the pending row id and the delivered
            // count are passed to the committer.
            var operation = new AssetOperationRequest(Guid.NewGuid(), accountId, "jewel-delivery", PayloadHash(walletPayload),
                "game", walletPayload, Array.Empty<JewelBankDelta>(), null, 0, waiting.Id, given);
            var result = await CommitAsync(player, operation).ConfigureAwait(false);
            if (result is null)
                return;  // outcome unknown: leave the durable rows pending for a later claim
            if (result != AssetCommitStatus.Committed)
                await TakeBackAsync(player, before).ConfigureAwait(false);
        }
    }

    private async ValueTask<bool> EnsureSafeZoneAsync(Player player, JewelBankEngine engine)
    {
        // With SafeZoneOnly off or no current map, the action is allowed anywhere.
        if (!engine.Configuration.SafeZoneOnly || player.CurrentMap == null)
            return true;
        // The safe-zone grid of the current map is indexed by the player's X and Y position.
        if (player.CurrentMap.Terrain.SafezoneMap[player.Position.X, player.Position.Y])
            return true;
        await NotifyAsync(player, "NotInSafeZone", "Enter a town safe zone to deposit or withdraw jewels.", "Hãy vào vùng an toàn trong thành để gửi/rút ngọc.").ConfigureAwait(false);
        return false;
    }

    /// <summary>
    /// Panel-driven actions always resend the panel after the message.
    /// </summary>
    private ValueTask NotifyAsync(Player player, string code, string en, string vi)
        => SendNoticeAsync(player, true, code, en, vi);

    private async ValueTask SendNoticeAsync(Player player, bool sendPanel, string code, string en, string vi)
    {
        // The Vietnamese text is chosen when the player's culture has the two-letter code "vi";
        // otherwise the English text is used, and the panel receives the code and both texts.
        var isVi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
        await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(isVi ? vi : en, MessageType.Notice)).ConfigureAwait(false);
        if (sendPanel)
            await SendStateAsync(player, true, code, en, vi).ConfigureAwait(false);
    }
}
