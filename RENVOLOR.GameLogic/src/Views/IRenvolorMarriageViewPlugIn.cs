namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the marriage window of the client.
/// </summary>
public interface IRenvolorMarriageViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the marriage state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowMarriageAsync(string json, bool requested);
}
