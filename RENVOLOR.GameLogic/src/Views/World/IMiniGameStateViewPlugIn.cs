using RENVOLOR.Network.Packets.ServerToClient;

namespace RENVOLOR.GameLogic.Views.World;

/// <summary>
/// The view which shows the state of a Blood Castle or Chaos Castle game.
/// </summary>
public interface IMiniGameStateViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the state of the game.
    /// </summary>
    /// <param name="state">The state.</param>
    /// <param name="secondsLeft">The seconds left to play.</param>
    /// <param name="killsNeeded">The kills which the next change event needs.</param>
    /// <param name="kills">The kills counted towards it.</param>
    /// <returns>The task.</returns>
    ValueTask ShowMiniGameStateAsync(BloodCastleState.Status state, ushort secondsLeft, ushort killsNeeded, ushort kills);
}
