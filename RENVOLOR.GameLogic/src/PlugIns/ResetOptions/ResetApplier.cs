using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.ResetOptions;

/// <summary>
/// Shared helpers that perform a one-click reset, usable by both the online and offline drivers.
/// </summary>
public static class ResetApplier
{
    /// <summary>
    /// Whether an item outside the equipped slots satisfies one material requirement.
    /// </summary>
    public static bool Matches(Item item, ResetItemCost cost) =>
        item.ItemSlot > InventoryConstants.LastEquippableItemSlotIndex &&
        item.Definition is { } def &&
        def.Group == cost.Group &&
        def.Number == cost.Number &&
        item.Level >= cost.MinimumLevel;

    /// <summary>
    /// Each item is tested on its own, so one item can count toward several requirements here.
    /// PickItems does not allow that.
    /// </summary>
    public static int Count(IEnumerable<Item> items, ResetItemCost cost) =>
        items.Count(i => Matches(i, cost));

    /// <summary>
    /// Pick exactly the required materials. An item that could serve more than one requirement
    /// is never counted twice. Returns null when the whole set cannot be met, so nothing is taken
    /// unless the reset will actually happen.
    /// </summary>
    public static List<Item>? PickItems(IEnumerable<Item> items, ResetPlan plan)
    {
        // The source is enumerated once. Every requirement then scans the same snapshot.
        var pool = items.ToList();
        var picked = new List<Item>();
        foreach (var cost in plan.Items)
        {
            // Requirements are filled in plan order, taking the first matches. An item taken by an
            // earlier requirement is skipped, even if a later requirement also needed it.
            var matching = pool
                .Where(i => Matches(i, cost) && !picked.Contains(i))
                .Take(cost.Count)
                .ToList();
            // A shortfall on any requirement returns before the caller removes anything. This
            // method itself never removes items.
            if (matching.Count < cost.Count)
                return null;
            picked.AddRange(matching);
        }
        return picked;
    }

    /// <summary>The account's balance of every coin type.</summary>
    public static IReadOnlyDictionary<CashShopCoinType, int> CoinsOf(Account account) =>
        Enum.GetValues<CashShopCoinType>().Distinct().ToDictionary(type => type, account.GetCashShopCoins);

    /// <summary>
    /// Validate and debit the plan's coins from one account. No coin is debited
    /// unless the account can pay the whole plan.
    /// </summary>
    public static bool TryTakeCoins(Account account, ResetPlan plan)
    {
        // Every coin is checked before any is debited, so a shortfall on a later coin cannot leave
        // earlier coins already charged.
        if (plan.Coins.Any(c => account.GetCashShopCoins(c.CoinType) < c.Amount))
            return false;
        foreach (var cost in plan.Coins)
            account.SetCashShopCoins(cost.CoinType, account.GetCashShopCoins(cost.CoinType) - cost.Amount);
        return true;
    }

    /// <summary>
    /// The reset itself: resets set to <see cref="ResetPlan.ResetsAfter"/>, level back to
    /// <see cref="ResetPlan.LevelAfter"/>, experience cleared, and the level-up points rewritten.
    /// <para>When the plan clears stats, every increasable stat returns to its class base.
    /// <c>keepBuild</c> then spreads the available points back into the player's former build in
    /// proportion to what each stat held, capped at each stat's own maximum.</para>
    /// </summary>
    public static void Apply(
        Character character,
        ResetPlan plan,
        bool keepBuild,
        Func<AttributeDefinition, float> get,
        Action<AttributeDefinition, float> set)
    {
        set(Stats.Resets, plan.ResetsAfter);
        set(Stats.Level, plan.LevelAfter);
        character.Experience = 0;

        var refund = new List<(StatAttributeDefinition Entry, int Invested)>();
        if (plan.ClearStats)
        {
            // Snapshot each stat's investment before clearing it.
            foreach (var stat in IncreasableStats(character))
            {
                // The value is truncated to an int. A stat sitting below its base refunds zero,
                // never a negative amount.
                var current = (int)get(stat.Attribute);
                refund.Add((stat, Math.Max(0, current - (int)stat.BaseValue)));
                set(stat.Attribute, stat.BaseValue);
            }
        }

        // The investments captured above are not credited here. The point pool comes only from the
        // plan's points mode.
        switch (plan.PointsMode)
        {
            case ResetPointsMode.Total:     character.LevelUpPoints = Math.Max(0, plan.Points); break;
            // The sum is done in long and capped at int.MaxValue, so adding to a large pool cannot
            // wrap negative.
            case ResetPointsMode.Add:       character.LevelUpPoints = (int)Math.Min((long)character.LevelUpPoints + Math.Max(0, plan.Points), int.MaxValue); break;
            default:                        break;   // None: the character keeps what they had
        }

        var totalRefund = refund.Sum(i => (long)i.Invested);
        // Nothing is spread when the build is not kept, when stats were not cleared (refund
        // empty), or when the pool is empty.
        if (!keepBuild || totalRefund <= 0 || character.LevelUpPoints <= 0)
            return;

        // Drain the pool into the build in proportion to what each stat held, clamped to its own
        // ceiling. A stat without a maximum takes its full share.
        var available = character.LevelUpPoints;
        var spent = 0;
        foreach (var (entry, invested) in refund)
        {
            // For example, 100 points over three stats that held 1 each gives shares of 33.
            // Flooring means the shares never exceed the pool. The long product keeps available
            // times invested from overflowing.
            var share = (int)((long)available * invested / totalRefund);
            // This is the room above base. A maximum below base gives a negative value, which the
            // next line turns into zero.
            var max = entry.Attribute.MaximumValue is { } limit
                ? (int)limit - (int)entry.BaseValue
                : int.MaxValue;
            share = Math.Clamp(share, 0, Math.Max(0, max));
            if (share <= 0)
                continue;
            set(entry.Attribute, entry.BaseValue + share);
            spent += share;
        }
        // Points lost to flooring or to capped stats stay free, like the 1 left over in the
        // example above.
        character.LevelUpPoints = available - spent;
    }

