namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the ranking window of the client.
/// </summary>
public interface IRenvolorRankingViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the ranking state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowRankingStateAsync(string json, bool requested);
}
