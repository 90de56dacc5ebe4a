namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the gift codes window of the client.
/// </summary>
public interface IRenvolorGiftCodesViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the gift codes state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowGiftCodesAsync(string json, bool requested);
}
