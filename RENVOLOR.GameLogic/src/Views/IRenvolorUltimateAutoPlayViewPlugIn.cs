namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the ultimate auto play window of the client.
/// </summary>
public interface IRenvolorUltimateAutoPlayViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the ultimate auto play state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    ValueTask ShowUltimateAutoPlayPolicyAsync(string json);
}