    /// <summary>
    /// Return every increasable stat to its class base, crediting the investment back as
    /// level-up points. Returns the number of points refunded.
    /// </summary>
    public static int ClearStats(
        Character character,
        Func<AttributeDefinition, float> get,
        Action<AttributeDefinition, float> set)
    {
        long refunded = 0;
        foreach (var stat in IncreasableStats(character))
        {
            refunded += Math.Max(0, (int)get(stat.Attribute) - (int)stat.BaseValue);
            set(stat.Attribute, stat.BaseValue);
        }
        // The sum is in long because refunded is long, and it is capped so the points cannot wrap.
        character.LevelUpPoints = (int)Math.Min(character.LevelUpPoints + refunded, int.MaxValue);
        return (int)Math.Min(refunded, int.MaxValue);
    }

    /// <summary>Total master points the character has poured into skills.</summary>
    public static int CountSpentMasterPoints(Character character)
    {
        // Each master skill level counts as one point. Negative levels count as zero.
        return character.LearnedSkills
            .Where(s => s.Skill?.MasterDefinition is not null)
            .Sum(s => Math.Max(0, s.Level));
    }

    /// <summary>
    /// Refund every master skill to <c>MasterLevelUpPoints</c> offline, removing the learned
    /// entries and deleting them from the context.
    /// </summary>
    public static async ValueTask<int> ClearMasterSkillsOfflineAsync(Character character, IContext context)
    {
        // A copied list, because the loop below removes entries from LearnedSkills.
        var master = character.LearnedSkills.Where(s => s.Skill?.MasterDefinition is not null).ToList();
        if (master.Count == 0)
            return 0;

        var refunded = master.Sum(e => Math.Max(0, e.Level));
        foreach (var entry in master)
        {
            character.LearnedSkills.Remove(entry);
            // The entry is removed from the character and from the context, so it does not
            // persist.
            await context.DeleteAsync(entry).ConfigureAwait(false);
        }
        character.MasterLevelUpPoints =
            (int)Math.Min((long)character.MasterLevelUpPoints + refunded, int.MaxValue);
        return refunded;
    }

    /// <summary>Reconstitute a master tree captured before the reset wiped it offline.</summary>
    public static void RestoreMasterSkillsOffline(
        Character character,
        IContext context,
        IEnumerable<(Skill Skill, int Level)> skills,
        int masterPoints)
    {
        foreach (var (skill, level) in skills)
        {
            var entry = context.CreateNew<SkillEntry>();
            entry.Skill = skill;
            entry.Level = level;
            character.LearnedSkills.Add(entry);
        }
        // The stored count replaces the current master points; it is not added to them.
        character.MasterLevelUpPoints = masterPoints;
    }

    /// <summary>The stats the player can actually grow: this class's own allocations, not the shared attribute list.</summary>
    public static IEnumerable<StatAttributeDefinition> IncreasableStats(Character character)
        => character.CharacterClass?.StatAttributes.Where(s => s.IncreasableByPlayer && s.Attribute is not null)
            ?? Enumerable.Empty<StatAttributeDefinition>();

    /// <summary>
    /// The points-file key of a stat: <c>str/agi/vit/ene/cmd</c> for the five base stats,
    /// null for anything else.
    /// </summary>
    public static string? StatKey(AttributeDefinition attribute)
    {
        // Attributes are matched by Id, not by reference.
        if (attribute.Id == Stats.BaseStrength.Id) return "str";
        if (attribute.Id == Stats.BaseAgility.Id) return "agi";
        if (attribute.Id == Stats.BaseVitality.Id) return "vit";
        if (attribute.Id == Stats.BaseEnergy.Id) return "ene";
        if (attribute.Id == Stats.BaseLeadership.Id) return "cmd";
        return null;
    }
}
