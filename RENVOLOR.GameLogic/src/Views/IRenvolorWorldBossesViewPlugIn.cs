namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The view of the world bosses window of the client.
/// </summary>
public interface IRenvolorWorldBossesViewPlugIn : IViewPlugIn
{
    /// <summary>
    /// Shows the world bosses state.
    /// </summary>
    /// <param name="json">The state as JSON.</param>
    /// <param name="requested">Whether the player asked for it; otherwise it is pushed.</param>
    ValueTask ShowWorldBossesAsync(string json, bool requested);
}
