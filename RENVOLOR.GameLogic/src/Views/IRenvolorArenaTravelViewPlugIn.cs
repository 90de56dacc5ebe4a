namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the arena travel window of the client.
/// </summary>
public interface IRenvolorArenaTravelViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the arena travel state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    ValueTask ShowArenaTravelAsync(string json);
}
