namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the party options window of the client.
/// </summary>
public interface IRenvolorPartyOptionsViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the party options state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowPartyOptionsAsync(string json, bool requested);
}
