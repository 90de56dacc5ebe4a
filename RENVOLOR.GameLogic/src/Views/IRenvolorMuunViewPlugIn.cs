namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the muun window of the client.
/// </summary>
public interface IRenvolorMuunViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the muun state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowMuunAsync(string json, bool requested);
}
