namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the missions window of the client.
/// </summary>
public interface IRenvolorMissionsViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the missions state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowMissionsAsync(string json, bool requested);
}
