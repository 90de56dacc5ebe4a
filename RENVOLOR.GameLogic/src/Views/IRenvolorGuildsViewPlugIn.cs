namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the guilds window of the client.
/// </summary>
public interface IRenvolorGuildsViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the guilds state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowGuildsAsync(string json, bool requested);
}
