using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns
{
    /// <summary>
    /// When a player enters the world, passes them to the party manager's reconnect handling.
    ///
    /// The reconciliation logic lives in <see cref="PartyManager.OnMemberReconnectedAsync"/>.
    /// </summary>
    [PlugIn]
    [Display(Name = nameof(PlugInResources.PartyAutoRejoinPlugIn_Name), Description = nameof(PlugInResources.PartyAutoRejoinPlugIn_Description), ResourceType = typeof(PlugInResources))]
    [Guid("013406B3-02AD-45EF-906B-177CBEC9B2D4")]
    public sealed class PartyAutoRejoinPlugIn : IPlayerStateChangedPlugIn
    {
      /// <inheritdoc/>
      public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
      {
        // Every other transition, including leaving the world, is ignored, so reconnect handling
        // runs only on entry.
        if (currentState != PlayerState.EnteredWorld)
          return;

        // Awaited, so the state-change callback completes only after the party manager has handled
        // the player.
        await player.GameContext.PartyManager.OnMemberReconnectedAsync(player).ConfigureAwait(false);
      }
    }
}
