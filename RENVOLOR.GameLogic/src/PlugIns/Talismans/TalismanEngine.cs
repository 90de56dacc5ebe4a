/*
 * Holds the calculations and changes no player state. EvaluateBagBonuses folds the configured
 * talisman rules over the bag slots of an inventory into a TalismanBagSummary. EvaluateStatConsume
 * checks one item against the stat consumable rules and the points already claimed, and returns a
 * StatConsumeDecision. Callers read the claimed total from storage and apply the decision
 * themselves. NormalizeBucket maps free-form bucket labels to the short keys that the decision and
 * the plug-in switch on.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.GameLogic.PlugIns.Talismans;

/// <summary>
/// Evaluates bonuses from Talisman / Figurine items held in the main inventory bag
/// and computes whether a stat consumable can still grant level-up points.
/// </summary>
public static class TalismanEngine
{
    public static TalismanBagSummary EvaluateBagBonuses(IEnumerable<Item> inventoryItems, TalismanConfiguration config)
    {
        ArgumentNullException.ThrowIfNull(inventoryItems);
        ArgumentNullException.ThrowIfNull(config);

        // With no rules, an all-zero summary is returned without scanning the inventory.
        var talismanRules = config.Talismans ?? new();
        if (talismanRules.Count == 0)
        {
            return new TalismanBagSummary(0, 0, 0, 0, 0, 0, 0, 0, Array.Empty<short>());
        }

        // Only bag slots count. Equipped slots below EquippableSlotsCount, store slots from
        // FirstStoreItemSlotIndex upward, and items without a definition are excluded.
        var bagItems = inventoryItems
            .Where(i => i.Definition != null && i.ItemSlot >= InventoryConstants.EquippableSlotsCount && i.ItemSlot < InventoryConstants.FirstStoreItemSlotIndex)
            .ToList();

        int count = 0;
        float bonusExpPercent = 0f;
        float bonusZenPercent = 0f;
        int bonusDamage = 0;
        int bonusDefense = 0;
        int bonusMaxHp = 0;
        int bonusAttackSpeed = 0;
        float criticalChancePercent = 0f;
        var grantedEffects = new List<short>();

        foreach (var rule in talismanRules)
        {
            // Each rule is matched on its own, so an item that fits two rules feeds both. A null
            // MinItemLevel accepts any level.
            var matches = bagItems
                .Where(i => i.Definition.Group == rule.ItemGroup
                            && i.Definition.Number == rule.ItemNumber
                            && (rule.MinItemLevel is null || i.Level >= rule.MinItemLevel.Value))
                .ToList();
            if (matches.Count == 0)
            {
                continue;
            }

            // Copies are limited by both the number of matching items and MaxStacks clamped to
            // 1..64. For example, 5 matches with MaxStacks 3 give 3. With StackCopies false, any
            // number of matches counts once.
            int copies = rule.StackCopies
                ? Math.Min(matches.Count, Math.Clamp(rule.MaxStacks, 1, 64))
                : 1;

            count += copies;
            // Negative configured bonuses are floored at zero, so a rule never subtracts. For
            // example, BonusExpPercent 2.5 with 3 copies adds 7.5.
            bonusExpPercent += Math.Max(0f, rule.BonusExpPercent) * copies;
            bonusZenPercent += Math.Max(0f, rule.BonusZenPercent) * copies;
            bonusDamage += Math.Max(0, rule.BonusDamage) * copies;
            bonusDefense += Math.Max(0, rule.BonusDefense) * copies;
            bonusMaxHp += Math.Max(0, rule.BonusMaxHp) * copies;
            bonusAttackSpeed += Math.Max(0, rule.BonusAttackSpeed) * copies;
            criticalChancePercent += Math.Max(0f, rule.CriticalChancePercent) * copies;

            // Effect numbers are kept once each, in rule order; zero and negative numbers are
            // ignored.
            if (rule.GrantedMagicEffectNumber is { } effectNumber && effectNumber > 0 && !grantedEffects.Contains(effectNumber))
            {
                grantedEffects.Add(effectNumber);
            }
        }

        return new TalismanBagSummary(
            count,
            bonusExpPercent,
            bonusZenPercent,
            bonusDamage,
            bonusDefense,
            bonusMaxHp,
            bonusAttackSpeed,
            criticalChancePercent,
            grantedEffects);
    }

    public static StatConsumeDecision EvaluateStatConsume(
        TalismanConfiguration config,
        Item item,
        int currentClaimed,
        bool allowsCommand)
    {
        ArgumentNullException.ThrowIfNull(config);
        ArgumentNullException.ThrowIfNull(item);

        // A default decision has IsConfiguredConsumable false, which tells the caller the item is
        // not a stat consumable at all.
        if (item.Definition is null)
        {
            return default;
        }

        // The first rule that matches both group and number wins; later duplicates are ignored.
        var rule = (config.StatConsumables ?? new()).FirstOrDefault(r =>
            r.ItemGroup == item.Definition.Group && r.ItemNumber == item.Definition.Number);

        if (rule is null)
        {
            return default;
        }

        string bucket = NormalizeBucket(rule.TargetBucket);
        // The English name falls back to the item definition name, then to "Stat Scroll". The vi
        // name falls back to the English one.
        string nameEn = string.IsNullOrWhiteSpace(rule.NameEn) ? item.Definition.Name.ToString() ?? "Stat Scroll" : rule.NameEn;
        string nameVi = string.IsNullOrWhiteSpace(rule.NameVi) ? nameEn : rule.NameVi;

        // A positive MaxCapOverride replaces GlobalStatPointsCap, and the result is at least 1.
        // For example, a null override with a global cap of 0 gives a cap of 1.
        int globalCap = Math.Max(1, rule.MaxCapOverride is > 0 ? rule.MaxCapOverride.Value : config.GlobalStatPointsCap);

        // Denials are checked in order: empty item, then a class without Command, then the cap.
        // Each denial still carries the cap and the names for the message.
        if (item.Durability <= 0)
        {
            return new StatConsumeDecision(true, false, "empty", 0, globalCap, bucket, nameEn, nameVi);
        }

        if (bucket == "cmd" && !allowsCommand)
        {
            return new StatConsumeDecision(true, false, "no_command", 0, globalCap, bucket, nameEn, nameVi);
        }

        // A negative claimed total counts as zero. For example, cap 1000 with 998 claimed leaves
        // 2.
        int remainingCap = Math.Max(0, globalCap - Math.Max(0, currentClaimed));
        if (remainingCap <= 0)
        {
            return new StatConsumeDecision(true, false, "cap_reached", 0, globalCap, bucket, nameEn, nameVi);
        }

        // A PointsPerUse below 1 becomes 1. The grant is then trimmed to what remains:
        // PointsPerUse 5 with 2 remaining grants 2.
        int requested = Math.Max(1, rule.PointsPerUse);
        int granted = Math.Min(requested, remainingCap);

        return new StatConsumeDecision(true, true, null, granted, globalCap, bucket, nameEn, nameVi);
    }

    /// <summary>
    /// Matching ignores case and surrounding whitespace. Null, empty and unknown labels all fall
    /// through to levelUpPoints.
    /// </summary>
    public static string NormalizeBucket(string bucket) => (bucket ?? string.Empty).Trim().ToLowerInvariant() switch
    {
        "str" or "strength" => "str",
        "agi" or "agility" => "agi",
        "vit" or "vitality" => "vit",
        "ene" or "energy" => "ene",
        "cmd" or "command" or "leadership" => "cmd",
        _ => "levelUpPoints",
    };
}
