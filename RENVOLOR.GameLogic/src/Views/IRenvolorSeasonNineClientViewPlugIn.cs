namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the season nine client window of the client.
/// </summary>
public interface IRenvolorSeasonNineClientViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the season nine client state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    ValueTask ShowSeasonNineClientStateAsync(string json);
}
