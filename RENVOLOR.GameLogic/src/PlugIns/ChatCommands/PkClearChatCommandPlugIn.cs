/*
 * Clears the player-killer state of a character in two ways. With no name, or with the caller's
 * own name, the caller pays zen for each kill. With another character's name, a game master clears
 * that character for free. Both paths end in the shared Clear helper, which resets the state, its
 * timer and the kill count. An unset Configuration falls back to a fresh default configuration.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.GameLogic.Views.Inventory;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Clears the player killer status: "/pkclear" clears the own status for a price per kill;
/// a game master clears the status of another player with "/pkclear name".
/// </summary>
[Guid("B3E5A7C9-1D2F-4A6B-8C0E-2F4A6B8C0D1E")]
[PlugIn]
[Display(Name = "PK Clear Command", Description = "Clears the player killer status, e.g. \"/pkclear\" or \"/pkclear name\".")]
[ChatCommandHelp(Command, typeof(PkClearChatCommandArgs), CharacterStatus.Normal)]
public class PkClearChatCommandPlugIn : ChatCommandPlugInBase<PkClearChatCommandArgs>, ISupportCustomConfiguration<PkClearChatCommandPlugIn.PKClearConfiguration>, ISupportDefaultCustomConfiguration
{
    private const string Command = "/pkclear";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    /// <inheritdoc />
    public PKClearConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new PKClearConfiguration();

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, PkClearChatCommandArgs arguments)
    {
        // A name that equals the caller's own name, ignoring case, takes the paid path too, so
        // even a game master pays to clear their own status.
        if (string.IsNullOrWhiteSpace(arguments.CharacterName) || string.Equals(arguments.CharacterName, player.Name, StringComparison.OrdinalIgnoreCase))
        {
            await this.ClearOwnAsync(player).ConfigureAwait(false);
            return;
        }

        // The base requirement is only Normal, so this check keeps the free path for other
        // characters to a caller whose status is exactly GameMaster.
        if (player.SelectedCharacter?.CharacterStatus != CharacterStatus.GameMaster)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PkClearCommandOnlyForGameMasters)).ConfigureAwait(false);
            return;
        }

        // The pattern needs an online player with a selected character; either one missing gives
        // the not-found message.
        if (player.GameContext.GetPlayerByCharacterName(arguments.CharacterName) is not { SelectedCharacter: { } target } targetPlayer)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.CharacterNotFound), arguments.CharacterName).ConfigureAwait(false);
            return;
        }

        // Any state ordered before Warning counts as not a player killer, and the target stays
        // unchanged.
        if (target.State < HeroState.Warning)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PkClearTargetNotPlayerKiller), target.Name).ConfigureAwait(false);
            return;
        }

        // The target is cleared with no payment, told first, and then the game master gets the
        // result.
        Clear(target);
        await targetPlayer.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PkStatusClearedByGameMaster)).ConfigureAwait(false);
        await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PkClearedResult), target.Name).ConfigureAwait(false);
    }

    /// <summary>
    /// Resets the kill count along with the state, so a later paid clear is charged at the one-kill
    /// minimum.
    /// </summary>
    private static void Clear(Character character)
    {
        character.State = HeroState.Normal;
        character.StateRemainingSeconds = 0;
        character.PlayerKillCount = 0;
    }

    private async ValueTask ClearOwnAsync(Player player)
    {
        // A missing selected character is answered with the same message as a character that is
        // not a player killer.
        if (player.SelectedCharacter is not { } character || character.State < HeroState.Warning)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PkClearYouAreNotPlayerKiller)).ConfigureAwait(false);
            return;
        }

        // The kill count has a floor of 1. With the default 1,000,000 per kill, 3 kills cost
        // 3,000,000, and 0 kills still cost 1,000,000.
        var price = (this.Configuration ?? new PKClearConfiguration()).ZenCostPerKill * Math.Max(1, character.PlayerKillCount);
        // The money is taken before anything is cleared, so when the payment fails the status
        // stays as it was.
        if (!player.TryRemoveMoney(price))
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.NotEnoughMoney)).ConfigureAwait(false);
            return;
        }

        Clear(character);
        // Sends the lowered money total to the caller's client once the payment has gone through.
        await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
        await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PkClearedResult), character.Name).ConfigureAwait(false);
    }

    /// <summary>
    /// The configuration of the PK clear command.
    /// </summary>
    public class PKClearConfiguration
    {
        /// <summary>
        /// Gets or sets the price in zen per kill for clearing the own status.
        /// </summary>
        public int ZenCostPerKill { get; set; } = 1_000_000;
    }
}
