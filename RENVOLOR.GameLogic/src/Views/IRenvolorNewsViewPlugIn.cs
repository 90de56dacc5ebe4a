namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the news window of the client.
/// </summary>
public interface IRenvolorNewsViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the news state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    ValueTask ShowNewsNoticeAsync(string json);
}
