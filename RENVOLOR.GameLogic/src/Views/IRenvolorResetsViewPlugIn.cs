namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the resets window of the client.
/// </summary>
public interface IRenvolorResetsViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the resets state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowResetsAsync(string json, bool requested);
}
