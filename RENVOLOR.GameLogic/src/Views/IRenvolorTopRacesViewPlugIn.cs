namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the top races window of the client.
/// </summary>
public interface IRenvolorTopRacesViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the top races state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowTopRacesAsync(string json, bool requested);
}
