/*
 * Static, stateless helpers for item-exchange and reward events. They count the stacked units a
 * player holds of one item definition, choose an affordable exchange tier, draw a weighted reward,
 * consume units across several item rows, deliver owed items and zen with rollback, and match the
 * current time against daily schedule slots. Counting, tier selection, reward picking and slot
 * matching only read their inputs. Consuming and delivering change the player's inventory and
 * persistence context and notify the client through view plug-ins.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.Timetable;
using RENVOLOR.GameLogic.Views.Inventory;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

public static class S6EventsEngine
{
    /// <summary>Total stacked durability units for a definition in storage.</summary>
    public static int CountStackedItems(IStorage? inventory, int group, short number)
    {
        if (inventory?.Items is null)
            return 0;
        // Each row counts as its durability rounded up, so a row at 2.3 gives 3 units. Rows at
        // durability 0 or below are ignored.
        return inventory.Items
            .Where(i => i.Definition is not null && i.Definition.Group == group && i.Definition.Number == number && i.Durability > 0)
            .Sum(i => System.Math.Max(0, (int)System.Math.Ceiling(i.Durability)));
    }

    /// <summary>Picks the exchange tier to run; <paramref name="requestedCount"/> = 0 means best affordable tier.</summary>
    public static S6ExchangeTier? SelectAffordableTier(IReadOnlyCollection<S6ExchangeTier> tiers, int availableCount, int requestedCount = 0)
    {
        if (tiers is null || tiers.Count == 0 || availableCount <= 0)
            return null;
        // With an explicit request, only a tier whose RequiredCount matches exactly is returned,
        // and only if it is affordable and has rewards. Otherwise the result is null; there is no
        // fallback to a smaller tier.
        if (requestedCount > 0)
            return tiers.FirstOrDefault(t => t.RequiredCount == requestedCount && availableCount >= t.RequiredCount && t.Rewards.Count > 0);
        // In best-affordable mode, tiers of 10, 20 and 50 with 35 units available yield the 20
        // tier.
        return tiers
            .Where(t => t.RequiredCount > 0 && availableCount >= t.RequiredCount && t.Rewards.Count > 0)
            .OrderByDescending(t => t.RequiredCount)
            .FirstOrDefault();
    }

    /// <summary>Weighted pick across entries; <paramref name="randomFraction"/> in [0, 1).</summary>
    public static S6ExchangeRewardEntry? PickWeightedReward(IReadOnlyList<S6ExchangeRewardEntry> rewards, double randomFraction)
    {
        if (rewards is null || rewards.Count == 0)
            return null;
        // Weights below 1 count as 1, so every entry keeps a chance and the total is never zero.
        var totalWeight = rewards.Sum(r => System.Math.Max(1, r.Weight));
        // The clamp keeps target strictly below totalWeight. With weights 1 and 3 (total 4) and a
        // fraction of 0.5, target is 2: acc becomes 1, then 4, so the second entry is returned.
        var target = System.Math.Clamp(randomFraction, 0, 0.999999999) * totalWeight;
        double acc = 0;
        foreach (var entry in rewards)
        {
            acc += System.Math.Max(1, entry.Weight);
            if (target < acc)
                return entry;
        }
        // Reached only if floating-point rounding lets target reach the sum.
        return rewards[^1];
    }

    /// <summary>Consume <paramref name="requiredCount"/> stacked units; multiple item rows allowed.</summary>
    public static async ValueTask<bool> TryConsumeStackedItemsAsync(Player player, int group, short number, int requiredCount)
    {
        var inventory = player.Inventory;
        if (inventory is null || requiredCount <= 0)
            return false;
        // Checking the total first means nothing is changed when the full amount cannot be paid.
        if (CountStackedItems(inventory, group, number) < requiredCount)
            return false;

        // Rows with the lowest durability are used first, so partial stacks are emptied and
        // removed before fuller ones.
        var candidates = inventory.Items
            .Where(i => i.Definition is not null && i.Definition.Group == group && i.Definition.Number == number && i.Durability > 0)
            .OrderBy(i => i.Durability)
            .ToList();

        var remaining = requiredCount;
        foreach (var item in candidates)
        {
            if (remaining <= 0)
                break;
            var units = System.Math.Max(0, (int)System.Math.Ceiling(item.Durability));
            if (units <= 0)
                continue;
            var take = System.Math.Min(units, remaining);
            // Whole units are subtracted, so a row at 2.3 that gives 3 units drops to -0.7 and is
            // removed below.
            item.Durability -= take;
            remaining -= take;
            if (item.Durability <= 0.0001)
            {
                // The slot is read before removal because the client notification needs the slot
                // the item occupied.
                var slot = item.ItemSlot;
                await inventory.RemoveItemAsync(item).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
                await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(slot)).ConfigureAwait(false);
            }
            else
            {
                await player.InvokeViewPlugInAsync<IItemDurabilityChangedPlugIn>(p => p.ItemDurabilityChangedAsync(item, showDurability: true))
                    .ConfigureAwait(false);
            }
        }

        // Given the earlier total check, the loop normally takes every required unit.
        return remaining == 0;
    }

    /// <summary>Deliver queued rewards to <paramref name="player"/>; returns false and rolls back if the inventory is full.</summary>
    public static async ValueTask<bool> TryDeliverGoodsAsync(Player player, S6EventsOwedReward reward)
    {
        var inventory = player.Inventory;
        if (inventory is null)
            return false;
        // Collects the items added so far so that a later failure can remove and delete them.
        var added = new System.Collections.Generic.List<Item>();

        // A negative ItemGroup (the default -1) means the reward carries no item.
        if (reward.ItemGroup >= 0 && reward.ItemCount > 0)
        {
            // If no matching definition exists, the item part is skipped and only the zen is paid.
            var definition = player.GameContext.Configuration.Items.FirstOrDefault(d => d.Group == reward.ItemGroup && d.Number == reward.ItemNumber);
            if (definition is not null)
            {
                var level = System.Math.Min(reward.ItemLevel, definition.MaximumItemLevel);
                // Between 1 and 20 items are created per reward.
                var count = System.Math.Clamp(reward.ItemCount, 1, 20);
                for (var i = 0; i < count; i++)
                {
                    var persisted = player.PersistenceContext.CreateNew<Item>();
                    persisted.Definition = definition;
                    persisted.Level = level;
                    // Stackable items are created at durability 1, one unit per row.
                    persisted.Durability = persisted.IsStackable() ? 1 : persisted.GetMaximumDurabilityOfOnePiece();
                    // If there is no free slot or adding fails, the new item is detached and every
                    // earlier item from this reward is removed and deleted.
                    if (inventory.CheckInvSpace(persisted) is not { } slot || !await inventory.AddItemAsync(slot, persisted).ConfigureAwait(false))
                    {
                        player.PersistenceContext.Detach(persisted);
                        async ValueTask Rollback()
                        {
                            foreach (var back in added)
                            {
                                await inventory.RemoveItemAsync(back).ConfigureAwait(false);
                                await player.PersistenceContext.DeleteAsync(back).ConfigureAwait(false);
                            }
                        }

                        await Rollback().ConfigureAwait(false);
                        return false;
                    }

                    added.Add(persisted);
                }
            }
        }

        // Zen is capped at int.MaxValue. If the money cannot be added, the items already placed
        // are rolled back.
        if (reward.Zen > 0 && !player.TryAddMoney((int)System.Math.Min(int.MaxValue, reward.Zen)))
        {
            foreach (var back in added)
            {
                await inventory.RemoveItemAsync(back).ConfigureAwait(false);
                await player.PersistenceContext.DeleteAsync(back).ConfigureAwait(false);
            }

            return false;
        }

        // The client is told about new items and money only after every part has succeeded, so
        // rolled-back items are never shown.
        foreach (var item in added)
            await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);
        if (reward.Zen > 0)
            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);

        return true;
    }

    /// <summary>When UTC instant falls on a configured daily HH:mm in <paramref name="timeZoneId"/>, returns slot key.</summary>
    public static string? ResolveDueScheduleSlot(System.Collections.Generic.IEnumerable<string>? dailyTimes, string timeZoneId, System.DateTime utcNow)
    {
        if (dailyTimes is null)
            return null;
        var tz = TimetableEngine.ResolveTimeZone(timeZoneId);
        var local = System.TimeZoneInfo.ConvertTimeFromUtc(System.DateTime.SpecifyKind(utcNow, System.DateTimeKind.Utc), tz);
        // Matching is per minute: every utcNow within the same local minute yields the same key.
        var minuteKey = local.ToString("HH:mm", CultureInfo.InvariantCulture);
        foreach (var raw in dailyTimes)
        {
            // Entries that are null or do not parse as hours:minutes are skipped.
            if (!System.TimeSpan.TryParseExact(raw?.Trim(), @"hh\:mm", CultureInfo.InvariantCulture, out var parsed))
                continue;
            // The parsed time is rebuilt as zero-padded HH:mm so it compares equal to the
            // formatted local minute.
            var canon = $"{parsed.Hours:D2}:{parsed.Minutes:D2}";
            if (string.Equals(canon, minuteKey, System.StringComparison.Ordinal))
                return local.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        return null;
    }
}
