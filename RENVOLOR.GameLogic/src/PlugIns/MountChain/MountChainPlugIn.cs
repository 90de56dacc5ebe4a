/*
 * Runs a mount-collection feature on top of the game's plug-in hooks. Monster kills by players can
 * award shards, world entry redelivers queued items and reapplies the aura, and three player
 * commands (upgrade, activate, salvage) change an account's progress. Each path gets a
 * MountChainEngine through GetEngine, which caches one engine per configuration object and enabled
 * flag and opens its store from the configured file name. Commands check eligibility against a
 * fresh read of the bag, then remove bag items, update engine state and reapply the buff, and each
 * command's path ends by pushing a JSON state snapshot to the client through SendStateAsync. In
 * the Arena, every path stops before engine state changes.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using AttributeSystem = RENVOLOR.AttributeSystem;
using Item = global::RENVOLOR.DataModel.Entities.Item;

namespace RENVOLOR.GameLogic.PlugIns.MountChain;

/// <summary>
/// Mount Chain: a mount collection meta. <b>Mount Shards</b> drop from Golden Boss kills,
/// a Zen-gated <b>Upgrade</b> consumes the previous tier + Shards to unlock the next tier,
/// duplicate mounts can be <b>Salvaged</b> back into Shards, and the player <b>Activates</b>
/// one unlocked tier for its collection aura. OFF by default (<see cref="IDisabledByDefault"/>);
/// in the Arena every command is refused and no Shards or buffs are granted.
/// </summary>
[PlugIn]
[Display(
    Name = "RENVOLOR Mount Chain",
    Description = "Golden Boss shard drops, duplicate-mount upgrades, salvage, and PvE collection aura (OFF by default).")]
[Guid("B93F5E71-2C64-48D3-8E1A-4D7F6B209145")]
public sealed class MountChainPlugIn :
    IPlayerStateChangedPlugIn,
    IAttackableGotKilledPlugIn,
    ISupportCustomConfiguration<MountChainConfiguration>,
    ISupportDefaultCustomConfiguration,
    IDisabledByDefault
{
    /// <summary>Effect number of the Mount Collection buff.</summary>
    public const short BuffEffectNumber = 242;

    /// <summary>
    /// Length of each aura application. Within this class it is renewed only on world entry, after
    /// a craft and after an activation.
    /// </summary>
    private static readonly TimeSpan BuffDuration = TimeSpan.FromMinutes(30);

    /// <summary>Synthetic definition for the collection buff; observers are not informed.</summary>
    private static readonly MagicEffectDefinition BuffDefinition = new()
    {
        Number = BuffEffectNumber,
        Name = "RENVOLOR mount collection",
        SubType = (byte)BuffEffectNumber,
        InformObservers = false,
        StopByDeath = false,
        SendDuration = false,
    };

    /// <summary>
    /// Holds the cached engine together with the configuration instance and enabled flag it was
    /// built for. GetEngine compares both to decide whether to rebuild. It is null until the first
    /// call.
    /// </summary>
    private (MountChainConfiguration Configuration, bool Enabled, MountChainEngine Engine)? _engine;

    /// <summary>
    /// Overrides the Arena detection; when null the season instance decides.
    /// </summary>
    public static bool? ArenaOverride { get; set; }

    /// <summary>
    /// Gives the effective Arena flag. A non-null ArenaOverride wins; otherwise the season
    /// instance's value is used. For example, override null with the instance in the Arena gives
    /// true.
    /// </summary>
    public static bool IsArenaProgram => ArenaOverride ?? RenvolorSeasonInstance.IsArena;

    /// <inheritdoc />
    public MountChainConfiguration? Configuration { get; set; }

    /// <summary>The active instance of this plug-in, if any.</summary>
    public static MountChainPlugIn? Get(IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<MountChainPlugIn>().FirstOrDefault();

    /// <inheritdoc />
    public object CreateDefaultConfig() => new MountChainConfiguration();

    /// <summary>
    /// Returns the engine for the current configuration, creating a new one when the
    /// configuration or the enabled state changed.
    /// </summary>
    public MountChainEngine GetEngine()
    {
        // Without a configuration, a fresh default is used so callers still get an engine. The
        // enabled flag is then false, and it is also false in the Arena.
        var configuration = Configuration ?? new MountChainConfiguration();
        var enabled = Configuration is not null && !IsArenaProgram;
        // A cached engine is reused only for the same configuration object (reference equality,
        // not value equality) and the same enabled state. With a null Configuration the default is
        // a new object on each call, so a new engine and store are built each time.
        if (_engine is { } cached &&
            ReferenceEquals(cached.Configuration, configuration) &&
            cached.Enabled == enabled)
        {
            return cached.Engine;
        }

        // The store is opened from the configuration's file name whenever an engine is built. The
        // previous cached engine is replaced.
        var engine = new MountChainEngine(configuration, MountChainStore.Open(configuration.FileName), enabled);
        _engine = (configuration, enabled, engine);
        return engine;
    }

    // ------------------------------------------------------------------
    // Lifecycle
    // ------------------------------------------------------------------

    /// <inheritdoc />
    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Only world entry is handled. Nothing runs without a configuration or in the Arena.
        if (Configuration is null || currentState != PlayerState.EnteredWorld || IsArenaProgram)
        {
            return;
        }

        // Deliver anything still owed to this character from a full bag.
        await TryDeliverOwedAsync(player).ConfigureAwait(false);
        // Runs after owed delivery on every entry. It removes old aura instances before adding the
        // current one.
        await ApplyActiveBuffAsync(player).ConfigureAwait(false);
    }

    // ------------------------------------------------------------------
    // Mount Shard bounty — the PvE hunt path
    // ------------------------------------------------------------------

    /// <inheritdoc />
    public async ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker killer)
    {
        // Only a player who killed a monster with a definition, and whose account is loaded, can
        // earn shards.
        if (Configuration is null ||
            killed is not Monster monster ||
            monster.Definition is not { } definition ||
            killer is not Player player ||
            player.Account is not { } account ||
            IsArenaProgram)
        {
            return;
        }

        var engine = GetEngine();
        // Disabled engines and non-golden monsters give nothing. The golden check receives both
        // the monster number and its designation.
        if (!engine.Enabled || !engine.IsGoldenBoss(definition.Number, (string)definition.Designation))
        {
            return;
        }

        // Percentage roll. Next(100) yields 0 to 99, so with a chance of 30 only rolls 0 to 29
        // pass. At 100 or above the roll is skipped and the drop always happens; at 0 or below it
        // never happens.
        if (engine.Configuration.GoldenDropChancePercent < 100 &&
            Random.Shared.Next(100) >= engine.Configuration.GoldenDropChancePercent)
        {
            return;
        }

        // Grants at least one shard even if the configured amount is zero or negative. AwardShards
        // returns the account's new total, which the message shows.
        var award = Math.Max(1, engine.Configuration.ShardsPerGoldenBoss);
        var total = engine.AwardShards(account.LoginName, award);

        await player.ShowBlueMessageAsync(IsVietnamese(player)
            ? $"Boss Hoàng Kim rơi +{award} Mảnh Thú Cưỡi (Tổng: {total}). Nhấn Shift+U để nâng cấp."
            : $"Golden Boss dropped +{award} Mount Shards (Total: {total}). Press Shift+U to upgrade mounts.").ConfigureAwait(false);
        // An unrequested push, so an open client view refreshes its shard count.
        await SendStateAsync(player, requested: false).ConfigureAwait(false);
    }

    // ------------------------------------------------------------------
    // The view (ViewPlugIn surface): build from the authoritative state, push.
    // ------------------------------------------------------------------

    /// <summary>
    /// Builds the live state snapshot (engine state + the character's bag) and pushes it
    /// to the client view. Also the common exit of every command, where
    /// <paramref name="notice"/> is (status, englishMessage, vietnameseMessage).
    /// </summary>
    public async ValueTask SendStateAsync(Player player, bool requested, (string Status, string English, string Vietnamese)? notice = null)
    {
        // The engine and bag are read fresh on each call, so the snapshot reflects changes made
        // just before it, such as items removed by a command.
        var engine = GetEngine();
        var bag = ReadPlayerBag(player);
        var json = MountChainStateWriter.WriteForPlayer(engine, player, bag, notice);
        await player.InvokeViewPlugInAsync<IRenvolorMountChainViewPlugIn>(
            viewPlugIn => viewPlugIn.ShowMountChainAsync(json, requested)).ConfigureAwait(false);
    }

    // ------------------------------------------------------------------
    // Commands
    // ------------------------------------------------------------------

    /// <summary>Zen-gated upgrade: server-side eligibility off the live bag, then CRAFT.</summary>
    public async ValueTask CraftTierAsync(Player player, string tierId)
    {
        // Needs a selected character (its id keys the owed queue), an account (its login keys
        // engine state) and an inventory.
        if (player.SelectedCharacter is null || player.Account is not { } account || player.Inventory is null)
        {
            return;
        }

        if (IsArenaProgram)
        {
            await RefuseInArenaAsync(player).ConfigureAwait(false);
            return;
        }

        var login = account.LoginName;
        var engine = GetEngine();
        var ownership = ReadPlayerBag(player);
        // PlanCraft decides eligibility from the bag snapshot and current Zen. Through consumed it
        // returns the bag slots the craft will use. Nothing is removed or paid until it returns
        // Ok.
        var plan = engine.PlanCraft(login, tierId, ownership, player.Money, out var consumed);

        if (plan != MountActionResult.Ok)
        {
            var (en, vi) = DescribeFailure(plan);
            await player.ShowBlueMessageAsync(IsVietnamese(player) ? vi : en).ConfigureAwait(false);
            await SendStateAsync(player, requested: true, (Status: "error", English: en, Vietnamese: vi)).ConfigureAwait(false);
            return;
        }

        // Finds the tier with the same trimmed, case-insensitive id match. First throws if no tier
        // matches.
        var tier = engine.Configuration.Tiers.First(t => string.Equals(t.Id, tierId.Trim(), StringComparison.OrdinalIgnoreCase));

        if (tier.ZenCost > 0)
        {
            // Zen is taken before any item is removed or progress is recorded. A failed payment
            // therefore returns with the bag and engine state as they were.
            if (!player.TryRemoveMoney(tier.ZenCost))
            {
                var (en, vi) = DescribeFailure(MountActionResult.NotEnoughZen);
                await player.ShowBlueMessageAsync(IsVietnamese(player) ? vi : en).ConfigureAwait(false);
                await SendStateAsync(player, requested: true, (Status: "error", English: en, Vietnamese: vi)).ConfigureAwait(false);
                return;
            }

            // Refreshes the client's money display after the deduction.
            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
        }

        // Consumed items are removed before CompleteCraft records the unlock with a UTC timestamp.
        await RemoveBagSlotsAsync(player, consumed).ConfigureAwait(false);
        engine.CompleteCraft(login, tier, DateTime.UtcNow);

        // Packaged as a gift-code owed reward, which GiveGoodsAsync can deliver and the owed queue
        // can store. The GUID is formatted with N (32 hex digits, no hyphens), so each craft gets
        // a distinct reference.
        var reward = new GiftCodeOwedReward
        {
            Reference = $"mount-craft:{tier.Id}:{System.Guid.NewGuid():N}",
            CodeId = tier.Id,
            Code = tier.Id,
            Zen = 0,
            Items = new List<GiftCodeItem>
            {
                    new() { Group = tier.ItemGroup, Number = tier.ItemNumber, Level = tier.ItemLevel },
            },
        };

        var delivered = await GiftCodeRewards.GiveGoodsAsync(player, reward).ConfigureAwait(false);
        if (!delivered)
        {
            // Bag full: queue the item for delivery on the next world entry.
            var charId = player.SelectedCharacter.GetId().ToString();
            // Queued under the character id, not the login, so only this character receives it in
            // TryDeliverOwedAsync. The list is created on first use.
            engine.Store.Update(data =>
            {
                if (!data.Owed.TryGetValue(charId, out var rewards))
                {
                    rewards = new List<GiftCodeOwedReward>();
                    data.Owed[charId] = rewards;
                }

                rewards.Add(reward);
            });
        }

        // Reapplied after the craft, so the aura matches whatever tier the engine now reports as
        // active.
        await ApplyActiveBuffAsync(player).ConfigureAwait(false);

        // The message depends on whether the item reached the bag or was queued.
        var msgEn = delivered ? "Unlocked & forged " + tier.NameEn + "!" :
            "Unlocked " + tier.NameEn + "! Bag full — the mount item will be delivered when space is free.";
        var msgVi = delivered ? "Đã mở khóa & chế tạo " + tier.NameVi + "!" :
            "Đã mở khóa " + tier.NameVi + "! Túi đồ đầy — vật phẩm sẽ tự động giao khi còn chỗ.";
        await player.ShowBlueMessageAsync(IsVietnamese(player) ? msgVi : msgEn).ConfigureAwait(false);
        await SendStateAsync(player, requested: true, (Status: "ok", English: msgEn, Vietnamese: msgVi)).ConfigureAwait(false);
    }

    /// <summary>Switch the account's single active mount aura to another unlocked tier.</summary>
    public async ValueTask ActivateTierAsync(Player player, string tierId)
    {
        if (player.Account is not { } account)
        {
            return;
        }

        if (IsArenaProgram)
        {
            await RefuseInArenaAsync(player).ConfigureAwait(false);
            return;
        }

        var engine = GetEngine();
        // On failure the current aura is left as it is, because the buff is only reapplied after
        // success.
        var result = engine.ActivateTier(account.LoginName, tierId);
        if (result != MountActionResult.Ok)
        {
            var (en, vi) = DescribeFailure(result);
            await player.ShowBlueMessageAsync(IsVietnamese(player) ? vi : en).ConfigureAwait(false);
            await SendStateAsync(player, requested: true, (Status: "error", English: en, Vietnamese: vi)).ConfigureAwait(false);
            return;
        }

        await ApplyActiveBuffAsync(player).ConfigureAwait(false);
        // Messages fall back to the raw requested id if the engine reports no active tier.
        var tier = engine.GetActiveTier(account.LoginName);
        var msgEn = "Active mount aura switched to " + (tier?.NameEn ?? tierId) + ".";
        var msgVi = "Đã kích hoạt hiệu ứng thú cưỡi: " + (tier?.NameVi ?? tierId) + ".";
        await player.ShowBlueMessageAsync(IsVietnamese(player) ? msgVi : msgEn).ConfigureAwait(false);
        await SendStateAsync(player, requested: true, (Status: "ok", English: msgEn, Vietnamese: msgVi)).ConfigureAwait(false);
    }

    /// <summary>Salvage a duplicate mount of a tier from the bag for Mount Shards.</summary>
    public async ValueTask SalvageDuplicateAsync(Player player, string tierId)
    {
        if (player.Account is not { } account)
        {
            return;
        }

        if (IsArenaProgram)
        {
            await RefuseInArenaAsync(player).ConfigureAwait(false);
            return;
        }

        var engine = GetEngine();
        var bag = ReadPlayerBag(player);
        // On Ok, slot holds the single bag slot to remove. The bag read carries the account-safety
        // lock flags.
        var result = engine.PlanSalvage(tierId, bag, out var slot);
        if (result != MountActionResult.Ok)
        {
            var (en, vi) = DescribeFailure(result);
            await player.ShowBlueMessageAsync(IsVietnamese(player) ? vi : en).ConfigureAwait(false);
            await SendStateAsync(player, requested: true, (Status: "error", English: en, Vietnamese: vi)).ConfigureAwait(false);
            return;
        }

        var tier = engine.Configuration.Tiers.First(t =>
            string.Equals(t.Id, tierId.Trim(), StringComparison.OrdinalIgnoreCase));
        // The item is removed before shards are granted. The collection expression wraps the one
        // slot in a list for RemoveBagSlotsAsync.
        await RemoveBagSlotsAsync(player, [slot]).ConfigureAwait(false);
        // Uses the tier's salvage amount as configured, unlike the boss drop, which is raised to
        // at least one.
        var total = engine.AwardShards(account.LoginName, tier.ShardsOnSalvage);
        var msgEn = $"Salvaged duplicate {tier.NameEn} for +{tier.ShardsOnSalvage} Shards (Total: {total}).";
        var msgVi = $"Đã tách {tier.NameVi} trùng nhận +{tier.ShardsOnSalvage} Mảnh (Tổng: {total}).";
        await player.ShowBlueMessageAsync(IsVietnamese(player) ? msgVi : msgEn).ConfigureAwait(false);
        await SendStateAsync(player, requested: true, (Status: "ok", English: msgEn, Vietnamese: msgVi)).ConfigureAwait(false);
    }

    // ------------------------------------------------------------------
    // Internals
    // ------------------------------------------------------------------

    private async ValueTask RefuseInArenaAsync(Player player)
    {
        // Shows the same text as a blue message and also sends it in the error notice, with both
        // languages for the state writer.
        await player.ShowBlueMessageAsync(IsVietnamese(player)
            ? "Chuỗi thú cưỡi không áp dụng trong Đấu trường."
            : "Mount Chain is not available in the Arena.").ConfigureAwait(false);
        await SendStateAsync(player, requested: true,
            ("error", "Mount Chain is not available in the Arena.", "Chuỗi thú cưỡi không áp dụng trong Đấu trường.")).ConfigureAwait(false);
    }

    /// <summary>
    /// Maps each result to an English and a Vietnamese text. Any unlisted result, including Ok,
    /// gets the generic failure pair.
    /// </summary>
    private static (string English, string Vietnamese) DescribeFailure(MountActionResult result) => result switch
    {
        MountActionResult.Disabled => ("Mount Chain is currently disabled.", "Chuỗi thú cưỡi đang tắt."),
        MountActionResult.NotFound => ("Mount tier not found.", "Không tìm thấy bậc thú cưỡi."),
        MountActionResult.NotEnoughShards =>
            ("Not enough Mount Shards (hunt Golden Bosses or salvage duplicates).",
                "Không đủ Mảnh Thú Cưỡi (săn Boss Vàng hoặc tách thú trùng)."),
        MountActionResult.NotEnoughZen => ("Not enough Zen.", "Không đủ Zen."),
        MountActionResult.MissingPreviousMount =>
            ("Missing required previous-tier unlocked mount in your bag.", "Thiếu thú cưỡi bậc trước (chưa khóa) trong túi đồ."),
        MountActionResult.MissingDuplicateToSalvage =>
            ("No unlocked mount of that tier in your bag to salvage.", "Không có thú cưỡi chưa khóa thuộc bậc đó trong túi để tách."),
        MountActionResult.NotUnlocked =>
            ("Mount tier not unlocked on your account yet.", "Tài khoản chưa mở khóa bậc thú cưỡi này."),
        _ => ("Mount action failed.", "Không thể thực hiện."),
    };

    /// <summary>
    /// For each listed slot, removes the item from the inventory, deletes it from persistence and
    /// tells the client the slot is empty. Empty slots are skipped, so one already-empty slot does
    /// not stop the rest.
    /// </summary>
    private static async ValueTask RemoveBagSlotsAsync(Player player, IReadOnlyList<byte> slots)
    {
        if (player.Inventory is not { } inventory)
        {
            return;
        }

        foreach (var slot in slots)
        {
            if (inventory.GetItem(slot) is not { } item)
            {
                continue;
            }

            await inventory.RemoveItemAsync(item).ConfigureAwait(false);
            // Deletion follows inventory removal, so the item leaves the bag before its stored
            // record is dropped.
            await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
            await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(slot)).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Vietnamese text is chosen from the player's culture language code; any other language gets
    /// English.
    /// </summary>
    private static bool IsVietnamese(Player player) =>
        player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);

    /// <summary>Reads the mount items of the bag; when account safety is active, items it
    /// reports as locked are flagged through the lock check passed to the reader.</summary>
    private List<MountBagItem> ReadPlayerBag(Player player)
    {
        // The lock check is built only when the account-safety plug-in is active and the login is
        // non-empty. Otherwise ReadBag gets null instead of a check.
        var safety = AccountSafetyPlugIn.Get(player.GameContext)?.GetEngine();
        var login = player.Account?.LoginName;
        // The current UTC time is taken on each call, so every item is checked against the moment
        // it is read.
        Func<Item, bool>? isLocked = safety is not null && !string.IsNullOrEmpty(login)
            ? item => safety.IsLocked(login, item.GetId(), DateTime.UtcNow)
            : null;
        return MountChainStateWriter.ReadBag(player, isLocked);
    }

    /// <summary>
    /// Applies the account's collection aura from its ACTIVE tier (or removes it when
    /// nothing is active). Existing effects of this type are removed first.
    /// </summary>
    private async ValueTask ApplyActiveBuffAsync(Player player)
    {
        if (player.Account is not { } account)
        {
            return;
        }

        // Gets the active tier before clearing, so a null result means the aura is removed with
        // nothing added.
        var tier = GetEngine().GetActiveTier(account.LoginName);

        // Start from a clean slate of this effect type.
        foreach (var existing in player.MagicEffectList.GetActiveEffectsSnapshot()
                     .Where(e => e.Definition.Number == BuffEffectNumber).ToList())
        {
            // The matches are copied with ToList before any is disposed. Every effect with this
            // number is removed, not just the newest one.
            await existing.DisposeAsync().ConfigureAwait(false);
        }

        if (tier is null)
        {
            return;
        }

        // Only bonuses above zero become attribute elements.
        var elements = new List<MagicEffect.ElementWithTarget>();
        if (tier.BonusExpPercent > 0)
        {
            // The experience bonus is added raw as a fraction; 25 percent becomes 0.25.
            elements.Add(new MagicEffect.ElementWithTarget(
                new AttributeSystem::ConstantElement((float)(tier.BonusExpPercent / 100d), AttributeSystem::AggregateType.AddRaw),
                Attributes.Stats.BonusExperienceRate));
        }

        if (tier.BonusZenPercent > 0)
        {
            // The Zen bonus multiplies the rate; 20 percent gives a factor of 1.2.
            elements.Add(new MagicEffect.ElementWithTarget(
                new AttributeSystem::ConstantElement((float)(1d + (tier.BonusZenPercent / 100d)), AttributeSystem::AggregateType.Multiplicate),
                Attributes.Stats.MoneyAmountRate));
        }

        if (tier.PveDefenseBonus > 0)
        {
            // The defense bonus is an absolute amount added at the final stage, not a percentage.
            elements.Add(new MagicEffect.ElementWithTarget(
                new AttributeSystem::ConstantElement(tier.PveDefenseBonus, AttributeSystem::AggregateType.AddFinal),
                Attributes.Stats.DefensePvm));
        }

        // A tier with no positive bonus adds no effect at all, though older instances were still
        // removed above.
        if (elements.Count > 0)
        {
            await player.MagicEffectList.AddEffectAsync(
                new MagicEffect(BuffDuration, BuffDefinition, elements.ToArray())).ConfigureAwait(false);
        }
    }

    /// <summary>Delivers rewards queued while the bag was full, on world entry; whatever
    /// still does not fit stays queued for the next one.</summary>
    private async ValueTask TryDeliverOwedAsync(Player player)
    {
        if (player.SelectedCharacter is null)
        {
            return;
        }

        // Uses the same character-id key that CraftTierAsync uses when queuing.
        var charId = player.SelectedCharacter.GetId().ToString();
        var engine = GetEngine();
        List<GiftCodeOwedReward> owed = [];
        // The queue entry is taken out within a single store update before delivery starts.
        // Rewards that fail are written back afterwards.
        engine.Store.Update(data =>
        {
            if (data.Owed.Remove(charId, out var rewards))
            {
                owed = rewards;
            }
        });

        if (owed.Count == 0)
        {
            return;
        }

        var remaining = new List<GiftCodeOwedReward>();
        foreach (var reward in owed)
        {
            // Each reward is tried on its own, so one that does not fit does not block the ones
            // after it.
            if (await GiftCodeRewards.GiveGoodsAsync(player, reward).ConfigureAwait(false))
            {
                continue;
            }

            // Still no room: retry on the next world entry.
            remaining.Add(reward);
        }

        if (remaining.Count > 0)
        {
            // Stores only the undelivered rewards under the character. When everything was
            // delivered, the entry stays removed.
            engine.Store.Update(data => data.Owed[charId] = remaining);
        }
    }
}
