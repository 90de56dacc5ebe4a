namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the lucky number window of the client.
/// </summary>
public interface IRenvolorLuckyNumberViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the lucky number state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowLuckyNumberAsync(string json, bool requested);
}
