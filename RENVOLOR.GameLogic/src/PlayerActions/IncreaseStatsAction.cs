using RENVOLOR.AttributeSystem;
using RENVOLOR.GameLogic.Views.Character;

namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// Action to increase a stat attribute of the character by spending its level-up points.
/// </summary>
public class IncreaseStatsAction
{
    /// <summary>
    /// Increases the stat by up to <paramref name="amount"/> points; at most the free level-up points are spent.
    /// Only stats the character class marks as increasable by the player are increased.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="attribute">The stat attribute.</param>
    /// <param name="amount">The requested points.</param>
    /// <returns>The task.</returns>
    public async ValueTask IncreaseStatsAsync(Player player, AttributeDefinition attribute, ushort amount)
    {
        if (player.SelectedCharacter is not { } character
            || player.Attributes is not { } attributes
            || player.PlayerState.CurrentState != PlayerState.EnteredWorld
            || character.CharacterClass?.GetStatAttribute(attribute)?.IncreasableByPlayer is not true)
        {
            return;
        }

        var points = (ushort)Math.Min(amount, Math.Max(0, character.LevelUpPoints));
        if (points == 0)
        {
            return;
        }

        attributes[attribute] += points;
        character.LevelUpPoints -= points;
        await player.InvokeViewPlugInAsync<IStatIncreaseResultPlugIn>(p => p.StatIncreaseResultAsync(attribute, points)).ConfigureAwait(false);
    }
}
