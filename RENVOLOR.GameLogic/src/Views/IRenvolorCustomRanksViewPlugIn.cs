namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the custom ranks window of the client.
/// </summary>
public interface IRenvolorCustomRanksViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the custom ranks state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowCustomRanksStateAsync(string json, bool requested);
}
