/*
 * Manages a player's Muun companion: choosing the active Muun from the bag, levelling it with
 * energy or a duplicate, evolving it with a stone, turning spare Muuns into energy, and trading
 * Wizardry Stones for a new Muun plus a reward stack. Each character's state (active item id and
 * energy) is a JSON row under FeatureKey, read by LoadState and written by SaveState or inside a
 * ledger commit. Inventory changes are made in memory first and undone by hand when the save or
 * commit fails. After each change, RecomputeAsync swaps the single attribute element that the
 * active Muun grants, and SendStateAsync pushes the new view to the client. Exchanges run on the
 * player's exclusive persistence queue. When their commit outcome is unknown, a reconcile callback
 * is left on the player and resolved before the next exchange.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

/// <summary>
/// Muun companion progression: equip, evolve, level up, feed, convert and exchange.
/// </summary>
public sealed partial class MuunCompanion
{
    /// <summary>
    /// Feature name of the state rows; the same key is used for loading, saving and the ledger's
    /// feature-state write.
    /// </summary>
    public const string FeatureKey = "s9.muun";
    /// <summary>
    /// Fixed reply that EnsureOnAsync sends in place of a real state whenever the feature is off.
    /// </summary>
    public const string DisabledState = "{\"v\":1,\"enabled\":false,\"active\":null,\"bag\":[],\"energy\":0}";
    /// <summary>
    /// Item group in which FindBagItem, CountBag and the exchange look for stones and converters.
    /// </summary>
    internal const byte MuunGroup = 13;
    internal const short EvolutionStoneNumber = 211;
    internal const short WizardryStoneNumber = 240;
    internal const short EnergyConverterNumber = 239;
    internal const string ExchangeKind = "muun-exchange";
    /// <summary>
    /// Fallback per-level multiplier used by LevelUpCost when no configured cost applies.
    /// </summary>
    private const int DefaultLevelUpCost = 10;

    /// <summary>
    /// Shared camel-case options, so rows written by SaveState and by the ledger commit are read
    /// back by LoadState with the same member names.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
    private readonly SeasonNineSystemsPlugIn _plugIn;
    /// <summary>
    /// Holds, per player, the one attribute element this class has added; the table does not keep a
    /// Player alive once it is otherwise unreferenced.
    /// </summary>
    private readonly ConditionalWeakTable<Player, Applied> _applied = new();
    /// <summary>
    /// Serializes LoadState and SaveState across players, so that reading and upserting the state
    /// rows never interleave.
    /// </summary>
    private readonly object _gate = new();

    internal MuunCompanion(SeasonNineSystemsPlugIn plugIn)
    {
        _plugIn = plugIn;
    }

    /// <summary>Clock used for schedule conditions. Overridable for tests.</summary>
    internal Func<DateTime> UtcNow { get; set; } = () => DateTime.UtcNow;

    /// <summary>
    /// Optional state file key used by this subsystem. When null or blank, renvolor-state.json is used.
    /// </summary>
    internal string? StateFile { get; set; }

    /// <summary>
    /// Falls back to a default-constructed configuration when the plug-in has none, so the getters
    /// below never see null.
    /// </summary>
    private SeasonNineSystemsConfiguration Configuration => this._plugIn.Configuration ?? new SeasonNineSystemsConfiguration();
    /// <summary>
    /// The feature counts as on only when the plug-in is active and Muuns are enabled in its
    /// configuration.
    /// </summary>
    private bool IsOn => this._plugIn.IsActive() && this.Configuration.MuunEnabled;

    /// <summary>
    /// Maps an option type to the stat it raises and the scale of one bonus point. Type 11 is a
    /// chance, so a bonus of 3 becomes 0.03; the other mapped types use 1. Unlisted types return
    /// null, which makes RecomputeAsync apply nothing.
    /// </summary>
    public static (AttributeDefinition Stat, float Value)? StatOf(int optionType)
    {
        return optionType switch
        {
            1 => (Stats.BaseDamageBonus, 1f),
            2 => (Stats.DefenseBase, 1f),
            3 => (Stats.ExcellentDamageBonus, 1f),
            4 => (Stats.CriticalDamageBonus, 1f),
            5 => (Stats.SkillDamageBonus, 1f),
            7 => (Stats.BaseMaxDamageBonus, 1f),
            8 => (Stats.BaseDamageBonusPvm, 1f),
            10 => (Stats.ExcellentDamageBonusPvm, 1f),
            11 => (Stats.CriticalDamageChancePvm, 0.01f),
            12 => (Stats.SkillDamageBonusPvm, 1f),
            14 => (Stats.BaseMaxDamageBonusPvm, 1f),
            _ => null,
        };
    }
    /// <summary>
    /// Option types whose effect is limited to PvM, including type 53, which StatOf does not map to
    /// a stat.
    /// </summary>
    public static bool IsPvmOnlyOption(int optionType) => optionType is 8 or 10 or 11 or 12 or 14 or 53;
    public static bool IsAttackSkillOption(int optionType) => optionType == 50 || optionType == 53;

    /// <summary>
    /// Makes the Muun in the given bag slot the active one. Only the state row changes; the item
    /// stays where it is.
    /// </summary>
    public async ValueTask EquipAsync(Player player, byte slot)
    {
        if (!await this.EnsureOnAsync(player).ConfigureAwait(false)) return;
        // BagMuun yields null unless the slot is a bag slot that holds an item listed in the pet
        // catalog.
        if (this.BagMuun(player, slot) is not var (item, spec))
        {
            await this.SendStateAsync(player, requested: true, result: "InvalidMuun",
                textEn: "Choose a Muun in your bag.",
                textVi: "Hãy chọn một Muun trong túi đồ.").ConfigureAwait(false);
            return;
        }

        // Saved straight to the state row without a ledger operation, because nothing in the
        // inventory changes.
        var state = this.LoadState(player);
        state.ActiveItemId = item.GetId();
        this.SaveState(player, state);
        await this.RecomputeAsync(player).ConfigureAwait(false);
        await this.SendStateAsync(player, requested: true, result: "Equipped",
            textEn: $"{spec.Name} is now your active Muun.",
            textVi: $"{spec.Name} đã thành Muun đồng hành.").ConfigureAwait(false);
    }

    /// <summary>
    /// Runs without EnsureOnAsync, so it clears the active id even while the feature is off;
    /// RecomputeAsync then removes any applied bonus.
    /// </summary>
    public async ValueTask UnequipAsync(Player player)
    {
        var state = this.LoadState(player);
        state.ActiveItemId = null;
        this.SaveState(player, state);
        await this.RecomputeAsync(player).ConfigureAwait(false);
        await this.SendStateAsync(player, requested: true, result: "Unequipped",
            textEn: "Your Muun rests in your bag.",
            textVi: "Muun đã về túi đồ.").ConfigureAwait(false);
    }

    /// <summary>
    /// Turns the active Muun into its evolved item when it has reached its maximum level and an
    /// Evolution Stone is in the bag. On a failed save the original Muun and the stone are put
    /// back.
    /// </summary>
    public async ValueTask EvolveAsync(Player player)
    {
        if (!await this.EnsureOnAsync(player).ConfigureAwait(false)) return;

        var state = this.LoadState(player);
        // A spec whose evolution group is negative is already evolved and cannot evolve again.
        if (this.ActiveMuun(player, state) is not (var item, var spec) || IsEvolved(spec))
        {
            await this.SendStateAsync(player, requested: true, result: "CannotEvolve",
                textEn: "Only an active Muun which can evolve, can evolve.",
                textVi: "Chỉ Muun đồng hành chưa tiến hóa mới tiến hóa được.").ConfigureAwait(false);
            return;
        }

        // The level cap comes from the Muun's option and is 1 when the option is missing.
        var maxLevel = MaximumLevel(spec);
        if (item.Level < maxLevel)
        {
            await this.SendStateAsync(player, requested: true, result: "CannotEvolve",
                textEn: $"The Muun evolves at level {maxLevel}.",
                textVi: $"Muun tiến hóa ở cấp {maxLevel}.").ConfigureAwait(false);
            return;
        }

        // When the catalog names no item definition for the evolved form, stone stays null below,
        // and the player gets the NoStone reply.
        var evolvedDefinition = player.GameContext.Configuration.Items
            .FirstOrDefault(d => d.Group == spec.EvolutionItemGroup && d.Number == spec.EvolutionItemNumber);
        var stone = evolvedDefinition is null ? null : FindBagItem(player, EvolutionStoneNumber);
        if (stone is null)
        {
            await this.SendStateAsync(player, requested: true, result: "NoStone",
                textEn: "An Evolution Stone is needed in your bag.",
                textVi: "Cần một Đá Tiến Hóa trong túi đồ.").ConfigureAwait(false);
            return;
        }

        // Slots and level are captured before the removals, because the rollback must rebuild the
        // items at the same places.
        var stoneSlot = stone.ItemSlot;
        var muunSlot = item.ItemSlot;
        var level = item.Level;
        // One stone is consumed: a stack loses one count, and a single stone is removed.
        await TakeOneAsync(player, stone).ConfigureAwait(false);
        await RemoveAsync(player, item).ConfigureAwait(false);
        var evolved = await AddAsync(player, evolvedDefinition, level, muunSlot).ConfigureAwait(false);
        // The evolved item is saved together with the removals. A null result means no room could
        // be found for the evolved item.
        if (evolved is null || !await player.SaveProgressAsync().ConfigureAwait(false))
        {
            // A failed evolution must not destroy the original Muun.
            if (evolved is not null) await RemoveAsync(player, evolved).ConfigureAwait(false);
            // The rebuilt original is a new item with a new id, and the stone goes back onto its
            // old stack if that slot still holds the same definition.
            var back = await AddAsync(player, item.Definition!, level, muunSlot).ConfigureAwait(false);
            await AddAsync(player, stone.Definition!, 0, stoneSlot, merge: true).ConfigureAwait(false);
            // The active id must follow the rebuilt item; if it could not be placed, the id
            // becomes null and no Muun is active.
            state.ActiveItemId = back?.GetId();
            this.SaveState(player, state);
            await this.RecomputeAsync(player).ConfigureAwait(false);
            await this.SendStateAsync(player, requested: true, result: "SaveFailed",
                textEn: "The evolution couldn't be saved; nothing changed. Please try again.",
                textVi: "Không lưu được lần tiến hóa, chưa có gì thay đổi. Vui lòng thử lại.").ConfigureAwait(false);
            return;
        }

        state.ActiveItemId = evolved.GetId();
        this.SaveState(player, state);
        await this.RecomputeAsync(player).ConfigureAwait(false);
        await this.SendStateAsync(player, requested: true, result: "Evolved",
            textEn: $"{spec.Name} evolved!",
            textVi: $"{spec.Name} đã tiến hóa!").ConfigureAwait(false);
    }

    /// <summary>
    /// Public entry without an operation id; CommitStateAndSaveAsync then generates a fresh id.
    /// </summary>
    public ValueTask ConvertAsync(Player player, byte slot) => this.ConvertAsync(player, slot, operationId: null);

    /// <summary>
    /// Destroys a non-active bag Muun and a Muun Energy Converter, and adds conversion points to
    /// the stored energy, all in one ledger commit.
    /// </summary>
    internal async ValueTask ConvertAsync(Player player, byte slot, Guid? operationId)
    {
        if (!await this.EnsureOnAsync(player).ConfigureAwait(false)) return;

        var state = this.LoadState(player);
        // The active Muun cannot be converted, because that would leave the state pointing at a
        // deleted item.
        if (this.BagMuun(player, slot) is not (var muun, var spec)
            || muun.GetId() == state.ActiveItemId)
        {
            await this.SendStateAsync(player, requested: true, result: "InvalidMuun",
                textEn: "Choose a Muun in your bag which isn't your active one.",
                textVi: "Hãy chọn một Muun trong túi đồ không phải Muun đồng hành.").ConfigureAwait(false);
            return;
        }

        var converter = FindBagItem(player, EnergyConverterNumber);
        if (converter is null)
        {
            await this.SendStateAsync(player, requested: true, result: "NoConverter",
                textEn: "A Muun Energy Converter is needed in your bag.",
                textVi: "Cần một Máy Chuyển Năng Lượng Muun trong túi đồ.").ConfigureAwait(false);
            return;
        }

        // Points depend on the Muun's max rank, its current level and the configured multiplier,
        // and are worked out before the item is removed.
        var points = SeasonNineSystemsEngine.CalculateMuunEnergyConversionPoints(
            spec.MaxRank,
            muun.Level,
            this.Configuration.MuunEvoPointMultiplier);
        // Level, definition and converter slot are copied first, because the rollback needs them
        // after both items have left the inventory.
        var muunLevel = muun.Level;
        var muunDefinition = muun.Definition!;
        var converterSlot = converter.ItemSlot;

        // The whole conversion -- pet removed, converter removed, energy gained -- is committed
        // as one ledger operation.
        var nextState = new MuunState
        {
            ActiveItemId = state.ActiveItemId,
            Energy = state.Energy + points,
        };
        // The Muun is removed whole, while the converter only loses one count if it is a stack.
        await RemoveAsync(player, muun).ConfigureAwait(false);
        await TakeOneAsync(player, converter).ConfigureAwait(false);
        // The payload joins character id, Muun id and points, and is hashed, so a retried
        // operation id with the same content is recognised.
        if (!await this.CommitStateAndSaveAsync(
            player,
            nextState,
            operationId,
            "muun-convert",
            $"{player.SelectedCharacter!.GetId():N}|{muun.GetId():N}|{points}").ConfigureAwait(false))
        {
            // The rollback re-adds the Muun in its original slot, or in any free place if that
            // slot is now taken, and merges the converter back. The stored energy was never
            // written, so it stays as it was.
            await AddAsync(player, muunDefinition, muunLevel, slot).ConfigureAwait(false);
            await AddAsync(player, converter.Definition!, 0, converterSlot, merge: true).ConfigureAwait(false);
            await this.SendStateAsync(player, requested: true, result: "SaveFailed",
                textEn: "The conversion couldn't be saved; nothing changed. Please try again.",
                textVi: "Không lưu được lần chuyển đổi, chưa có gì thay đổi. Vui lòng thử lại.").ConfigureAwait(false);
            return;
        }

        await this.SendStateAsync(player, requested: true, result: "Converted",
            textEn: $"{spec.Name} became {points} energy.",
            textVi: $"{spec.Name} đã thành {points} năng lượng.").ConfigureAwait(false);
    }

    public ValueTask LevelUpAsync(Player player) => this.LevelUpAsync(player, operationId: null);

    /// <summary>
    /// Spends energy to raise the active, unevolved Muun by one level, in one ledger commit
    /// together with the new energy total.
    /// </summary>
    internal async ValueTask LevelUpAsync(Player player, Guid? operationId)
    {
        if (!await this.EnsureOnAsync(player).ConfigureAwait(false)) return;

        var state = this.LoadState(player);
        if (this.ActiveMuun(player, state) is not var (item, spec) || IsEvolved(spec) || item.Level >= MaximumLevel(spec))
        {
            await this.SendStateAsync(player, requested: true, result: "CannotLevel",
                textEn: "Only an active Muun below its highest level can level up.",
                textVi: "Chỉ Muun đồng hành chưa đạt cấp cao nhất mới lên cấp được.").ConfigureAwait(false);
            return;
        }

        // The cost uses the current level before the increment, for example the cost for going
        // from level 2 to level 3.
        var cost = this.LevelUpCost(item.Level);
        if (state.Energy < cost)
        {
            await this.SendStateAsync(player, requested: true, result: "NotEnoughEnergy",
                textEn: $"Level up needs {cost} energy.",
                textVi: $"Lên cấp cần {cost} năng lượng.").ConfigureAwait(false);
            return;
        }

        // The new state keeps the active id and holds the reduced energy; nothing is persisted
        // until the commit.
        var nextState = new MuunState
        {
            ActiveItemId = state.ActiveItemId,
            Energy = state.Energy - cost,
        };
        // The level is raised before committing, so the save that goes with the ledger operation
        // includes it; the payload records the new level.
        item.Level++;
        if (!await this.CommitStateAndSaveAsync(
            player,
            nextState,
            operationId,
            "muun-level-up",
            $"{player.SelectedCharacter!.GetId():N}|{item.GetId():N}|{item.Level}|{cost}").ConfigureAwait(false))
        {
            // A failed commit puts the in-memory level back, so that what the player sees matches
            // the stored item.
            item.Level--;
            await this.SendStateAsync(player, requested: true, result: "SaveFailed",
                textEn: "The level up couldn't be saved; nothing changed. Please try again.",
                textVi: "Không lưu được lần lên cấp, chưa có gì thay đổi. Vui lòng thử lại.").ConfigureAwait(false);
            return;
        }

        // The client learns of the new item level first, then the stat bonus is recomputed for it.
        await player.InvokeViewPlugInAsync<IItemUpgradedPlugIn>(p => p.ItemUpgradedAsync(item)).ConfigureAwait(false);
        await this.RecomputeAsync(player).ConfigureAwait(false);
        await this.SendStateAsync(player, requested: true, result: "LeveledUp",
            textEn: $"{spec.Name} reached level {item.Level}.",
            textVi: $"{spec.Name} đạt cấp {item.Level}.").ConfigureAwait(false);
    }

    /// <summary>
    /// Levels up the active Muun by consuming another bag Muun with the same group and number. It
    /// uses a plain progress save instead of a ledger commit, and energy is left unchanged.
    /// </summary>
    public async ValueTask FeedDuplicateAsync(Player player, byte slot)
    {
        if (!await this.EnsureOnAsync(player).ConfigureAwait(false)) return;

        var state = this.LoadState(player);
        if (this.ActiveMuun(player, state) is not var (active, activeSpec)
            || IsEvolved(activeSpec) || active.Level >= MaximumLevel(activeSpec))
        {
            await this.SendStateAsync(player, requested: true, result: "CannotLevel",
                textEn: "Only an active Muun below its highest level can level up.",
                textVi: "Chỉ Muun đồng hành chưa đạt cấp cao nhất mới lên cấp được.").ConfigureAwait(false);
            return;
        }

        // The feeder must be a different item from the active one but of the same kind. Its level
        // plays no part in the result.
        if (this.BagMuun(player, slot) is not var (feeder, feederSpec)
            || feeder.GetId() == state.ActiveItemId
            || feederSpec.ItemGroup != activeSpec.ItemGroup
            || feederSpec.ItemNumber != activeSpec.ItemNumber)
        {
            await this.SendStateAsync(player, requested: true, result: "InvalidMuun",
                textEn: "Choose another duplicate Muun of the same kind in your bag.",
                textVi: "Hãy chọn một Muun cùng loại khác trong túi đồ.").ConfigureAwait(false);
            return;
        }

        // The duplicate is consumed and the active Muun gains one level.
        var feederDef = feeder.Definition!;
        var feederLevel = feeder.Level;
        // Definition and level are kept above, so that a failed save can recreate the feeder in
        // its original slot.
        await RemoveAsync(player, feeder).ConfigureAwait(false);
        active.Level++;                                             // local change, not saved yet
        // The removal and the level increment are persisted together by this single save.
        if (!await player.SaveProgressAsync().ConfigureAwait(false))
        {
            active.Level--;                                         // never leave an unsaved level in memory
            await AddAsync(player, feederDef, feederLevel, slot).ConfigureAwait(false);
            await this.SendStateAsync(player, requested: true, result: "SaveFailed",
                textEn: "The level up couldn't be saved; nothing changed. Please try again.",
                textVi: "Không lưu được lần lên cấp, chưa có gì thay đổi. Vui lòng thử lại.").ConfigureAwait(false);
            return;
        }

        await player.InvokeViewPlugInAsync<IItemUpgradedPlugIn>(p => p.ItemUpgradedAsync(active)).ConfigureAwait(false);
        await this.RecomputeAsync(player).ConfigureAwait(false);
        await this.SendStateAsync(player, requested: true, result: "LeveledUp",
            textEn: $"{activeSpec.Name} reached level {active.Level}.",
            textVi: $"{activeSpec.Name} đạt cấp {active.Level}.").ConfigureAwait(false);
    }

    /// <summary>
    /// Brings the player's attributes in line with the current Muun bonus, and returns true only
    /// when the applied stat or value changed.
    /// </summary>
    public async ValueTask<bool> RecomputeAsync(Player player)
    {
        if (player.Attributes is not { } attributes)
        {
            return false;
        }

        // Created empty on first use, so a player with no applied element starts with a null Stat
        // and a Value of 0.
        var applied = this._applied.GetOrCreateValue(player);
        AttributeDefinition? stat = null;
        var value = 0f;
        // Every link must hold: the feature is on, a Muun is active in the bag, its option exists
        // and maps to a stat, and the evaluated bonus is positive. Otherwise the target becomes no
        // stat and a value of 0.
        if (this.IsOn
            && this.ActiveMuun(player, this.LoadState(player)) is var (item, spec)
            && this.FindOption(spec.OptionIndex) is { } opt
            && StatOf(opt.OptionType) is var (definition, perUnit)
            && this.BonusOf(player, (item, spec)) is var bonus
            && bonus > 0)
        {
            stat = definition;
            value = bonus * perUnit;
        }

        // An unchanged stat with a value within 0.0001 of the last one needs no attribute work.
        // This also keeps RefreshAsync from sending needless updates.
        if (applied.Stat == stat && MathF.Abs(applied.Value - value) < 0.0001f)
        {
            return false;
        }

        // The old element must be removed from the stat it was added to, which may differ from the
        // new target stat.
        if (applied.Stat is { } previous && applied.Element is { } element)
        {
            attributes.RemoveElement(element, previous);
        }

        // The record is cleared first, so it is correct even when nothing new is added below.
        applied.Stat = null;
        applied.Element = null;
        applied.Value = 0;

        // A fresh constant element is added, and the record keeps that exact instance so a later
        // call can remove it.
        if (stat is not null && value != 0)
        {
            var created = new ConstantElement(value);
            attributes.AddElement(created, stat);
            (applied.Stat, applied.Element, applied.Value) = (stat, created, value);
        }

        // True here means the attributes changed, even if only to remove the old bonus.
        return true;
    }

    /// <summary>
    /// Meant for unprompted checks: the client is only told when the bonus actually changed, and
    /// the reply is marked as not requested.
    /// </summary>
    public async ValueTask RefreshAsync(Player player)
    {
        if (await this.RecomputeAsync(player).ConfigureAwait(false))
        {
            await this.SendStateAsync(player, requested: false).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// WriteState builds the JSON from the current state plus the optional result, texts, operation
    /// data and exchange flag. The view plug-in delivers it with the requested flag.
    /// </summary>
    public async ValueTask SendStateAsync(
        Player player,
        bool requested,
        string? result = null,
        string? textEn = null,
        string? textVi = null,
        Guid? operation = null,
        object? received = null,
        bool replayed = false,
        bool openExchange = false)
    {
        var json = this.WriteState(player, result, textEn, textVi, operation, received, replayed, openExchange);
        await player.InvokeViewPlugInAsync<IRenvolorMuunViewPlugIn>(p => p.ShowMuunAsync(json, requested)).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns a default state when no character is selected, or when no row with the character's
    /// id exists, or when the row's JSON deserializes to null.
    /// </summary>
    internal MuunState LoadState(Player player)
    {
        if (player.SelectedCharacter is not { } character)
        {
            return new MuunState();
        }

        lock (this._gate)
        {
            // Rows are keyed by the character id in "N" format: 32 hex digits without hyphens.
            var scope = character.GetId().ToString("N");
            var row = this.Backend().LoadAll(FeatureKey).FirstOrDefault(r => r.ScopeId == scope);
            // All rows for the feature are loaded and filtered in memory to find this character's
            // row.
            return row is null ? new MuunState() : JsonSerializer.Deserialize<MuunState>(row.PayloadJson, JsonOptions) ?? new MuunState();
        }
    }

    /// <summary>
    /// A negative evolution group marks a Muun that has no further form.
    /// </summary>
    private static bool IsEvolved(SeasonNineSystemsCatalog.MuunSpec spec) => spec.EvolutionItemGroup < 0;

    /// <summary>
    /// -1 stands for "no current map" when the bonus conditions are evaluated.
    /// </summary>
    private static int MapNumber(Player player) => player.CurrentMap?.MapId is { } map ? map : -1;
    /// <summary>
    /// Adds normal and master level, for example 400 + 120 = 520, for the level-range condition;
    /// without attributes the total is 0.
    /// </summary>
    private static int TotalLevel(Player player)
        => player.Attributes is { } attributes
            ? (int)(attributes[Stats.Level] + attributes[Stats.MasterLevel])
            : 0;
    /// <summary>
    /// Bag slots begin after the equippable slots and end before the first store slot, which is
    /// excluded.
    /// </summary>
    private static bool IsBagSlot(byte slot)
        => slot is >= InventoryConstants.EquippableSlotsCount and < InventoryConstants.FirstStoreItemSlotIndex;

    /// <summary>
    /// Returns the lowest-slot bag item of the Muun group with the given number, or null.
    /// </summary>
    private static Item? FindBagItem(Player player, short number)
    {
        if (player.Inventory is not { } inventory)
        {
            return null;
        }

        return inventory.Items
            .Where(i => IsBagSlot(i.ItemSlot) && i.Definition?.Group == MuunGroup && i.Definition.Number == number)
            .OrderBy(i => i.ItemSlot)
            .FirstOrDefault();
    }

    /// <summary>
    /// Counts units rather than items: each item adds its durability as a stack count, and at least
    /// 1. Stacks of 5 and 0 give 6.
    /// </summary>
    private static int CountBag(Player player, short number)
    {
        if (player.Inventory is not { } inventory)
        {
            return 0;
        }

        return inventory.Items
            .Where(i => IsBagSlot(i.ItemSlot) && i.Definition?.Group == MuunGroup && i.Definition.Number == number)
            .Sum(i => Math.Max(1, (int)i.Durability));
    }

    /// <summary>
    /// Consumes one unit: a stack with more than one loses a count and the client is told the new
    /// count; otherwise the item is removed.
    /// </summary>
    private static async ValueTask TakeOneAsync(Player player, Item item)
    {
        if (item.Durability > 1)
        {
            item.Durability--;
            await player.InvokeViewPlugInAsync<IItemDurabilityChangedPlugIn>(p => p.ItemDurabilityChangedAsync(item, false)).ConfigureAwait(false);
        }
        else
        {
            await RemoveAsync(player, item).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Removes an item from the inventory, deletes it from persistence and tells the client the
    /// slot is empty.
    /// </summary>
    private static async ValueTask RemoveAsync(Player player, Item item)
    {
        var slot = item.ItemSlot;
        // Does nothing when the item is no longer in its recorded slot, so a repeated or stale
        // removal cannot take another item.
        if (player.Inventory is not { } inventory || inventory.GetItem(slot) != item)
        {
            return;
        }

        await inventory.RemoveItemAsync(item).ConfigureAwait(false);
        await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
        await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(slot)).ConfigureAwait(false);
    }

    /// <summary>
    /// Creates one item of the definition with durability 1, or with merge adds one count to a
    /// matching stack in the slot. Returns the placed item or null.
    /// </summary>
    private static async ValueTask<Item?> AddAsync(Player player, ItemDefinition? definition, byte level, byte slot, bool merge = false)
    {
        if (player.Inventory is not { } inventory)
        {
            return null;
        }

        // Merging only happens when the slot already holds the same definition. In that case no
        // new item is created and the level argument is ignored.
        if (merge && inventory.GetItem(slot) is { } stack && stack.Definition == definition)
        {
            stack.Durability++;
            await player.InvokeViewPlugInAsync<IItemDurabilityChangedPlugIn>(p => p.ItemDurabilityChangedAsync(stack, false)).ConfigureAwait(false);
            return stack;
        }

        var item = player.PersistenceContext.CreateNew<Item>();
        item.Definition = definition;
        item.Level = level;
        item.Durability = 1;
        // The requested slot is used if it is empty; otherwise the inventory chooses the first
        // place with room.
        var placement = inventory.GetItem(slot) is null ? slot : inventory.CheckInvSpace(item);
        if (placement is not { } position
            || !await inventory.AddItemAsync(position, item).ConfigureAwait(false))
        {
            await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
            return null;
        }

        await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);
        return item;
    }

    /// <summary>
    /// Builds English and Vietnamese condition texts. Type 1 and type 4 with a negative first
    /// value, and every unknown type, fall back to "Always".
    /// </summary>
    private static (string En, string Vi) DescribeCondition(SeasonNineSystemsCatalog.MuunOptionSpec option) => option.ConditionType switch
    {
        1 when option.ConditionValue1 >= 0 => ($"On map {option.ConditionValue1}", $"Ở bản đồ {option.ConditionValue1}"),
        2 => ($"Level (with master level) {option.ConditionValue1} to {option.ConditionValue2}", $"Cấp (cả cấp master) từ {option.ConditionValue1} đến {option.ConditionValue2}"),
        3 => ($"From {option.ConditionValue1}:00 to {option.ConditionValue2}:59 (Sydney time)", $"Từ {option.ConditionValue1}:00 đến {option.ConditionValue2}:59 (giờ Sydney)"),
        4 when option.ConditionValue1 >= 0 => ("On " + Days(option.ConditionValue1, false), "Vào " + Days(option.ConditionValue1, true)),
        _ => ("Always", "Luôn luôn"),
    };

    /// <summary>
    /// Each set bit of the mask adds a day name, in Monday-to-Sunday order; mask 33 (32 + 1) gives
    /// "Monday, Saturday".
    /// </summary>
    private static string Days(int mask, bool vi) =>
        string.Join(", ", new[] { (32, "Monday", "Thứ Hai"), (16, "Tuesday", "Thứ Ba"), (8, "Wednesday", "Thứ Tư"), (4, "Thursday", "Thứ Năm"), (2, "Friday", "Thứ Sáu"), (1, "Saturday", "Thứ Bảy"), (64, "Sunday", "Chủ Nhật") }.Where(d => (mask & d.Item1) != 0).Select(d => vi ? d.Item3 : d.Item2));

    /// <summary>
    /// Vietnamese option text. Every type not listed, including 50, falls through to the
    /// attack-skill wording.
    /// </summary>
    private static string DescribeOptionVi(int optionType, int value) => optionType switch
    {
        1 => $"Tăng sát thương/phép/nguyền +{value}",
        8 => $"Tăng sát thương/phép/nguyền +{value} (không PvP)",
        7 => $"Tăng sát thương tối đa/phép/nguyền +{value}",
        14 => $"Tăng sát thương tối đa/phép/nguyền +{value} (không PvP)",
        2 => $"Tăng phòng thủ +{value}",
        3 => $"Tăng sát thương hoàn hảo +{value}",
        10 => $"Tăng sát thương hoàn hảo +{value} (không PvP)",
        4 => $"Tăng sát thương chí mạng +{value}",
        11 => $"Tăng tỉ lệ chí mạng +{value}% (không PvP)",
        5 => $"Tăng sát thương kỹ năng +{value}",
        12 => $"Tăng sát thương kỹ năng +{value} (không PvP)",
        53 => $"Kỹ năng tấn công (cấp {value}) (không PvP)",
        _ => $"Kỹ năng tấn công (cấp {value})",
    };

    private static string EscapeNonAscii(string json)
    {
        var builder = new StringBuilder(json.Length);
        foreach (var ch in json)
        {
            if (ch <= 0x7F)
            {
                builder.Append(ch);
            }
            else
            {
                builder.Append("\\u").Append(((int)ch).ToString("x4", CultureInfo.InvariantCulture));
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// The slot is checked first, so equipped or store slots never count as bag Muuns even when
    /// they hold a pet item.
    /// </summary>
    private (Item Item, SeasonNineSystemsCatalog.MuunSpec Spec)? BagMuun(Player player, byte slot)
        => IsBagSlot(slot)
            && player.Inventory?.GetItem(slot) is { } item
            && item.Definition is { } definition
            && FindPet(definition.Group, definition.Number) is { } spec
                ? (item, spec)
                : null;

    /// <summary>
    /// Goes through inventory items in slot order and yields those that BagMuun recognises for the
    /// item's own slot.
    /// </summary>
    private IEnumerable<(Item Item, SeasonNineSystemsCatalog.MuunSpec Spec)> BagMuuns(Player player)
    {
        foreach (var item in player.Inventory?.Items.OrderBy(i => i.ItemSlot) ?? Enumerable.Empty<Item>())
        {
            // The reference check keeps only the item that actually occupies that slot, so each
            // bag Muun is yielded once.
            if (this.BagMuun(player, item.ItemSlot) is { Item: var same } muun && ReferenceEquals(same, item))
            {
                yield return muun;
            }
        }
    }

    /// <summary>
    /// Finds the active Muun by item id among the bag Muuns only. If the item is missing or has
    /// moved out of the bag, no Muun counts as active.
    /// </summary>
    private (Item Item, SeasonNineSystemsCatalog.MuunSpec Spec)? ActiveMuun(Player player, MuunState state)
    {
        if (state.ActiveItemId is not { } id)
        {
            return null;
        }

        foreach (var muun in this.BagMuuns(player))
        {
            if (muun.Item.GetId() == id)
            {
                return muun;
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the configured per-level table when it has a positive entry for the level. Otherwise it
    /// multiplies the flat cost, or the default of 10, by the level. Table [5, 8] at level 2 gives
    /// 8; at level 3 without a flat cost it gives 10 × 3 = 30.
    /// </summary>
    private int LevelUpCost(int level)
    {
        var costs = this.Configuration.MuunLevelUpEnergyCosts;
        // Levels below 1 take the fallback path and are multiplied as level 1.
        return costs is not null && level >= 1 && level <= costs.Count && costs[level - 1] > 0
            ? costs[level - 1]
            : (this.Configuration.MuunLevelUpEnergyCost > 0 ? this.Configuration.MuunLevelUpEnergyCost : DefaultLevelUpCost) * Math.Max(1, level);
    }

    /// <summary>
    /// Converts the overridable UTC clock to realm time, so the schedule conditions can be tested
    /// with a fixed clock.
    /// </summary>
    private DateTime LocalNow() => SeasonNineSystemsPlugIn.ToRealmTime(this.UtcNow());

    /// <summary>
    /// Returns 0 without a matching option. Otherwise the engine computes the bonus from level,
    /// evolved state, map, total level and time, under the configured strictness and date-period
    /// rules.
    /// </summary>
    private int BonusOf(Player player, (Item Item, SeasonNineSystemsCatalog.MuunSpec Spec) muun)
    {
        if (this.FindOption(muun.Spec.OptionIndex) is not { } option)
        {
            return 0;
        }

        return SeasonNineSystemsEngine.EvaluateMuunBonus(
            muun.Spec,
            option,
            muun.Item.Level,
            IsEvolved(muun.Spec),
            MapNumber(player),
            TotalLevel(player),
            this.LocalNow(),
            this.Configuration.MuunStrictConditions,
            this.Configuration.MuunEnforceDatePeriod);
    }

    /// <summary>
    /// A non-empty configured list replaces the built-in catalog completely; an empty list means
    /// the catalog is used.
    /// </summary>
    private IReadOnlyList<SeasonNineSystemsCatalog.MuunSpec> Pets()
    {
        var configured = this.Configuration.MuunPets;
        return configured is { Count: > 0 } ? configured : SeasonNineSystemsCatalog.Muuns;
    }

    private SeasonNineSystemsCatalog.MuunSpec? FindPet(byte group, short number)
    {
        foreach (var pet in this.Pets())
        {
            if (pet.ItemGroup == group && pet.ItemNumber == number)
            {
                return pet;
            }
        }

        return null;
    }

    /// <summary>
    /// Same rule as Pets: configured options, when there are any, fully replace the catalog
    /// options. The first entry with the index wins.
    /// </summary>
    private SeasonNineSystemsCatalog.MuunOptionSpec? FindOption(int index)
    {
        var configured = this.Configuration.MuunOptions;
        foreach (var option in configured is { Count: > 0 } ? configured : SeasonNineSystemsCatalog.MuunOptions)
        {
            if (option.Index == index)
            {
                return option;
            }
        }

        return null;
    }

    /// <summary>
    /// A Muun whose option cannot be found has a maximum level of 1, so it cannot level up but can
    /// evolve from level 1.
    /// </summary>
    private int MaximumLevel(SeasonNineSystemsCatalog.MuunSpec pet)
        => this.FindOption(pet.OptionIndex) is { } option
            ? SeasonNineSystemsEngine.MuunMaximumLevel(option)
            : 1;

    /// <summary>
    /// Gates every changing command; when the feature is off, the client is sent DisabledState as a
    /// requested reply.
    /// </summary>
    private async ValueTask<bool> EnsureOnAsync(Player player)
    {
        if (this.IsOn)
        {
            return true;
        }

        await player.InvokeViewPlugInAsync<IRenvolorMuunViewPlugIn>(p => p.ShowMuunAsync(DisabledState, true)).ConfigureAwait(false);
        return false;
    }

    /// <summary>
    /// Without a selected character nothing is written. The upsert replaces the character's row and
    /// deletes no other rows.
    /// </summary>
    private void SaveState(Player player, MuunState state)
    {
        if (player.SelectedCharacter is not { } character)
        {
            return;
        }

        lock (this._gate)
        {
            var scope = character.GetId().ToString("N");
            var backend = this.Backend();
            // The schema is made sure of before each write, so the first save against a new store
            // also works.
            backend.EnsureSchema();
            backend.UpsertBatch(new[]
            {
                new RenvolorFeatureRow(FeatureKey, scope,
                    JsonSerializer.Serialize(state, JsonOptions), DateTime.UtcNow),
            }, Array.Empty<(string Feature, string ScopeId)>());
        }
    }

    /// <summary>
    /// Commits the complete post-state and its operation receipt in one asset ledger transaction.
    /// Without account or character identity it falls back to saving the progress and the state row.
    /// </summary>
    private async ValueTask<bool> CommitStateAndSaveAsync(Player player, MuunState nextState, Guid? operationId, string kind, string payload, string? detail = null)
    {
        // Without account or character, the progress is saved before the state row, so a failed
        // save leaves the old row in place.
        if (player.Account is not { } account || player.SelectedCharacter is not { } character)
        {
            if (!await player.SaveProgressAsync().ConfigureAwait(false))
            {
                return false;
            }

            this.SaveState(player, nextState);
            return true;
        }

        var accountId = account.GetId();
        var stateJson = JsonSerializer.Serialize(nextState, JsonOptions);
        // The state row is written inside the ledger operation and is stamped with the overridable
        // clock.
        var features = new FeatureStateWrite(FeatureKey, character.GetId().ToString("N"), stateJson, this.UtcNow(), this.ResolveStateFileKey());
        // The payload is stored only as a hash, so a reused operation id with different content
        // can be detected as a conflict.
        var request = new AssetOperationRequest(
            operationId ?? Guid.NewGuid(),
            accountId,
            kind,
            AssetOperationCommitter.PayloadHash(payload),
            "game",
            detail,
            Array.Empty<JewelBankDelta>(),
            FeatureState: features);
        // An operation the ledger already recorded counts as success, just like a new commit.
        return await AssetOperationCommitter.CommitAsync(player, request).ConfigureAwait(false) is AssetCommitStatus.Committed or AssetCommitStatus.AlreadyCommitted;
    }
    /// <summary>
    /// A blank StateFile means renvolor-state.json. When the store cannot resolve the name, the
    /// full path of that default is used.
    /// </summary>
    private string ResolveStateFileKey()
        => RenvolorStateStore.ResolveStateFilePath(string.IsNullOrWhiteSpace(this.StateFile) ? "renvolor-state.json" : this.StateFile.Trim())
           ?? Path.GetFullPath("renvolor-state.json");

    /// <summary>
    /// The backend is looked up by the resolved file key, so subsystems that share a key share a
    /// backend.
    /// </summary>
    private IRenvolorPlayerStateRowBackend Backend()
    {
        var key = this.ResolveStateFileKey();
        return RenvolorPlayerStateRowStoreRegistry.GetBackend(key);
    }

    /// <summary>Seam for tests: replaces the operation-aware committer.</summary>
    internal Func<Player, AssetOperationRequest, ValueTask<AssetCommitStatus?>>? ExchangeCommitHook { get; set; }

    /// <summary>Clamps the configured Evolution Stone reward count to 1..255.</summary>
    internal static int ClampRewardCount(int configured) => Math.Clamp(configured, 1, 255);

    /// <summary>The largest stack the item definition allows.</summary>
    internal static int MaxStack(ItemDefinition definition) => Math.Max((int)definition.Durability, 1);

    /// <summary>The ledger payload of an exchange operation: wizardry stones, result and reward count.</summary>
    internal static string ExchangePayload(Guid accountId, Guid characterId, SeasonNineSystemsCatalog.MuunExchangeSpec exchange, int rewardCount)
        => $"{ExchangeKind}|{accountId:N}|{characterId:N}|{exchange.Index}|{exchange.WizardryStones}|{exchange.ResultGroup}:{exchange.ResultNumber}|{exchange.RewardGroup}:{exchange.RewardNumber}x{rewardCount}";

    /// <summary>
    /// The overload without an intent passes null, and the commit then uses a new id.
    /// </summary>
    public ValueTask ExchangeAsync(Player player, byte option) => this.ExchangeAsync(player, option, operationId: null);

    /// <summary>
    /// Entry point for exchanges. Any Guid.Empty id is treated as none before the exclusive run
    /// begins.
    /// </summary>
    public async ValueTask ExchangeAsync(Player player, byte option, Guid? operationId)
    {
        if (!await this.EnsureOnAsync(player).ConfigureAwait(false)) return;

        // Exchanges run exclusively on the player's persistence queue; an empty operation id counts as none.
        await player.RunPersistenceExclusiveAsync(() => this.ExchangeLockedAsync(player, option, operationId == Guid.Empty ? null : operationId)).ConfigureAwait(false);
    }

    /// <summary>The offers shown in the exchange UI.</summary>
    private IReadOnlyList<object> ExchangeOffers(Player player)
    {
        // Offers use the same clamped count as ExchangeLockedAsync, so offers the exchange would
        // reject are never listed.
        var rewardCount = ClampRewardCount(this.Configuration.MuunExchangeEvolutionStones);
        var offers = new List<object>();
        foreach (var exchange in SeasonNineSystemsCatalog.MuunExchanges)
        {
            if (DefinitionOf(player, exchange.ResultGroup, exchange.ResultNumber) is null)
            {
                continue;
            }

            // An offer is hidden when its reward item is unknown or when the reward count does not
            // fit in one stack of it.
            if (DefinitionOf(player, exchange.RewardGroup, exchange.RewardNumber) is not { } reward
                || rewardCount > MaxStack(reward))
            {
                continue;
            }

            // Evolution Stone rewards get fixed names in both languages; other rewards use the
            // definition's name for both.
            var isStone = exchange.RewardGroup == MuunGroup && exchange.RewardNumber == EvolutionStoneNumber;
            offers.Add(new
            {
                option = exchange.Index,
                name = exchange.Name,
                resultGroup = exchange.ResultGroup,
                resultNumber = exchange.ResultNumber,
                stones = exchange.WizardryStones,
                rewardCount,
                rewardEn = isStone ? "Evolution Stone" : reward.Name.ToString(),
                rewardVi = isStone ? "Đá Tiến Hóa" : reward.Name.ToString(),
            });
        }

        return offers;
    }

    /// <summary>
    /// Finds an item definition by group and number in the game configuration; null when there is
    /// none.
    /// </summary>
    private static ItemDefinition? DefinitionOf(Player player, byte group, short number)
        => player.GameContext.Configuration.Items.FirstOrDefault(d => d.Group == group && d.Number == number);

    /// <summary>What the player received from an exchange.</summary>
    private object ReceivedOf(SeasonNineSystemsCatalog.MuunExchangeSpec exchange, int rewardCount)
        => new
        {
            name = exchange.Name,
            resultGroup = exchange.ResultGroup,
            resultNumber = exchange.ResultNumber,
            stones = exchange.WizardryStones,
            rewardCount,
        };

    /// <summary>
    /// Every exchange reply is a requested state with openExchange false.
    /// </summary>
    private ValueTask SendExchangeNoticeAsync(Player player, string result, string textEn, string textVi, Guid? operation = null, object? received = null, bool replayed = false)
        => this.SendStateAsync(player, requested: true, result: result, textEn: textEn, textVi: textVi,
            operation: operation, received: received, replayed: replayed, openExchange: false);

    /// <summary>
    /// Checks, charges and commits one exchange while the player's persistence queue is held.
    /// Inventory changes are applied at once with undo steps; client updates wait in views until
    /// the commit is confirmed.
    /// </summary>
    private async ValueTask ExchangeLockedAsync(Player player, byte option, Guid? operationId)
    {
        if (!this.Configuration.MuunExchangeEnabled)
        {
            await this.SendExchangeNoticeAsync(player, "ExchangeOff",
                textEn: "The Muun exchange is off on this server.",
                textVi: "Server này đang tắt đổi Muun.", operationId).ConfigureAwait(false);
            return;
        }

        // A stored reconcile callback runs first. While it still cannot read its receipt it
        // returns false and this request stops. Once it returns true, the earlier exchange is
        // resolved and this one goes on. The account-wide uncertain flag blocks the request in the
        // same way.
        if ((player.m_ is { } reconcile && !await reconcile().ConfigureAwait(false))
            || (player.Account is { } pendingAccount && AssetOperationCommitter.IsUncertain(pendingAccount.GetId())))
        {
            await this.SendExchangeNoticeAsync(player, "Uncertain",
                textEn: "The last exchange is still being confirmed; please wait a moment.",
                textVi: "Lần đổi trước vẫn đang được xác nhận, vui lòng chờ một chút.", operationId).ConfigureAwait(false);
            return;
        }

        // The option byte is matched against the catalog index of each exchange.
        var exchange = SeasonNineSystemsCatalog.MuunExchanges.FirstOrDefault(e => e.Index == option);
        if (exchange.Name is null
            || DefinitionOf(player, MuunGroup, WizardryStoneNumber) is not { } stoneDef
            || DefinitionOf(player, exchange.ResultGroup, exchange.ResultNumber) is not { } result
            || DefinitionOf(player, exchange.RewardGroup, exchange.RewardNumber) is not { } reward
            || player.Inventory is not { } inventory)
        {
            await this.SendExchangeNoticeAsync(player, "InvalidExchange",
                textEn: "This exchange isn't available.",
                textVi: "Không có lựa chọn đổi này.", operationId).ConfigureAwait(false);
            return;
        }

        // A configured reward count the item's stack can't hold is rejected before anything is removed or created.
        var rewardCount = ClampRewardCount(this.Configuration.MuunExchangeEvolutionStones);
        // Rejected before any stone is taken, so this failure needs no rollback.
        if (rewardCount > MaxStack(reward))
        {
            await this.SendExchangeNoticeAsync(player, "InvalidExchange",
                textEn: "This exchange isn't available.",
                textVi: "Không có lựa chọn đổi này.", operationId).ConfigureAwait(false);
            return;
        }

        // Built here because a replayed receipt must report the same received items as the first
        // run.
        var received = this.ReceivedOf(exchange, rewardCount);

        // Check the account receipt before the live inventory, so a replay still succeeds when the
        // Wizardry Stones are gone.
        var account = player.Account;
        var character = player.SelectedCharacter;
        // Without account or character the hash is empty, and the receipt lookup below is skipped.
        var payloadHash = account is null || character is null
            ? string.Empty
            : AssetOperationCommitter.PayloadHash(ExchangePayload(account.GetId(), character.GetId(), exchange, rewardCount));
        // Only an explicit intent can be replayed. The receipt is read before the stone count, so
        // a repeat whose stones were already spent is still answered as done.
        if (operationId is { } intent && account is not null)
        {
            // An unreadable receipt stops the request with TryAgain, because it is unknown whether
            // this intent already ran.
            var (readable, receipt) = await AssetOperationCommitter.TryReadReceiptAsync(player, intent).ConfigureAwait(false);
            if (!readable)
            {
                await this.SendExchangeNoticeAsync(player, "TryAgain",
                    textEn: "The exchange couldn't be checked; nothing changed. Please try again.",
                    textVi: "Không kiểm tra được lần đổi, chưa có gì thay đổi. Vui lòng thử lại.", intent).ConfigureAwait(false);
                return;
            }

            if (receipt is not null)
            {
                // Same account, payload hash and kind means this exact exchange already ran: it is
                // answered as a replay and nothing is charged. Any other receipt for the id is a
                // conflict.
                if (receipt.AccountId == account.GetId() && receipt.PayloadHash == payloadHash && receipt.Kind == ExchangeKind)
                {
                    await this.SendExchangeNoticeAsync(player, "Exchanged",
                        textEn: $"{exchange.WizardryStones} Wizardry Stones became {exchange.Name} (already done).",
                        textVi: $"{exchange.WizardryStones} Đá Pháp Thuật đã đổi thành {exchange.Name} (đã xong từ trước).",
                        intent, received, replayed: true).ConfigureAwait(false);
                }
                else
                {
                    await this.SendExchangeNoticeAsync(player, "IntentConflict",
                        textEn: "That request was already used for something else; nothing changed.",
                        textVi: "Yêu cầu này đã dùng cho việc khác, chưa có gì thay đổi.", intent).ConfigureAwait(false);
                }

                return;
            }
        }

        // Counts stones across all bag stacks, so 3 + 4 covers an exchange needing 5.
        if (CountBag(player, WizardryStoneNumber) < exchange.WizardryStones)
        {
            await this.SendExchangeNoticeAsync(player, "NotEnoughStones",
                textEn: $"{exchange.WizardryStones} Wizardry Stones are needed in your bag.",
                textVi: $"Cần {exchange.WizardryStones} Đá Pháp Thuật trong túi đồ.", operationId).ConfigureAwait(false);
            return;
        }

        // views hold the deferred client updates, and undo holds the inverse steps in the order
        // they were applied.
        var views = new List<Func<ValueTask>>();
        var undo = new List<Func<ValueTask>>();
        var remaining = exchange.WizardryStones;
        // Stacks are charged in slot order, which the undo list mirrors.
        var stacks = inventory.Items
            .Where(i => IsBagSlot(i.ItemSlot) && i.Definition?.Group == MuunGroup && i.Definition.Number == WizardryStoneNumber)
            .OrderBy(i => i.ItemSlot)
            .ToList();
        foreach (var stack in stacks)
        {
            if (remaining <= 0)
            {
                break;
            }

            // Needing 5 from stacks of 3 and 4 removes the first stack whole (take 3) and lowers
            // the second to 2.
            var stackCount = Math.Max(1, (int)stack.Durability);
            var stackSlot = stack.ItemSlot;
            var take = Math.Min(remaining, stackCount);
            remaining -= take;
            // A stack that is fully used is removed and deleted; its undo restores the same item
            // object into the same slot.
            if (take >= stackCount)
            {
                await inventory.RemoveItemAsync(stack).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(stack).ConfigureAwait(false);
                views.Add(() => player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(stackSlot)));
                undo.Add(() => this.RestoreDeletedAsync(player, stack, stackSlot));
            }
            else
            {
                // Partial use only lowers the count; the undo sets back the count that was read
                // before.
                stack.Durability = (byte)(stackCount - take);
                views.Add(() => player.InvokeViewPlugInAsync<IItemDurabilityChangedPlugIn>(p => p.ItemDurabilityChangedAsync(stack, false)));
                undo.Add(() => { stack.Durability = (byte)stackCount; return ValueTask.CompletedTask; });
            }
        }

        // The Muun and the reward batch are one inventory-space transaction. The reward only stacks onto
        // an existing bag stack which can hold all of it; otherwise it needs a free place.
        var muun = await this.AddNewAsync(player, result, level: 1, count: 1).ConfigureAwait(false);
        // The Muun is placed at level 1 wherever there is room. Its appearance is sent to the
        // client only after the commit.
        if (muun is not null)
        {
            views.Add(() => player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(muun)));
            undo.Add(() => this.DiscardNewAsync(player, muun));
        }

        // Stays false unless the reward was stacked or placed, which sends the request into the
        // NoSpace rollback.
        var gotReward = false;
        if (muun is not null)
        {
            // Only a level-0 bag stack of the same definition that can take the whole reward is
            // used. With a max of 20, a stack of 18 cannot take 3, so a new stack is needed.
            if (inventory.Items
                .Where(i => IsBagSlot(i.ItemSlot)
                    && i.Definition == reward
                    && i.Level == 0
                    && i.Durability + rewardCount <= MaxStack(reward))
                .OrderBy(i => i.ItemSlot)
                .FirstOrDefault() is { } existing)
            {
                // The durability is the stack count, so the reward is added to it directly.
                existing.Durability += rewardCount;
                gotReward = true;
                views.Add(() => player.InvokeViewPlugInAsync<IItemDurabilityChangedPlugIn>(p => p.ItemDurabilityChangedAsync(existing, false)));
                undo.Add(() => { existing.Durability -= rewardCount; return ValueTask.CompletedTask; });
            }
            else if (await this.AddNewAsync(player, reward, level: 0, count: (byte)rewardCount).ConfigureAwait(false) is { } added)
            {
                gotReward = true;
                views.Add(() => player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(added)));
                undo.Add(() => this.DiscardNewAsync(player, added));
            }
        }

        // If the Muun or the reward has no room, every step taken so far is undone, stones
        // included.
        if (muun is null || !gotReward)
        {
            // RollBackAsync runs the undo steps newest first, so placed items are removed before
            // stones are put back.
            await this.RollBackAsync(undo).ConfigureAwait(false);
            await this.SendExchangeNoticeAsync(player, "NoSpace",
                textEn: "Your bag needs free room for the Muun and the Evolution Stones; nothing was taken.",
                textVi: "Túi đồ cần chỗ trống cho Muun và Đá Tiến Hóa; chưa lấy gì cả.", operationId).ConfigureAwait(false);
            return;
        }

        // The reward count is part of the recorded detail.
        var detail = JsonSerializer.Serialize(new
        {
            option = exchange.Index,
            w = exchange.WizardryStones,
            result = $"{exchange.ResultGroup}:{exchange.ResultNumber}",
            rewardCount,
        });
        // Without an intent, a new id is used for this commit alone; the replies still carry the
        // caller's null id.
        var commitId = operationId ?? Guid.NewGuid();
        // The state row is committed unchanged together with the receipt, so the receipt and the
        // inventory changes are stored as one operation.
        var status = await this.CommitExchangeAsync(player, commitId, payloadHash, detail).ConfigureAwait(false);
        switch (status)
        {
            case AssetCommitStatus.Committed:
                await this.FinishExchangeAsync(player, exchange, rewardCount, operationId, views, replayed: false).ConfigureAwait(false);
                break;

            // The ledger already holds this operation, so the live changes made now are undone and
            // the earlier result is reported.
            case AssetCommitStatus.AlreadyCommitted:
                await this.RollBackAsync(undo).ConfigureAwait(false);
                await this.SendExchangeNoticeAsync(player, "Exchanged",
                    textEn: $"{exchange.WizardryStones} Wizardry Stones became {exchange.Name} (already done).",
                    textVi: $"{exchange.WizardryStones} Đá Pháp Thuật đã đổi thành {exchange.Name} (đã xong từ trước).",
                    operationId, received, replayed: true).ConfigureAwait(false);
                break;

            case AssetCommitStatus.Conflict:
                await this.RollBackAsync(undo).ConfigureAwait(false);
                await this.SendExchangeNoticeAsync(player, "IntentConflict",
                    textEn: "That request was already used for something else; nothing changed.",
                    textVi: "Yêu cầu này đã dùng cho việc khác, chưa có gì thay đổi.", operationId).ConfigureAwait(false);
                break;

            // A null status means the outcome is unknown: the changes are neither kept nor undone.
            // The callback stored below later settles them, using the same views and undo lists.
            case null:
            {
                // Copied into a local so the callback keeps the id that was actually committed.
                var pendingIntent = commitId;
                // The next ExchangeLockedAsync call runs this callback before it does anything
                // else.
                player.m_ = () => this.ReconcileExchangeAsync(player, pendingIntent, payloadHash, exchange, rewardCount, views, undo);
                await this.SendExchangeNoticeAsync(player, "Uncertain",
                    textEn: "The exchange is being confirmed; please wait a moment.",
                    textVi: "Lần đổi đang được xác nhận, vui lòng chờ một chút.", operationId).ConfigureAwait(false);
                break;
            }

            // Every other status, such as Refused, reverts the live changes.
            default:
                // Any other status reverts the live inventory changes and reports SaveFailed.
                await this.RollBackAsync(undo).ConfigureAwait(false);
                await this.SendExchangeNoticeAsync(player, "SaveFailed",
                    textEn: "The exchange couldn't be saved; nothing changed. Please try again.",
                    textVi: "Không lưu được lần đổi, chưa có gì thay đổi. Vui lòng thử lại.", operationId).ConfigureAwait(false);
                break;
        }
    }

    /// <summary>
    /// Commits the applied exchange, the Muun state row and the receipt in one ledger transaction.
    /// </summary>
    private async ValueTask<AssetCommitStatus?> CommitExchangeAsync(Player player, Guid operationId, string payloadHash, string detail)
    {
        // The loaded state is written back as it is; the exchange does not change energy or the
        // active Muun.
        var nextState = this.LoadState(player);
        // Without account or character, a failed progress save counts as Refused, which makes the
        // caller roll back.
        if (player.Account is not { } account || player.SelectedCharacter is not { } character)
        {
            if (!await player.SaveProgressAsync().ConfigureAwait(false))
            {
                return AssetCommitStatus.Refused;
            }

            this.SaveState(player, nextState);
            return AssetCommitStatus.Committed;
        }

        var accountId = account.GetId();
        var features = new FeatureStateWrite(FeatureKey, character.GetId().ToString("N"), JsonSerializer.Serialize(nextState, JsonOptions), this.UtcNow(), this.ResolveStateFileKey());
        var request = new AssetOperationRequest(
            operationId,
            accountId,
            ExchangeKind,
            payloadHash,
            "game",
            detail,
            Array.Empty<JewelBankDelta>(),
            FeatureState: features);
        // A test hook, when set, replaces the real committer and may return any status, including
        // null.
        return this.ExchangeCommitHook is { } hook
            ? await hook(player, request).ConfigureAwait(false)
            : await AssetOperationCommitter.CommitAsync(player, request).ConfigureAwait(false);
    }

    /// <summary>
    /// Sends the deferred client updates in the order they were queued, logs the exchange and
    /// reports success.
    /// </summary>
    private async ValueTask FinishExchangeAsync(Player player, SeasonNineSystemsCatalog.MuunExchangeSpec exchange, int rewardCount, Guid? operationId, List<Func<ValueTask>> views, bool replayed)
    {
        foreach (var view in views)
        {
            await view().ConfigureAwait(false);
        }

        player.Logger.LogInformation(
            "Muun exchange of {Player}: {Stones} Wizardry Stones for {Muun} and {Reward} Evolution Stone(s).",
            player.Name,
            exchange.WizardryStones,
            exchange.Name,
            rewardCount);
        await this.SendExchangeNoticeAsync(player, "Exchanged",
            textEn: $"{exchange.WizardryStones} Wizardry Stones became {exchange.Name}.",
            textVi: $"{exchange.WizardryStones} Đá Pháp Thuật đã đổi thành {exchange.Name}.",
            operationId, this.ReceivedOf(exchange, rewardCount), replayed).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns false while the receipt still can't be read (state stays unknown), true once the intent has been
    /// resolved one way or the other.
    /// </summary>
    private async ValueTask<bool> ReconcileExchangeAsync(Player player, Guid operationId, string payloadHash, SeasonNineSystemsCatalog.MuunExchangeSpec exchange, int rewardCount, List<Func<ValueTask>> views, List<Func<ValueTask>> undo)
    {
        // Looks up the ledger receipt of the uncertain intent.
        var (readable, receipt) = await AssetOperationCommitter.TryReadReceiptAsync(player, operationId).ConfigureAwait(false);
        if (!readable)
        {
            return false;
        }

        // Once the receipt is readable, the callback and the account's uncertain mark are cleared,
        // so the next exchange goes ahead.
        player.m_ = null;
        if (player.Account is { } account)
        {
            AssetOperationCommitter.ClearUncertain(account.GetId(), operationId);
        }

        // A receipt with the same payload hash proves the commit happened: pending changes are
        // accepted and the deferred updates are sent. A missing or different receipt means the
        // changes never stored, so they are undone.
        if (receipt is not null && receipt.PayloadHash == payloadHash)
        {
            // Marks the pending persistence changes as already committed, so they are not saved a
            // second time.
            player.PersistenceContext.AcceptChangesOfCommittedOperation();
            await this.FinishExchangeAsync(player, exchange, rewardCount, operationId, views, replayed: false).ConfigureAwait(false);
        }
        else
        {
            await this.RollBackAsync(undo).ConfigureAwait(false);
            await this.SendExchangeNoticeAsync(player, "SaveFailed",
                textEn: "The exchange wasn't saved; nothing changed. Please try again.",
                textVi: "Lần đổi chưa được lưu, chưa có gì thay đổi. Vui lòng thử lại.", operationId).ConfigureAwait(false);
        }

        // True tells ExchangeLockedAsync that the earlier exchange is settled and that the new
        // request may proceed.
        return true;
    }

    /// <summary>
    /// Undo steps run in reverse order, mirroring how they were applied.
    /// </summary>
    private async ValueTask RollBackAsync(List<Func<ValueTask>> undo)
    {
        for (var i = undo.Count - 1; i >= 0; i--)
        {
            await undo[i]().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Brings a deleted stone stack back into persistence and the inventory, preferring its old
    /// slot.
    /// </summary>
    private async ValueTask RestoreDeletedAsync(Player player, Item item, byte slot)
    {
        if (player.Inventory is not { } inventory)
        {
            return;
        }

        // The deletion is reversed before placing, so the item is persisted again as a live item.
        player.PersistenceContext.RestoreDeleted(item);
        // If the old slot is no longer free, the stack goes into the first place with room, and
        // the client is shown it there.
        if (!await inventory.AddItemAsync(slot, item).ConfigureAwait(false)
            && inventory.CheckInvSpace(item) is { } alternative)
        {
            await inventory.AddItemAsync(alternative, item).ConfigureAwait(false);
            await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// The removal is skipped when the item is no longer in its slot, but the item is deleted in
    /// either case.
    /// </summary>
    private async ValueTask DiscardNewAsync(Player player, Item item)
    {
        if (player.Inventory is { } inventory && inventory.GetItem(item.ItemSlot) == item)
        {
            await inventory.RemoveItemAsync(item).ConfigureAwait(false);
        }

        // Deleting the item marks the newly created record for deletion in persistence.
        await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
    }

    /// <summary>
    /// Creates an item with the given level and stack count and places it in the first place with
    /// room. No client update is sent here; callers queue it in views.
    /// </summary>
    private async ValueTask<Item?> AddNewAsync(Player player, ItemDefinition definition, byte level, byte count)
    {
        if (player.Inventory is not { } inventory)
        {
            return null;
        }

        var item = player.PersistenceContext.CreateNew<Item>();
        item.Definition = definition;
        item.Level = level;
        // Durability is used as the stack count, so a reward of 3 becomes one item with durability
        // 3.
        item.Durability = count;
        // When no place is found or adding fails, the new item is deleted again and null is
        // returned.
        if (inventory.CheckInvSpace(item) is not { } slot
            || !await inventory.AddItemAsync(slot, item).ConfigureAwait(false))
        {
            await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
            return null;
        }

        return item;
    }

    /// <summary>
    /// Records the stat, the element instance and the value that RecomputeAsync last added for one
    /// player, so that exact element can be removed later.
    /// </summary>
    private sealed class Applied
    {
        public AttributeDefinition? Stat { get; set; }

        public ConstantElement? Element { get; set; }

        public float Value { get; set; }
    }
}
