using RENVOLOR.GameLogic.MiniGames.Kanturu;

namespace RENVOLOR.GameLogic.Views.World;

/// <summary>
/// The view which shows the state of the Kanturu refinery event.
/// </summary>
public interface IKanturuStateViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the state of the Kanturu refinery event and its detail state.
    /// </summary>
    /// <param name="state">The state.</param>
    /// <param name="detailState">The detail state.</param>
    /// <returns>The task.</returns>
    ValueTask ShowStateAsync(KanturuState state, byte detailState);
}
