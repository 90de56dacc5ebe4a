namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the leftovers window of the client.
/// </summary>
public interface IRenvolorLeftoversViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the leftovers state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowLeftoversAsync(string json, bool requested);
}
