namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the escrow contracts window of the client.
/// </summary>
public interface IRenvolorEscrowViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the escrow state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowEscrowAsync(string json, bool requested);
}
