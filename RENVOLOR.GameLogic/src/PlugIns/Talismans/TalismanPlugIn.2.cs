/*
 * Connects TalismanEngine to the player. When the player enters the world, or when RefreshAsync is
 * called, it rebuilds one merged passive buff from the bag summary. It also adds or removes the
 * separately configured magic effects, remembering per player which ones it granted.
 * TryConsumeStatItemAsync runs a used item through EvaluateStatConsume with the claimed total from
 * the TalismanStore, then raises a base stat or the free level-up points, spends one durability
 * and records the grant. The static entry points find the active instance through the plug-in
 * manager, so they do nothing while the plug-in is inactive.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Character;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.Talismans;

/// <summary>
/// Grants bonuses or buff effects for Talisman / Figurine items carried in the bag,
/// and allows configured stat consumables to add Stats.BaseLeadership / bucket points
/// up to a global per-character cap.
/// Disabled by default. Safe handling:
/// - Reads inventory item ItemDefinition
/// - Tracks total stat points consumed in a per-character file-backed store
/// - Refuses when cap is reached
/// </summary>
[PlugIn]
[Display(Name = "RENVOLOR Talismans & Stat Consumables", Description = "Grants passive bonuses or buffs while carrying talismans/figurines in the bag, and supports stat-point consumables up to a configured cap (OFF by default).")]
[Guid("D62E4F18-3A9C-4E75-B842-9A1D7E3F5C02")]
public sealed class TalismanPlugIn : IPlayerStateChangedPlugIn, ISupportCustomConfiguration<TalismanConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    /// <summary>Magic effect number of the single merged passive buff.</summary>
    public const short BuffEffectNumber = 243;

    /// <summary>
    /// Passive talisman / figurine buffs are very long-lived (7 days). They are refreshed on <see cref="IPlayerStateChangedPlugIn.PlayerStateChangedAsync"/>
    /// when the player enters the world and through <see cref="RefreshAsync"/>.
    /// </summary>
    private static readonly TimeSpan BuffDuration = TimeSpan.FromDays(7);

    /// <summary>
    /// Shared definition for the merged buff. With StopByDeath false the buff outlasts death, and
    /// observers are neither informed nor sent a duration.
    /// </summary>
    private static readonly MagicEffectDefinition BagBuffDefinition = new()
    {
        Number = BuffEffectNumber,
        Name = "RENVOLOR Talisman Passive",
        SubType = (byte)BuffEffectNumber,
        InformObservers = false,
        StopByDeath = false,
        SendDuration = false,
    };

    /// <summary>
    /// _store is opened on the first stat consumable use. _grantedEffectsByPlayer records, per
    /// player, the configured effects this instance added; its weak keys let entries disappear
    /// along with the Player object.
    /// </summary>
    private TalismanStore? _store;
    private readonly ConditionalWeakTable<Player, HashSet<short>> _grantedEffectsByPlayer = new();

    public TalismanConfiguration Configuration { get; set; } = null!;

    /// <summary>
    /// Returns the first active instance registered as a state-changed plug-in, or null when the
    /// plug-in is not active.
    /// </summary>
    public static TalismanPlugIn? Get(IGameContext gameContext)
    {
        return gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>()
            .OfType<TalismanPlugIn>()
            .FirstOrDefault();
    }

    /// <summary>
    /// Can be called after the inventory changes. It does nothing unless the player is in the world
    /// and the plug-in is active.
    /// </summary>
    public static ValueTask RefreshAsync(Player player)
    {
        if (player.PlayerState.CurrentState != PlayerState.EnteredWorld)
        {
            return ValueTask.CompletedTask;
        }

        var plugIn = Get(player.GameContext);
        if (plugIn is null)
        {
            return ValueTask.CompletedTask;
        }

        return plugIn.ApplyBagBonusesAsync(player);
    }

    /// <summary>
    /// Handled false means the item should follow its normal rules. Handled true with Success false
    /// means this plug-in took the attempt but refused it.
    /// </summary>
    public static async ValueTask<(bool Handled, bool Success)> TryConsumeStatItemAsync(Player player, Item item)
    {
        var plugIn = Get(player.GameContext);
        if (plugIn is null)
        {
            return (false, false);
        }

        return await plugIn.ConsumeStatItemInternalAsync(player, item).ConfigureAwait(false);
    }

    public object CreateDefaultConfig() => new TalismanConfiguration();

    /// <summary>
    /// Only the transition into EnteredWorld triggers a rebuild. A null Configuration means it has
    /// not been assigned yet.
    /// </summary>
    public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        if (currentState != PlayerState.EnteredWorld || Configuration is null)
        {
            return ValueTask.CompletedTask;
        }

        return ApplyBagBonusesAsync(player);
    }

    public async ValueTask ApplyBagBonusesAsync(Player player)
    {
        if (player.Inventory is null || player.SelectedCharacter is null)
        {
            return;
        }

        var config = Configuration ?? new TalismanConfiguration();
        var summary = TalismanEngine.EvaluateBagBonuses(player.Inventory.Items, config);

        // The merged buff is removed first and rebuilt from the current summary, so its bonuses
        // never pile up across refreshes.
        if (player.MagicEffectList.TryGetEffect(BuffEffectNumber, out var existingEffect) && existingEffect is not null)
        {
            await existingEffect.DisposeAsync().ConfigureAwait(false);
        }

        // Tracked effects the bag no longer grants are disposed and forgotten. An effect still in
        // the summary stays active and is not added again below.
        var tracked = _grantedEffectsByPlayer.GetValue(player, _ => new HashSet<short>());

        foreach (var prevEffect in tracked.ToList())
        {
            if (!summary.GrantedEffectNumbers.Contains(prevEffect)
                && player.MagicEffectList.TryGetEffect(prevEffect, out var effect)
                && effect is not null)
            {
                await effect.DisposeAsync().ConfigureAwait(false);
                tracked.Remove(prevEffect);
            }
        }

        if (summary.HasAnyStatBonus)
        {
            var elements = new List<MagicEffect.ElementWithTarget>();

            // Percent values become fractions. For example, 10 exp percent adds 0.1 to the
            // experience rate.
            if (summary.BonusExpPercent > 0f)
            {
                elements.Add(new MagicEffect.ElementWithTarget(
                    new ConstantElement(summary.BonusExpPercent / 100f, AggregateType.AddRaw),
                    Stats.BonusExperienceRate));
            }

            // The zen bonus is a multiplier: 10 percent multiplies the money rate by 1.1.
            if (summary.BonusZenPercent > 0f)
            {
                elements.Add(new MagicEffect.ElementWithTarget(
                    new ConstantElement(1f + (summary.BonusZenPercent / 100f), AggregateType.Multiplicate),
                    Stats.MoneyAmountRate));
            }

            // Damage, defense and maximum health bonuses are flat AddFinal values. Attack speed is
            // added raw, and crit chance is added raw as a fraction.
            if (summary.BonusDamage > 0)
            {
                elements.Add(new MagicEffect.ElementWithTarget(
                    new ConstantElement(summary.BonusDamage, AggregateType.AddFinal),
                    Stats.GreaterDamageBonus));
            }

            if (summary.BonusDefense > 0)
            {
                elements.Add(new MagicEffect.ElementWithTarget(
                    new ConstantElement(summary.BonusDefense, AggregateType.AddFinal),
                    Stats.DefenseFinal));
            }

            if (summary.BonusMaxHp > 0)
            {
                elements.Add(new MagicEffect.ElementWithTarget(
                    new ConstantElement(summary.BonusMaxHp, AggregateType.AddFinal),
                    Stats.MaximumHealth));
            }

            if (summary.BonusAttackSpeed > 0)
            {
                elements.Add(new MagicEffect.ElementWithTarget(
                    new ConstantElement(summary.BonusAttackSpeed, AggregateType.AddRaw),
                    Stats.AttackSpeedAny));
            }

            if (summary.CriticalChancePercent > 0f)
            {
                elements.Add(new MagicEffect.ElementWithTarget(
                    new ConstantElement(summary.CriticalChancePercent / 100f, AggregateType.AddRaw),
                    Stats.CriticalDamageChance));
            }

            // These conditions mirror HasAnyStatBonus, so the check only guards against an empty
            // element array.
            if (elements.Count > 0)
            {
                var buff = new MagicEffect(
                    BuffDuration,
                    BagBuffDefinition,
                    elements.ToArray());
                await player.MagicEffectList.AddEffectAsync(buff).ConfigureAwait(false);
            }
        }

        // Configured effects are looked up by number in the game configuration. For a duplicated
        // number the first definition is used, and unknown numbers are skipped.
        if (summary.GrantedEffectNumbers.Count > 0 && player.Attributes is not null)
        {
            var byNumber = player.GameContext.Configuration.MagicEffects
                .GroupBy(e => e.Number)
                .ToDictionary(g => g.Key, g => g.First());
            foreach (var effectNumber in summary.GrantedEffectNumbers)
            {
                if (!byNumber.TryGetValue(effectNumber, out var effectDef))
                {
                    continue;
                }

                // An effect that is already active is not added again but is marked as tracked, so
                // a later refresh disposes it once the bag stops granting it.
                if (player.MagicEffectList.ContainsEffect(effectNumber))
                {
                    tracked.Add(effectNumber);
                    continue;
                }

                // Only power-ups that have both a boost and a target attribute become elements. An
                // effect that yields none is skipped and not tracked.
                var elements = effectDef.PowerUpDefinitions
                    .Where(d => d.Boost is not null && d.TargetAttribute is not null)
                    .Select(d => new MagicEffect.ElementWithTarget(player.Attributes.CreateElement(d), d.TargetAttribute!))
                    .ToArray();

                if (elements.Length == 0)
                {
                    continue;
                }

                // Granted effects use the same seven-day duration as the merged buff.
                var granted = new MagicEffect(BuffDuration, effectDef, elements);
                await player.MagicEffectList.AddEffectAsync(granted).ConfigureAwait(false);
                tracked.Add(effectNumber);
            }
        }
    }

    /// <summary>
    /// The store is reused for the lifetime of this instance, so FileName is read from
    /// Configuration only on first use.
    /// </summary>
    private TalismanStore GetStore()
    {
        if (_store is not null)
        {
            return _store;
        }

        var config = Configuration ?? new TalismanConfiguration();
        _store = TalismanStore.Open(config.FileName);
        return _store;
    }

    private async ValueTask<(bool Handled, bool Success)> ConsumeStatItemInternalAsync(Player player, Item item)
    {
        var character = player.SelectedCharacter;
        if (character is null || player.Attributes is null)
        {
            return (false, false);
        }

        var config = Configuration ?? new TalismanConfiguration();
        var store = GetStore();

        // Claims are keyed by the character id as a string, the same key that RecordGranted
        // updates below.
        string charKey = character.GetId().ToString();
        int currentClaimed = store.GetTotalClaimed(charKey);

        // Command counts only when the class defines BaseLeadership as increasable by the player.
        // A missing class or attribute gives false.
        bool allowsCommand = character.CharacterClass?.GetStatAttribute(RENVOLOR.GameLogic.Attributes.Stats.BaseLeadership)?.IncreasableByPlayer
            ?? false;

        var decision = TalismanEngine.EvaluateStatConsume(config, item, currentClaimed, allowsCommand);
        if (!decision.IsConfiguredConsumable)
        {
            return (false, false);
        }

        // The state check comes after the configuration match. A configured item used outside the
        // world is therefore reported as handled but unsuccessful, with no message shown.
        if (player.PlayerState.CurrentState != PlayerState.EnteredWorld)
        {
            return (true, false);
        }

        // Messages use the vi text when the culture's two-letter language code is vi; otherwise
        // they are in English.
        bool isVi = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);

        if (!decision.Allowed)
        {
            // cap_reached shows claimed versus cap, for example 1000/1000. The empty reason falls
            // through to the generic text.
            string denyMsg = decision.DenialReason switch
            {
                "cap_reached" => isVi
                    ? $"Nhân vật đã đạt giới hạn cộng điểm thêm từ vật phẩm ({currentClaimed:N0}/{decision.EffectiveCap:N0})."
                    : $"You have reached the extra stat consumable cap ({currentClaimed:N0}/{decision.EffectiveCap:N0}).",
                "no_command" => isVi
                    ? "Chủng tộc này không dùng chỉ số Mệnh Lệnh (Command)."
                    : "Your character class does not use the Command stat.",
                _ => isVi ? "Không thể sử dụng vật phẩm này." : "Cannot use this stat item.",
            };

            await player.ShowBlueMessageAsync(denyMsg).ConfigureAwait(false);
            return (Handled: true, Success: false);
        }

        // levelUpPoints maps to null, which sends the points to the character's free level-up
        // points instead of to a base attribute.
        AttributeDefinition? targetAttr = decision.TargetBucket switch
        {
            "str" => Stats.BaseStrength,
            "agi" => Stats.BaseAgility,
            "vit" => Stats.BaseVitality,
            "ene" => Stats.BaseEnergy,
            "cmd" => Stats.BaseLeadership,
            _ => null,
        };

        if (targetAttr is not null)
        {
            player.Attributes[targetAttr] += decision.PointsGranted;
            // The view receives the increase clamped to the ushort range.
            await player.InvokeViewPlugInAsync<IStatIncreaseResultPlugIn>(
                _ => _.StatIncreaseResultAsync(targetAttr, (ushort)Math.Min(decision.PointsGranted, ushort.MaxValue))).ConfigureAwait(false);
        }
        else
        {
            character.LevelUpPoints += decision.PointsGranted;
            await player.InvokeViewPlugInAsync<IUpdateCharacterStatsPlugIn>(
                _ => _.UpdateCharacterStatsAsync()).ConfigureAwait(false);
        }

        // Durability serves as the remaining use count. The decision has already refused zero, so
        // each successful use spends exactly one.
        if (item.Durability > 0)
        {
            item.Durability -= 1;
        }

        // The stored total is updated after the stat change and before the message, and the new
        // total is what the player sees. For example, 998 claimed plus 2 granted shows 1000/1000.
        int newTotal = store.RecordGranted(charKey, decision.TargetBucket, decision.PointsGranted);

        string itemName = isVi ? decision.DisplayNameVi : decision.DisplayNameEn;
        string bucketLabel = decision.TargetBucket switch
        {
            "str" => isVi ? "Sức Mạnh" : "Strength",
            "agi" => isVi ? "Nhanh Nhẹn" : "Agility",
            "vit" => isVi ? "Thể Lực" : "Vitality",
            "ene" => isVi ? "Năng Lượng" : "Energy",
            "cmd" => isVi ? "Mệnh Lệnh" : "Command",
            _ => isVi ? "điểm tiềm năng" : "Level-Up Points",
        };

        await player.ShowBlueMessageAsync(isVi
            ? $"[{itemName}] +{decision.PointsGranted:N0} {bucketLabel} (Tổng thưởng: {newTotal:N0}/{decision.EffectiveCap:N0})."
            : $"[{itemName}] +{decision.PointsGranted:N0} {bucketLabel} (Total bonus: {newTotal:N0}/{decision.EffectiveCap:N0})."
        ).ConfigureAwait(false);

        return (true, true);
    }
}
