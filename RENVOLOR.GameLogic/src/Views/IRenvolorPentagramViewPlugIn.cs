namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the pentagram window of the client.
/// </summary>
public interface IRenvolorPentagramViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the pentagram state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    ValueTask ShowPentagramAsync(string json);
}
