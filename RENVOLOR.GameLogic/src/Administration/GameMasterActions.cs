/*
 * Applies GM changes to a live Player. Expected refusals are reported as a GameServerAdminResult
 * with a message telling the operator what to do, rather than as exceptions. Each action checks
 * its preconditions first, then changes attributes, position, inventory or magic effects, and then
 * notifies the view plugins. TeleportAsync and GiveItemAsync check the outcome after the change:
 * TeleportAsync compares the final map and position, and GiveItemAsync checks the result of the
 * inventory insert.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.Views.Character;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Interfaces;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic.Administration;

/// <summary>Executes validated GM character operations.</summary>
public static class GameMasterActions
{
    public static async ValueTask<GameServerAdminResult> SetLevelAsync(
        Player player,
        int level,
        bool master)
    {
        // The bound is chosen by the master flag. For example, with MaximumLevel 400, level 400
        // passes and 401 is rejected.
        short maximum = master
            ? player.GameContext.Configuration.MaximumMasterLevel
            : player.GameContext.Configuration.MaximumLevel;
        if (player.SelectedCharacter is null || player.Attributes is not { } attributes)
        {
            return new(false, "The live character is unavailable. Refresh players_list.");
        }
        if (level < 1 || level > maximum)
        {
            return new(false, "The level is outside the configured range.");
        }

        // The attribute is written directly, so the clients are told only through the view update
        // and the effect below.
        attributes[master ? Stats.MasterLevel : Stats.Level] = level;
        if (master)
        {
            await player.InvokeViewPlugInAsync<IUpdateLevelPlugIn>(
                p => p.UpdateMasterLevelAsync()).ConfigureAwait(false);
        }
        else
        {
            await player.InvokeViewPlugInAsync<IUpdateLevelPlugIn>(
                p => p.UpdateLevelAsync()).ConfigureAwait(false);
        }
        await player.ForEachWorldObserverAsync<IShowEffectPlugIn>(
            p => p.ShowEffectAsync(player, IShowEffectPlugIn.EffectType.LevelUp),
            true).ConfigureAwait(false);

        return GameServerAdminResult.Success;
    }

    /// <summary>
    /// x and y are bytes, so they are limited to 0 to 255 before the walk map is indexed.
    /// </summary>
    public static async ValueTask<GameServerAdminResult> TeleportAsync(
        Player player,
        ushort mapNumber,
        byte x,
        byte y)
    {
        if (player.CurrentMap is not { } sourceMap || !player.IsAlive ||
            player.IsTeleporting || player.CurrentMiniGame is not null)
        {
            return new(false, "The character is changing maps, dead or in a mini game. Wait for a stable live session.");
        }
        // A same-map target reuses the current map, so no map lookup is needed.
        GameMap? target = sourceMap.MapId == mapNumber
            ? sourceMap
            : await player.GameContext.GetMapAsync(mapNumber).ConfigureAwait(false);
        if (target is null || !target.Terrain.WalkMap[x, y])
        {
            return new(
                false,
                "The destination is blocked or not hosted by this game server.");
        }

        if (target == sourceMap)
        {
            // Same-map moves go through MoveAsync instead of a warp.
            await MoveAsync(player, new Point(x, y)).ConfigureAwait(false);
        }
        else
        {
            // Each gate has X1 equal to X2 and Y1 equal to Y2, which gives a one-cell gate, so the
            // warp lands exactly on (x, y).
            await player.WarpToAsync(new ExitGate
            {
                Map = target.Definition,
                X1 = x,
                X2 = x,
                Y1 = y,
                Y2 = y
            }).ConfigureAwait(false);
        }
        // The warp or move can be refused without an error, so success is judged only by the final
        // map definition and position.
        return player.SelectedCharacter?.CurrentMap == target.Definition &&
               player.Position == new Point(x, y)
            ? GameServerAdminResult.Success
            : new(false, "The map transition was refused. Refresh the live character before retrying.");
    }

    public static async ValueTask<GameServerAdminResult> GiveItemAsync(
        Player player,
        ItemSpecification specification)
    {
        // SingleOrDefault throws if two definitions share the same group and number. Having no
        // match gives null and is reported as a failure.
        ItemDefinition? definition = player.GameContext.Configuration.Items
            .SingleOrDefault(d => d.Group == specification.Group &&
                                  d.Number == specification.Number);
        if (definition is null || !GameMasterItemFactory.IsValid(definition, specification))
        {
            return new(
                false,
                "The item or one of its options is outside its configured definition.");
        }
        if (player.Inventory is not { } inventory)
        {
            return new(false, "The character has no live inventory.");
        }

        TemporaryItem item = GameMasterItemFactory.CreateItem(definition, specification);
        // The serial is assigned before the space check and before the item is made persistent.
        item.EnsureSerial();
        // CheckInvSpace returns the free slot, or null when no rectangle fits the item.
        if (inventory.CheckInvSpace(item) is not { } slot)
        {
            return new(false, "The live inventory has no free rectangle for this item. Free space first.");
        }
        Item persistent = item.MakePersistent(player.PersistenceContext);
        if (!await inventory.AddItemAsync(slot, persistent).ConfigureAwait(false))
        {
            // The insert failed, so the persistent item is detached. This keeps the persistence
            // context from saving an item that is not in the inventory.
            player.PersistenceContext.Detach(persistent);
            return new(
                false,
                "The inventory changed before the item could be inserted. Inspect it before retrying.");
        }
        await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(
            p => p.ItemAppearAsync(persistent)).ConfigureAwait(false);
        // The grant is recorded only when an activity log plugin is present for this context.
        ActivityLogPlugIn.Get(player.GameContext)?.RecordGrant(
            player, persistent, "GameMaster");
        return GameServerAdminResult.Success;
    }

    public static async ValueTask<GameServerAdminResult> ApplyBuffAsync(
        Player player,
        short effectNumber,
        int durationSeconds)
    {
        if (player.SelectedCharacter is null || player.Attributes is not { } attributes)
        {
            return new(false, "The live character is unavailable.");
        }
        // The range is inclusive, from 10 seconds up to one day. For example, 9 or 86,401 is
        // rejected.
        if (durationSeconds is < 10 or > 86_400)
        {
            return new(false, "Buff duration must be between 10 and 86,400 seconds.");
        }
        MagicEffectDefinition? effect = player.GameContext.Configuration.MagicEffects
            .FirstOrDefault(e => e.Number == effectNumber);
        if (effect is null)
        {
            return new(false, "The selected buff effect definition was not found.");
        }
        // Only power-up definitions with both a boost and a target attribute become elements. An
        // effect whose definitions all lack one of them is rejected below.
        MagicEffect.ElementWithTarget[] boosts = effect.PowerUpDefinitions
            .Where(def => def.Boost is not null && def.TargetAttribute is not null)
            .Select(def => new MagicEffect.ElementWithTarget(
                attributes.CreateElement(def), def.TargetAttribute!))
            .ToArray();
        if (boosts.Length == 0)
        {
            return new(false, "This magic effect has no configurable attribute boosts.");
        }
        MagicEffect magicEffect = new(TimeSpan.FromSeconds(durationSeconds), effect, boosts);
        await player.MagicEffectList.AddEffectAsync(magicEffect).ConfigureAwait(false);
        return GameServerAdminResult.Success;
    }

    public static async ValueTask<GameServerAdminResult> ClearBuffsAsync(Player player)
    {
        if (player.SelectedCharacter is null)
        {
            return new(false, "The live character is unavailable.");
        }

        // Only effects with a positive, finite duration count as temporary. Zero and infinite
        // durations are kept. The list is built before any effect is disposed, so disposal does
        // not run during the query.
        List<MagicEffect> temporaryEffects = player.MagicEffectList
            .GetActiveEffectsSnapshot()
            .Where(effect =>
                effect.Duration > TimeSpan.Zero &&
                effect.Duration != Timeout.InfiniteTimeSpan)
            .ToList();
        foreach (MagicEffect effect in temporaryEffects)
        {
            await effect.DisposeAsync().ConfigureAwait(false);
        }
        return GameServerAdminResult.Success;
    }

    internal static ValueTask MoveAsync(Player player, Point target) =>
        player.MoveAsync(target);
}
