namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the mount chain window of the client.
/// </summary>
public interface IRenvolorMountChainViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the mount chain state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowMountChainAsync(string json, bool requested);
}
