/*
 * After an attackable moves, sets a player's IsInSafezone stat to 1 or 0 based on position and
 * clears IsResting.
 */
namespace RENVOLOR.GameLogic.PlugIns;

using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

/// <summary>
/// Updates attributes whether the player is in a safezone.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.UpdateIsInSafezoneAfterPlayerMoved_Name),
    Description = nameof(PlugInResources.UpdateIsInSafezoneAfterPlayerMoved_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("396617CA-954A-45A1-A6DB-1AA65309A03D")]
public class UpdateIsInSafezoneAfterPlayerMoved : IAttackableMovedPlugIn
{
    /// <inheritdoc/>
    public void AttackableMoved(IAttackable attackable)
    {
        // Only players are handled, and other attackables are left unchanged.
        if (attackable is Player player)
        {
            // The null-conditional calls skip a player whose Attributes are not set.
            player.Attributes?.SetStatAttribute(Stats.IsInSafezone, attackable.IsAtSafezone() ? 1 : 0);
            // Every move resets IsResting to 0, whether or not the player is in a safezone.
            player.Attributes?.SetStatAttribute(Stats.IsResting, 0);
        }
    }
}
