/*
 * Runs a stat reset for a player, checking in order the configuration, the chat command switch,
 * the player's state, the safe zone and the level, then the required items and the zen. A refusal
 * shows a localized blue message and returns, and every refusal comes before any item is
 * destroyed. After the zen and the items are taken, the stats are cleared and the character either
 * goes back to character selection or is warped to its class's home safe zone before the client
 * views are refreshed.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlugIns.ResetOptions;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views.Character;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.Resets;

/// <summary>
/// The stat reset: a player takes back the stat points he spent, as free level-up points, for the level, zen and item
/// of its <see cref="StatResetConfiguration"/>, in a safe zone.
/// </summary>
[PlugIn]
[Display(Name = "Stat reset", Description = "Lets players take back the stat points they spent, with /resetstats in a safe zone, for a level, zen and an item.")]
[Guid("4C7D2E91-8B3A-4F65-A1D8-6E2B9C5F3A47")]
public class StatResetFeaturePlugIn : IFeaturePlugIn, IDisabledByDefault, ISupportCustomConfiguration<StatResetConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// Used only when the configuration sends the character back to character selection.
    /// </summary>
    private readonly LogoutAction _logoutAction = new();

    /// <summary>
    /// Gets or sets the configuration.
    /// </summary>
    public StatResetConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new StatResetConfiguration();

    /// <summary>
    /// Resets the stats of the player through the chat command: refunds the spent stat points, takes the zen and items,
    /// then sends the character home or back to the character selection. A refusal is told to the player.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The task.</returns>
    public async ValueTask ResetStatsByChatCommandAsync(Player player)
    {
        if (this.Configuration is not { } configuration)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.StatResetNotConfigured)).ConfigureAwait(false);
            return;
        }

        if (!configuration.ChatCommandEnabled)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.StatResetChatCommandDisabled)).ConfigureAwait(false);
            return;
        }

        // A missing character, missing attributes, or a state other than EnteredWorld all refuse
        // with the same message.
        if (player.SelectedCharacter is not { } character || player.Attributes is not { } attributes
            || player.PlayerState.CurrentState != PlayerState.EnteredWorld)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CantResetStatsWithOpenedWindows)).ConfigureAwait(false);
            return;
        }

        if (!player.IsAtSafezone())
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CantResetStatsNotInSafezone)).ConfigureAwait(false);
            return;
        }

        // With the default RequiredLevel of 1, this check only refuses characters whose level
        // attribute is below 1.
        if (attributes[Stats.Level] < configuration.RequiredLevel)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.RequiredLevelForStatReset), configuration.RequiredLevel).ConfigureAwait(false);
            return;
        }

        // Takes at most RequiredItemCount matching items, so with a count of 3 and 5 matching
        // items only 3 are collected and later destroyed. A null inventory yields an empty list.
        var items = configuration.RequiredItem is { } required
            ? player.Inventory?.Items.Where(i => IsRequiredItem(i, required)).Take(configuration.RequiredItemCount).ToList() ?? []
            : [];
        // With a count of 3 and only 2 matching items, the reset is refused here, before any zen
        // is taken.
        if (configuration.RequiredItem is not null && items.Count < configuration.RequiredItemCount)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.NotEnoughItemsForStatReset)).ConfigureAwait(false);
            return;
        }

        // The zen is taken only after the item check has passed, so a missing item never costs
        // zen.
        if (!player.TryRemoveMoney(configuration.RequiredZen))
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.NotEnoughMoneyForStatReset)).ConfigureAwait(false);
            return;
        }

        foreach (var item in items)
        {
            await player.DestroyInventoryItemAsync(item).ConfigureAwait(false);
        }

        // The two delegates let ResetApplier.ClearStats read and write the player's live
        // attributes.
        ResetApplier.ClearStats(character, a => attributes[a], (a, v) => attributes[a] = v);
        await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.StatsResetSuccessfully)).ConfigureAwait(false);
        // This path returns early and skips the home warp and the view refreshes below.
        if (configuration.AfterReset == StatResetDestination.CharacterSelection)
        {
            await this._logoutAction.LogoutAsync(player, LogoutType.BackToCharacterSelection).ConfigureAwait(false);
            return;
        }

        // The warp happens only when the class has a home map and that map has a safe zone spawn
        // gate. Otherwise the character stays where it is, but the views are still refreshed.
        if (character.CharacterClass?.HomeMap is { } home
            && await player.GameContext.GetMapAsync((ushort)home.Number).ConfigureAwait(false) is { SafeZoneSpawnGate: { } gate })
        {
            await player.WarpToAsync(gate).ConfigureAwait(false);
        }

        // Refreshes the client's base stats, stats and money after the change.
        await player.InvokeViewPlugInAsync<IUpdateCharacterBaseStatsPlugIn>(p => p.UpdateCharacterBaseStatsAsync()).ConfigureAwait(false);
        await player.InvokeViewPlugInAsync<IUpdateCharacterStatsPlugIn>(p => p.UpdateCharacterStatsAsync()).ConfigureAwait(false);
        await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
    }

    /// <summary>
    /// Only items in slots above the last equippable slot count, so equipped items are never
    /// consumed. Items match by group and number alone, whatever their level or options.
    /// </summary>
    private static bool IsRequiredItem(Item item, ItemDefinition required) =>
        item.ItemSlot > InventoryConstants.LastEquippableItemSlotIndex
        && item.Definition is { } definition
        && definition.Group == required.Group
        && definition.Number == required.Number;
}
