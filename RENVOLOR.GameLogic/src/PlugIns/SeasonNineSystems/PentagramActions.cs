using RENVOLOR.Persistence;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Views.Inventory;
using Microsoft.Extensions.Logging;


namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

/// <summary>
/// Actions of the pentagram system. A pentagram worn in its own equipment slot carries errtel
/// gems in its slots. Equipping, unequipping and socketing are free. Removing a gem, raising
/// its option levels and ranking it up cost zen, succeed by chance and need the mix place.
/// </summary>
public static class PentagramActions
{
    /// <summary>The random draw used to roll success chances and to pick the new option of a
    /// rank up.</summary>
    internal static Func<int, int> NextRandom { get; set; } = static (int max) => Rand.NextInt(0, max);

    /// <summary>Equips the pentagram from bag <paramref name="bagSlot"/> into the pentagram
    /// slot, sockets and all — a free, instant action.</summary>
    public static ValueTask<PentagramActionResult> EquipAsync(Player player, byte bagSlot)
    {
        return player.RunPersistenceExclusiveAsync(async () =>
        {
            if (Configuration(player) is null)
                return PentagramActionResult.Disabled;

            var item = player.Inventory?.GetItem(bagSlot);
            // Slots below EquippableSlotsCount are worn equipment. Only items in the bag are
            // taken.
            if (item is null || bagSlot < InventoryConstants.EquippableSlotsCount
                || !Pentagram.IsPentagram(item.Definition))
                return PentagramActionResult.InvalidItem;

            // Only one pentagram can be worn at a time.
            if (Pentagram.Worn(player) is not null)
                return PentagramActionResult.Occupied;

            await player.Inventory!.RemoveItemAsync(item).ConfigureAwait(false);
            // The slot is set before the item joins the character's items, so it is listed as worn
            // in the pentagram slot.
            item.ItemSlot = InventoryConstants.PentagramSlot;
            player.SelectedCharacter!.Inventory.Items.Add(item);

            if (!await SaveAsync(player).ConfigureAwait(false))
            {
                // The rollback runs in reverse order: out of the character's items, back into the
                // original bag slot.
                player.SelectedCharacter.Inventory.Items.Remove(item);
                await player.Inventory.AddItemAsync(bagSlot, item).ConfigureAwait(false);
                return PentagramActionResult.SaveFailed;
            }

            // The client hears of the change only after it has been saved.
            await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(bagSlot))
                .ConfigureAwait(false);
            return PentagramActionResult.Ok;
        });
    }

    /// <summary>Unequips the worn pentagram back into a free bag room, gems and sockets kept —
    /// a free, instant action.</summary>
    public static ValueTask<PentagramActionResult> UnequipAsync(Player player)
    {
        return player.RunPersistenceExclusiveAsync(async () =>
        {
            var pentagram = Pentagram.Worn(player);
            if (pentagram is null)
                return PentagramActionResult.Empty;

            var bagSlot = player.Inventory?.CheckInvSpace(pentagram);
            if (bagSlot is null)
                return PentagramActionResult.BagFull;

            // The pentagram leaves the worn list before the bag takes it. If the bag refuses, it
            // is put back as worn.
            player.SelectedCharacter!.Inventory.Items.Remove(pentagram);

            if (!await player.Inventory!.AddItemAsync(bagSlot.Value, pentagram).ConfigureAwait(false))
            {
                pentagram.ItemSlot = InventoryConstants.PentagramSlot;
                player.SelectedCharacter.Inventory.Items.Add(pentagram);
                return PentagramActionResult.BagFull;
            }

            if (!await SaveAsync(player).ConfigureAwait(false))
            {
                // A failed save takes the pentagram out of the bag again and restores it to the
                // pentagram slot.
                await player.Inventory.RemoveItemAsync(pentagram).ConfigureAwait(false);
                pentagram.ItemSlot = InventoryConstants.PentagramSlot;
                player.SelectedCharacter.Inventory.Items.Add(pentagram);
                return PentagramActionResult.SaveFailed;
            }

            await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(pentagram))
                .ConfigureAwait(false);
            return PentagramActionResult.Ok;
        });
    }

    /// <summary>Sockets the errtel gem from bag <paramref name="errtelBagSlot"/> into the set
    /// slot <paramref name="slotIndex"/> of the worn pentagram. The gem has to match the
    /// pentagram's element, the slot has to be usable and empty.</summary>
    public static ValueTask<PentagramActionResult> AttachErrtelAsync(
        Player player, byte errtelBagSlot, int slotIndex)
    {
        return player.RunPersistenceExclusiveAsync(async () =>
        {
            if (Configuration(player) is not { } configuration)
                return PentagramActionResult.Disabled;

            var pentagram = Pentagram.Worn(player);
            if (pentagram is null)
                return PentagramActionResult.Empty;

            var errtel = player.Inventory?.GetItem(errtelBagSlot);
            if (errtel is null
                || errtelBagSlot < InventoryConstants.EquippableSlotsCount
                || !Pentagram.IsErrtel(errtel.Definition)
                || slotIndex < 0 || slotIndex >= Pentagram.UsableSlots(configuration, pentagram.Definition))
                return PentagramActionResult.InvalidItem;

            var slots = Pentagram.ReadSlots(pentagram);
            if (slots[slotIndex] is not null)
                return PentagramActionResult.Occupied;

            var info = Pentagram.ReadErrtel(errtel);
            // Gem and pentagram must share the element. The slot position does not matter.
            if ((int)info.Element != pentagram.PentagramElement)
                return PentagramActionResult.ElementMismatch;

            // This snapshot is what the rollback restores, since WriteSlots rewrites the pentagram
            // in place.
            var before = pentagram.PentagramErrtels;
            slots[slotIndex] = info;
            Pentagram.WriteSlots(pentagram, slots);

            await player.Inventory!.RemoveItemAsync(errtel).ConfigureAwait(false);
            // The gem's own entity is deleted. From here on it lives only as data inside the
            // pentagram's slots.
            await player.PersistenceContext!.DeleteAsync(errtel).ConfigureAwait(false);

            if (!await SaveAsync(player).ConfigureAwait(false))
            {
                pentagram.PentagramErrtels = before;
                // The gem was passed to DeleteAsync, so a new entity takes over its values and
                // goes back into the bag slot it came from.
                var restored = player.PersistenceContext.CreateNew<Item>();
                restored.AssignValues(errtel);
                await player.Inventory.AddItemAsync(errtelBagSlot, restored).ConfigureAwait(false);
                return PentagramActionResult.SaveFailed;
            }

            await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(errtelBagSlot))
                .ConfigureAwait(false);
            return PentagramActionResult.Ok;
        });
    }

    /// <summary>Removes the gem in the set slot <paramref name="slotIndex"/> of the worn
    /// pentagram for zen. The gem comes back into the bag by the success chance, else it
    /// breaks; the slot is emptied and the zen is due either way.</summary>
    /// <param name="expectedTerms">The token the client last read off the pentagram; when set
    /// and stale, nothing happens.</param>
    public static ValueTask<PentagramActionResult> RemoveErrtelAsync(
        Player player, int slotIndex, uint? expectedTerms = null)
    {
        return player.RunPersistenceExclusiveAsync(async () =>
        {
            if (Configuration(player) is not { } configuration)
                return PentagramActionResult.Disabled;

            var pentagram = Pentagram.Worn(player);
            // The bound is the fixed count of five slots rather than UsableSlots, unlike
            // socketing.
            if (pentagram is null || slotIndex < 0 || slotIndex >= 5)
                return PentagramActionResult.Empty;

            var slots = Pentagram.ReadSlots(pentagram);
            var info = slots[slotIndex];
            if (info is null)
                return PentagramActionResult.Empty;

            if (!AtMixPlace(player, configuration))
                return PentagramActionResult.WrongPlace;

            var terms = PentagramData.ExtractTerms(configuration, slotIndex, info);
            // The token is checked against freshly computed terms before the zen check. A client
            // that showed other costs or rates gets TermsChanged and is not charged.
            if (expectedTerms is { } expected && expected != terms.Token)
                return PentagramActionResult.TermsChanged;

            var zen = terms.Zen;
            if (player.Money < zen)
                return PentagramActionResult.NotEnoughZen;

            var definition = player.GameContext!.Configuration.Items.FirstOrDefault(
                d => d.Group == 12 && d.Number == info.Number);
            if (definition is null)
                return PentagramActionResult.InvalidItem;

            // A new gem entity is built from the slot data, with the definition looked up by group
            // 12 and the stored number.
            var errtel = player.PersistenceContext!.CreateNew<Item>();
            errtel.Definition = definition;
            errtel.Durability = 1;
            Pentagram.WriteErrtel(errtel, info);

            // The gem needs its bag room before anything is charged.
            if (player.Inventory?.CheckInvSpace(errtel) is not { } bagSlot)
            {
                // With no bag room the created entity is dropped and nothing is charged.
                await player.PersistenceContext.DeleteAsync(errtel).ConfigureAwait(false);
                return PentagramActionResult.BagFull;
            }

            // The draw runs up to 10000, so SuccessRate is on a scale of hundredths of a percent.
            // A rate of 7500 wins three draws in four.
            var intact = NextRandom(10000) < terms.SuccessRate;
            // An intact gem has to enter the bag before the slot is emptied or zen is taken. If
            // that fails, nothing has been changed yet apart from the new entity.
            if (intact && !await player.Inventory.AddItemAsync(bagSlot, errtel).ConfigureAwait(false))
            {
                await player.PersistenceContext.DeleteAsync(errtel).ConfigureAwait(false);
                return PentagramActionResult.BagFull;
            }

            // A broken gem never enters the bag, so its freshly created entity is dropped.
            if (!intact)
                await player.PersistenceContext.DeleteAsync(errtel).ConfigureAwait(false);

            // PentagramErrtels holds all slots. Restoring this value undoes WriteSlots.
            var before = pentagram.PentagramErrtels;
            slots[slotIndex] = null;
            Pentagram.WriteSlots(pentagram, slots);
            // The money check above means this removal is expected to succeed, so its result is
            // not checked.
            player.TryRemoveMoney(zen);

            // On a failed save, every in-memory change is undone: slots, zen and the gem in the
            // bag.
            if (!await SaveAsync(player).ConfigureAwait(false))
            {
                pentagram.PentagramErrtels = before;
                player.TryAddMoney(zen);
                // Only an intact gem went into the bag. Taking it out and deleting it puts the
                // pentagram's slot back as the only home of that gem.
                if (intact)
                {
                    await player.Inventory.RemoveItemAsync(errtel).ConfigureAwait(false);
                    await player.PersistenceContext.DeleteAsync(errtel).ConfigureAwait(false);
                }
                return PentagramActionResult.SaveFailed;
            }

            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
            // Zen was still spent on a break. The client gets the money update but no new item.
            if (!intact)
                return PentagramActionResult.Broken;

            await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(errtel))
                .ConfigureAwait(false);
            return PentagramActionResult.Ok;
        });
    }

    /// <summary>Raises the errtel gem in bag <paramref name="bagSlot"/> by one level: every
    /// option level +1, capped at 10. Zen is charged for every raise, success or not; a
    /// failure keeps the gem and its levels.</summary>
    /// <param name="expectedTerms">The token the client last read off the gem; when set and
    /// stale, nothing happens.</param>
    public static ValueTask<PentagramActionResult> LevelUpErrtelAsync(
        Player player, byte bagSlot, uint? expectedTerms = null)
    {
        return player.RunPersistenceExclusiveAsync(async () =>
        {
            if (Configuration(player) is not { } configuration)
                return PentagramActionResult.Disabled;

            var errtel = player.Inventory?.GetItem(bagSlot);
            if (errtel is null || bagSlot < InventoryConstants.EquippableSlotsCount
                || !Pentagram.IsErrtel(errtel.Definition))
                return PentagramActionResult.InvalidItem;

            if (!AtMixPlace(player, configuration))
                return PentagramActionResult.WrongPlace;

            var info = Pentagram.ReadErrtel(errtel);
            // No terms means the gem can't be raised any further.
            if (PentagramData.LevelUpTerms(configuration, bagSlot, info) is not { } terms)
                return PentagramActionResult.MaximumReached;

            if (expectedTerms is { } expected && expected != terms.Token)
                return PentagramActionResult.TermsChanged;

            var zen = terms.Zen;
            if (player.Money < zen)
                return PentagramActionResult.NotEnoughZen;

            var success = NextRandom(10000) < terms.SuccessRate;
            if (success)
            {
                var before = errtel.PentagramErrtels;
                // Every option goes up by one, capped at 10. Levels 9 and 10 both end at 10.
                Pentagram.WriteErrtel(errtel, info with
                {
                    Options = [.. info.Options.Select(o =>
                        ((int Index, byte Level))(o.OptionIndex, (byte)Math.Min(
                            10, o.Level + 1)))],
                });
                player.TryRemoveMoney(zen);

                if (!await SaveAsync(player).ConfigureAwait(false))
                {
                    errtel.PentagramErrtels = before;
                    player.TryAddMoney(zen);
                    return PentagramActionResult.SaveFailed;
                }
            }
            else
            {
                // A failed raise still costs zen, and it is saved just like a success.
                player.TryRemoveMoney(zen);
                if (!await SaveAsync(player).ConfigureAwait(false))
                {
                    player.TryAddMoney(zen);
                    return PentagramActionResult.SaveFailed;
                }
            }

            // The zen is charged either way.
            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
            return success ? PentagramActionResult.Ok : PentagramActionResult.Failed;
        });
    }

    /// <summary>Fuses the errtel gem in bag <paramref name="secondBagSlot"/> into the one in
    /// bag <paramref name="bagSlot"/> — both of the same item, element and option count. On
    /// success the first gains one more option, picked by rate, at level 0; on failure it
    /// stays as it was. The second is always consumed and the zen is due either way.</summary>
    /// <param name="expectedTerms">The token the client last read off the items; when set and
    /// stale, nothing happens.</param>
    public static ValueTask<PentagramActionResult> RankUpErrtelAsync(
        Player player, byte bagSlot, byte secondBagSlot, uint? expectedTerms = null)
    {
        return player.RunPersistenceExclusiveAsync(async () =>
        {
            if (Configuration(player) is not { } configuration)
                return PentagramActionResult.Disabled;

            // One slot for both gems would fuse a gem with itself.
            if (bagSlot == secondBagSlot)
                return PentagramActionResult.InvalidItem;

            var errtel = player.Inventory?.GetItem(bagSlot);
            if (errtel is null || bagSlot < InventoryConstants.EquippableSlotsCount
                || !Pentagram.IsErrtel(errtel.Definition))
                return PentagramActionResult.InvalidItem;

            var fodder = player.Inventory!.GetItem(secondBagSlot);
            // Matching the first gem's definition also makes the second one an errtel.
            if (fodder is null || fodder.Definition != errtel.Definition
                || secondBagSlot < InventoryConstants.EquippableSlotsCount)
                return PentagramActionResult.InvalidItem;

            if (!AtMixPlace(player, configuration))
                return PentagramActionResult.WrongPlace;

            var info = Pentagram.ReadErrtel(errtel);
            var second = Pentagram.ReadErrtel(fodder);
            // Both gems need the same element and the same option count. Otherwise the result is
            // ElementMismatch rather than InvalidItem.
            if (second.Element != info.Element || second.Options.Count != info.Options.Count)
                return PentagramActionResult.ElementMismatch;

            // Candidates come from the gem as it is before fusing.
            var candidates = PentagramData.RankUpCandidates(configuration, info);
            if (PentagramData.RankUpTerms(configuration, bagSlot, info, secondBagSlot, second)
                    is not { } terms)
                return PentagramActionResult.MaximumReached;

            if (expectedTerms is { } expected && expected != terms.Token)
                return PentagramActionResult.TermsChanged;

            var zen = terms.Zen;
            if (player.Money < zen)
                return PentagramActionResult.NotEnoughZen;

            // On success the new option is picked among the candidates, weighted by their rates.
            var success = NextRandom(10000) < terms.SuccessRate;
            // The snapshot is taken on both paths because the rollback below restores it whether
            // or not an option was added.
            var before = errtel.PentagramErrtels;
            if (success)
            {
                // Weighted pick among the candidates: the draw falls below their summed rates, and
                // each candidate's rate is subtracted until the draw fits. With rates 50, 30 and
                // 20, a draw of 65 skips the first (65 - 50 = 15) and lands on the second. The
                // last candidate is the fallback.
                var total = NextRandom(candidates.Sum(c => c.Rate));
                var chosen = candidates[^1];
                foreach (var candidate in candidates)
                {
                    if (total < candidate.Rate)
                    {
                        chosen = candidate;
                        break;
                    }

                    total -= candidate.Rate;
                }

                Pentagram.WriteErrtel(errtel, info with
                {
                    Options = [.. info.Options, (chosen.Index, 0)],
                });
            }

            // The second gem is consumed and the zen is charged either way.
            var secondSlot = fodder.ItemSlot;
            await player.Inventory.RemoveItemAsync(fodder).ConfigureAwait(false);
            await player.PersistenceContext!.DeleteAsync(fodder).ConfigureAwait(false);
            player.TryRemoveMoney(zen);

            if (!await SaveAsync(player).ConfigureAwait(false))
            {
                errtel.PentagramErrtels = before;
                player.TryAddMoney(zen);
                // The consumed gem was deleted, so a new entity takes over its values and returns
                // to the slot it had.
                var restored = player.PersistenceContext.CreateNew<Item>();
                restored.AssignValues(fodder);
                await player.Inventory.AddItemAsync(secondSlot, restored).ConfigureAwait(false);
                return PentagramActionResult.SaveFailed;
            }

            await player.InvokeViewPlugInAsync<IItemRemovedPlugIn>(p => p.RemoveItemAsync(secondSlot))
                .ConfigureAwait(false);
            await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
            return success ? PentagramActionResult.Ok : PentagramActionResult.Failed;
        });
    }

    /// <summary>The plugin's configuration when the pentagram system is live.</summary>
    internal static SeasonNineSystemsConfiguration? Configuration(Player player)
    {
        // The result is null when the plugin is missing, inactive or has the pentagram turned off.
        // Every action then answers Disabled.
        var plugIn = SeasonNineSystemsPlugIn.Get(player.GameContext!);
        return plugIn is not null && plugIn.IsActive() && plugIn.Configuration is { PentagramEnabled: true } configuration
            ? configuration
            : null;
    }

    /// <summary>The mix place: the configured mix npc has to be opened when one is set, else
    /// the player has to stand on a safezone cell (or on no map at all).</summary>
    private static bool AtMixPlace(Player player, SeasonNineSystemsConfiguration configuration)
    {
        // When a mix npc is configured, only having that npc opened counts. The safezone is then
        // ignored.
        if (configuration.PentagramMixNpcNumber > 0)
        {
            return player.OpenedNpc?.Definition.Number == configuration.PentagramMixNpcNumber;
        }

        // The position is truncated to a cell of the safezone map. A player on no map counts as
        // being at the mix place.
        return player.CurrentMap?.Terrain.SafezoneMap[player.Position.X, player.Position.Y] ?? true;
    }

    private static async ValueTask<bool> SaveAsync(Player player)
    {
        try
        {
            return await player.SaveProgressAsync().ConfigureAwait(false);
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            player.Logger.LogWarning(exception, "Pentagram: the change of {Player} couldn't be saved.", player.Name);
            return false;
        }
    }

}
