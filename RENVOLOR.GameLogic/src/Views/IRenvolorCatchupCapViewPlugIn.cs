namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the catchup cap window of the client.
/// </summary>
public interface IRenvolorCatchupCapViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the catchup cap state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowCatchupCapAsync(string json, bool requested);
}
