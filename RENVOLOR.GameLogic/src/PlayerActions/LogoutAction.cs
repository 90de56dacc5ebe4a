namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// Action to log out: close the game, or leave the world and go back to the character selection.
/// </summary>
public class LogoutAction
{
    /// <summary>
    /// Logs the player out.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="logoutType">The kind of logout.</param>
    /// <returns>The task.</returns>
    public async ValueTask LogoutAsync(Player player, LogoutType logoutType)
    {
        if (logoutType == LogoutType.CloseGame)
        {
            await player.DisconnectAsync().ConfigureAwait(false);
            return;
        }

        if (!await player.PlayerState.TryAdvanceToAsync(PlayerState.CharacterSelection).ConfigureAwait(false))
        {
            return;
        }

        await player.RemoveFromMapAsync().ConfigureAwait(false);
        if (player.Party is { } party)
        {
            await party.RemoveAsync(player).ConfigureAwait(false);
        }

        player.DuelRoom?.Leave(player);

        await player.ReturnTemporaryItemsAsync().ConfigureAwait(false);
        await player.SaveProgressAsync().ConfigureAwait(false);
        await player.SetSelectedCharacterAsync(null).ConfigureAwait(false);
    }
}
