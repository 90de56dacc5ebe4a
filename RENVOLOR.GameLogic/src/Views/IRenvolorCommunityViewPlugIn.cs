namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the community window of the client.
/// </summary>
public interface IRenvolorCommunityViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the community state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowCommunityAsync(string json, bool requested);
}
