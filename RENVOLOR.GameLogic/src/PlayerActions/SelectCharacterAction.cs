using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CashShop;

namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// Action to select a character of the account in the character selection: it enters the world, on its map at its
/// position (a character which has none yet, at a spawn gate of its map), and the account's pending coin grants are applied.
/// </summary>
public class SelectCharacterAction
{
    /// <summary>
    /// Selects the character and lets it enter the world.
    /// </summary>
    /// <param name="player">The player, in the character selection.</param>
    /// <param name="name">The name of the character.</param>
    /// <returns><c>true</c> if the character entered the world.</returns>
    public async ValueTask<bool> SelectCharacterAsync(Player player, string name)
    {
        if (player.Account?.Characters.FirstOrDefault(c => c.Name == name) is not { } character
            || player.PlayerState.CurrentState != PlayerState.CharacterSelection
            || (character.CurrentMap ?? character.CharacterClass?.HomeMap) is not { } map)
        {
            return false;
        }

        await player.SetSelectedCharacterAsync(character).ConfigureAwait(false);
        if (!player.IsAlive)
        {
            // A character without health (its current health isn't kept, or it left dead) enters the world with its maximum health.
            player.Attributes![Stats.CurrentHealth] = player.Attributes[Stats.MaximumHealth];
        }

        var gate = character.PositionX == 0 && character.PositionY == 0 && map.ExitGates.FirstOrDefault(g => g.IsSpawnGate) is { } spawnGate
            ? spawnGate
            : new ExitGate { Map = map, X1 = character.PositionX, X2 = character.PositionX, Y1 = character.PositionY, Y2 = character.PositionY };
        await player.WarpToAsync(gate).ConfigureAwait(false);
        if (player.CurrentMap is null || !await player.PlayerState.TryAdvanceToAsync(PlayerState.EnteredWorld).ConfigureAwait(false))
        {
            await player.RemoveFromMapAsync().ConfigureAwait(false);
            await player.SetSelectedCharacterAsync(null).ConfigureAwait(false);
            return false;
        }

        await player.ApplyPendingCashShopCoinGrantsAsync().ConfigureAwait(false);
        return true;
    }
}
