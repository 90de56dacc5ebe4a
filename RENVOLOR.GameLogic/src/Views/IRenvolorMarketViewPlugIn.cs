namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the market window of the client.
/// </summary>
public interface IRenvolorMarketViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the market state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowMarketAsync(string json, bool requested);
}
